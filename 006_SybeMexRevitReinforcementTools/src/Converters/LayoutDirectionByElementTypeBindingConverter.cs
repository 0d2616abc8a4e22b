/*
 * Restricts a bound array of translated LayoutDirection entries to the directions in a bound list
 * of allowed directions, as a WPF multi-value converter. GetValidXPositionTypes works by
 * subtraction: it parses every entry into a removal list and takes the allowed directions back
 * out. RemoveValues then deletes the entries still listed. If anything throws, Convert returns the
 * original array.
 */
using SybeMex.Revit.FramingExtensions4D.Forms.MarkupExtensions;
using SybeMex.Revit.FramingExtensions4D.Forms.MarkupExtensions.MultilangEnumerationExtensionOrdered;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;

namespace SybeMex.Revit.ReinforcementTools.Converters
{
    public class LayoutDirectionByElementTypeBindingConverter 
        : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var targetItems = (List<LayoutDirection>)values[1];
                var allPositionNames = (values[0] as EnumerationMember[]).ToList();
                return GetValidXPositionTypes(targetItems, allPositionNames).ToArray();
            }
            catch { }
            return values[0];
        }

        public static List<EnumerationMember> GetValidXPositionTypes(List<LayoutDirection> keepItems, List<EnumerationMember> allDirections)
        {
            var removeItems = new List<LayoutDirection>();
            allDirections.ForEach(x => removeItems.Add((LayoutDirection)Enum.Parse(keepItems[0].GetType(), x.Value.ToString())));
            // An allowed direction that matches no entry is skipped by the Exists check and has no
            // effect on the result.
            foreach (var keepItem in keepItems)
            {
                if (removeItems.Exists(x => x == keepItem))
                    removeItems.Remove(keepItem);
            }
            RemoveValues(allDirections, removeItems);
            return allDirections;
        }
        private static void RemoveValues(List<EnumerationMember> allValues, List<LayoutDirection> removeItems)
        {
            for (int i = allValues.Count - 1; i >= 0; i--)
            {
                // TryParse reads the same value string that Enum.Parse already accepted above, so
                // every entry converts here too. Entries that parse to a direction still in the
                // removal list are dropped.
                if (Enum.TryParse(allValues[i].Value.ToString(), out LayoutDirection layoutDirection))
                    if (removeItems.Contains(layoutDirection))
                        allValues.RemoveAt(i);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        { throw new NotSupportedException("Not implemented"); }
        public override object ProvideValue(IServiceProvider serviceProvider)
        { return this; }
    }
}
