/*
 * Filters a bound array of enumeration members down to the HorizontalPosition values permitted for
 * the selected element. The first bound value holds every member, and the second is the
 * List<HorizontalPosition> to keep. Every member is parsed into a removal list, and each kept
 * value is dropped from that list. RemoveValues then deletes the remaining ones from a copy of the
 * members. On any exception the original array is shown unfiltered.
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

public class HorizontalPositionByElementTypeBindingConverter : MarkupExtension, IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            var keepItems = (List<HorizontalPosition>)values[1];
            var allPositionNames = (values[0] as EnumerationMember[]).ToList();
            return GetValidXPositionTypes(keepItems, allPositionNames).ToArray();
        }
        catch
        {
        }

        return values[0];
    }

    public static List<EnumerationMember> GetValidXPositionTypes(List<HorizontalPosition> keepItems,
        List<EnumerationMember> allPositionNames)
    {
        // Holds the members that end up hidden: all members minus the kept ones.
        var removeItems = new List<HorizontalPosition>();

        allPositionNames.ForEach(x =>
        {
            // keepItems[0] supplies the enum type. An empty keep list or a member whose value does
            // not parse throws here, and Convert catches it.
            removeItems.Add((HorizontalPosition)Enum.Parse(keepItems[0]
                .GetType(), x.Value.ToString()));
        });
        foreach (var item in keepItems)
        {
            if (removeItems.Exists(x => x == item))
            {
                // Remove drops only the first match; this is enough because each member value
                // appears once in the removal list.
                removeItems.Remove(item);
            }
        }

        RemoveValues(allPositionNames, removeItems);


        return allPositionNames;
    }

    private static void RemoveValues(List<EnumerationMember> allPositionNames, List<HorizontalPosition> removeItems)
    {
        // Iterating from the end keeps the indices valid while items are removed.
        for (var i = allPositionNames.Count - 1; i >= 0; i--)
        {
            // Members whose value does not name a HorizontalPosition are left in the list.
            if (Enum.TryParse<HorizontalPosition>(allPositionNames[i].Value.ToString(),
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
        // Reverse conversion is not supported, so the binding must be one-way.
        throw new NotSupportedException("Not implemented");
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }
}
