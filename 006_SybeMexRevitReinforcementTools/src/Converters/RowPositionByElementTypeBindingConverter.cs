/*
 * Narrows the RowPosition choices shown through a XAML binding to the positions in a keep list.
 * Convert takes the full member array and the keep list, and GetValidXPositionTypes strips every
 * member not kept. ProvideValue returns the instance itself, so it can be used directly in markup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using MultilangEnumerationExtension = SybeMex.Revit.FramingExtensions4D.Forms.MarkupExtensions.MultilangEnumerationExtension;
using SybeMex.Revit.ReinforcementTools.Enums;

namespace SybeMex.Revit.ReinforcementTools.Converters
{
    public class RowPositionByElementTypeBindingConverter : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Any failure, such as a bad cast, an empty keep list or a first value that is not
                // an EnumerationMember array, falls through to returning the full array unchanged.
                var keepItems = (List<RowPosition>) values[1];
                // ToList makes a copy, so the in-place removal below never touches the bound
                // array.
                var rowPositions = (values[0] as MultilangEnumerationExtension.EnumerationMember[])?.ToList();
                var updatedRowPositions = GetValidXPositionTypes(keepItems, rowPositions);
                return updatedRowPositions.ToArray();
            }
            catch
            {
                // Ignored
            }

            return values[0];
        }
        
        public static List<MultilangEnumerationExtension.EnumerationMember> GetValidXPositionTypes(
            List<RowPosition> keepItems, List<MultilangEnumerationExtension.EnumerationMember> allRowPositions)
        {
            var removeItems = new List<RowPosition>();
            // keepItems[0] supplies the enum type, so an empty keep list throws here. With all =
            // [A, B, C] and keep = [B], removeItems becomes [A, C] and the result is [B].
            allRowPositions.ForEach(x => removeItems.Add((RowPosition) Enum.Parse(keepItems[0].GetType(), x.Value.ToString())));
            
            foreach (var item in keepItems)
            {
                // Each kept item removes one occurrence from the removal list.
                if (removeItems.Exists(x => x == item))
                    removeItems.Remove(item);
            }
            
            RemoveValues(allRowPositions, removeItems);

            return allRowPositions;
        }

        private static void RemoveValues(List<MultilangEnumerationExtension.EnumerationMember> allRowPositions, List<RowPosition> removeItems)
        {
            // Walking backwards keeps the indices of unvisited members valid after RemoveAt;
            // members whose values do not parse are left in place.
            for (var i = allRowPositions.Count - 1; i >= 0; i--)
            {
                var parsed = Enum.TryParse(allRowPositions[i].Value.ToString(), out RowPosition item);
                if (parsed && removeItems.Contains(item))
                    allRowPositions.RemoveAt(i);
            }
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Not implemented");
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
