/*
 * Limits a list of translated BarShape entries to the shapes named in a second bound list, as a
 * WPF IMultiValueConverter. Convert expects the entries in values[0] and the allowed shapes in
 * values[1]. It passes a copy of the entries to GetValidXTypes and returns the filtered array,
 * while RemoveValues performs the actual deletion.
 */
using SybeMex.Revit.FramingExtensions4D.Forms.MarkupExtensions.MultilangEnumerationExtension;
using SybeMex.Revit.ReinforcementTools.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;

namespace SybeMex.Revit.ReinforcementTools.Converters
{
    public class BarShapeByElementTypeBindingConverter 
        : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var targetItems = (List<BarShape>)values[1];
                var allXTypes = (values[0] as EnumerationMember[]).ToList();
                return GetValidXTypes(targetItems, allXTypes).ToArray();
            }
            catch { }
            return values[0];
        }

        /// <summary>
        /// Example: entries for shapes A, B, C and D with keepItems [C, A] first give a removal
        /// list of A, B, C, D. That list is reduced to B, D, so the result holds A then C in their
        /// original entry order.
        /// </summary>
        public static List<EnumerationMember> GetValidXTypes(List<BarShape> keepItems, List<EnumerationMember> allItems)
        {
            var removeItems = new List<BarShape>();
            allItems.ForEach(x => removeItems.Add((BarShape)Enum.Parse(keepItems[0].GetType(), x.Value.ToString())));
            foreach (var keepItem in keepItems)
            {
                if (removeItems.Exists(x => x == keepItem))
                    removeItems.Remove(keepItem);
            }
            RemoveValues(allItems, removeItems);
            return allItems;
        }
        private static void RemoveValues(List<EnumerationMember> allRowPositions, List<BarShape> removeItems)
        {
            for (int i = allRowPositions.Count - 1; i >= 0; i--)
            {
                if (Enum.TryParse(allRowPositions[i].Value.ToString(), out BarShape positionName))
                    if (removeItems.Contains(positionName))
                        allRowPositions.RemoveAt(i);
            }
        }

        /// <summary>
        /// Only one-way bindings are supported, and any write-back throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        { throw new NotSupportedException("Not implemented"); }
        public override object ProvideValue(IServiceProvider serviceProvider)
        { return this; }
    }
}
