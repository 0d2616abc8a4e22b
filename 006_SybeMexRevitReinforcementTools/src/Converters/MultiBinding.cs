/*
 * Multi-value converter that takes a rebar style in values[0] and a List<DisplayModel> in
 * values[1], and returns a copy of that list as an array. The style is cast but does not change
 * the result. If a cast fails, the second bound value is returned as it came in.
 */
using SybeMex.Common.Model;
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;

namespace SybeMex.Revit.ReinforcementTools.Converters;

/// <summary>
/// Takes a rebar style and the list of hook display models offered for it, and gives that list.
/// </summary>
public class MultiBinding : MarkupExtension, IMultiValueConverter
{

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {

        try
        {
            // With a single bound value, nothing is converted and the code goes straight to the
            // fallback return.
            if (values.Length > 1)
            {
                // Casting a null or a non-RebarStyle value throws, and the catch sends control to
                // the fallback return.
                var value =(RebarStyle)values[0];
                var valueList = ((List<DisplayModel>)values[1]).ToList();
                if (value == RebarStyle.Standard)
                {
                    return valueList.ToArray();
                }
                else
                {
                    return valueList.ToArray();
                }
            }
        }
        catch
        {
        }

        return values[1];
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        // The binding is one-way.
        throw new NotSupportedException("Not implemented");
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }
}
