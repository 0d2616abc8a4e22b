/*
 * Restricts the layer-side choices shown in a list to the LayerSideName values allowed for the
 * element type. Convert reads every EnumerationMember from values[0] and the allowed
 * List<LayerSideName> from values[1], then returns the filtered array. The filtering parses each
 * member into a removal set, takes the allowed values out of that set, and removes what is left
 * from the copied list. Any cast or parse failure returns the unfiltered values[0].
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using SybeMex.Revit.FramingExtensions4D.Forms.MarkupExtensions.MultilangEnumerationExtension;
using SybeMex.Revit.ReinforcementTools.Enums;


namespace SybeMex.Revit.ReinforcementTools.Converters;

public class LayerSideNameByElementTypeBindingConverter : MarkupExtension, IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            var keepItems = (List<LayerSideName>)values[1];
            // The list is copied so the removals do not touch the array bound in values[0].
            var allPositionNames = (values[0] as EnumerationMember[]).ToList();
            return GetValidXPositionTypes(keepItems, allPositionNames).ToArray();
        }
        catch
        {
        }

        return values[0];
    }

    public static List<EnumerationMember> GetValidXPositionTypes(List<LayerSideName> keepItems,
        List<EnumerationMember> allPositionNames)
    {
        var removeItems = new List<LayerSideName>();

        allPositionNames.ForEach(x =>
        {
            // The enum type comes from the first kept item, so a keep list with no items raises an
            // exception here.
            removeItems.Add((LayerSideName)Enum.Parse(keepItems[0]
                .GetType(), x.Value.ToString()));
        });
        // Example: members {Left,Right} and keep {Left} leave Right in the removal list, so only
        // Left is shown.
        foreach (var item in keepItems)
        {
            if (removeItems.Exists(x => x == item))
            {
                removeItems.Remove(item);
            }
        }

        RemoveValues(allPositionNames, removeItems);


        return allPositionNames;
    }

    private static void RemoveValues(List<EnumerationMember> allPositionNames, List<LayerSideName> removeItems)
    {
        // The loop goes from the end back to index 0 so RemoveAt never skips an element.
        for (var i = allPositionNames.Count - 1; i >= 0; i--)
        {
            if (Enum.TryParse<LayerSideName>(allPositionNames[i].Value.ToString(),
                    out var positionType))
            {
                if (removeItems.Contains(positionType))
                {
                    allPositionNames.RemoveAt(i);
                }
            }
        }
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        // Only the forward direction is supported.
        throw new NotSupportedException("Not implemented");
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }
}
