/*
 * Filters a bound array of translated PositionName entries down to the position names given in a
 * bound allowed list, for WPF multi-bindings. Convert copies the entries into a list and calls
 * GetValidXPositionTypes. That method collects the names outside the allowed list and has
 * RemoveValues delete their entries in place, and the list is then returned as an array.
 */
using SybeMex.Revit.FramingExtensions4D.Forms.MarkupExtensions;
using SybeMex.Revit.FramingExtensions4D.Forms.MarkupExtensions.MultilangEnumerationExtension;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SybeMex.Revit.ReinforcementTools.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;

namespace SybeMex.Revit.ReinforcementTools.Converters
{
    public class PositionNameByElementTypeBindingConverter 
        : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var targetItems = (List<PositionName>)values[1];
                var allPositionNames = (values[0] as EnumerationMember[]).ToList();
                return GetValidXPositionTypes(targetItems, allPositionNames).ToArray();
            }
            catch { }
            // This is reached after any exception and returns the unfiltered entries rather than
            // an empty result.
            return values[0];
        }

        /// <summary>
        /// Mutates and returns the list passed in, so callers that need the original contents must
        /// pass a copy, as Convert does.
        /// </summary>
        public static List<EnumerationMember> GetValidXPositionTypes(List<PositionName> keepItems, List<EnumerationMember> allPositionNames)
        {
            var removeItems = new List<PositionName>();
            allPositionNames.ForEach(x => removeItems.Add((PositionName)Enum.Parse(keepItems[0].GetType(), x.Value.ToString())));
            foreach (var keepItem in keepItems)
            {
                if (removeItems.Exists(x => x == keepItem))
                    removeItems.Remove(keepItem);
            }
            RemoveValues(allPositionNames, removeItems);
            return allPositionNames;
        }
        private static void RemoveValues(List<EnumerationMember> allPositionNames, List<PositionName> removeItems)
        {
            // Counting down from the end keeps the indices of unvisited entries valid after each
            // RemoveAt.
            for (int i = allPositionNames.Count - 1; i >= 0; i--)
            {
                if (Enum.TryParse(allPositionNames[i].Value.ToString(), out PositionName positionName))
                    if (removeItems.Contains(positionName))
                        allPositionNames.RemoveAt(i);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        { throw new NotSupportedException("Not implemented"); }
        public override object ProvideValue(IServiceProvider serviceProvider)
        { return this; }
    }
}
