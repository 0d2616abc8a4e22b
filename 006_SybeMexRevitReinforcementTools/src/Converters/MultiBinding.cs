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
/// Takes a rebar style and a list of display models; both branches give only the "No Hook" entry
/// with Id "-1", whatever the style.
/// </summary>
public class MultiBinding : MarkupExtension, IMultiValueConverter
{

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {

        try
        {
            // With fewer than two values it goes to the fallback, which reads values[1] and throws
            // when there is only one.
            if (values.Length > 1)
            {
                var value =(RebarStyle)values[0];
                var valueList = ((List<DisplayModel>)values[1]).ToList();
                if (value == RebarStyle.Standard)
                {
                    return new List<DisplayModel>() { new DisplayModel() { Id = "-1", Name = "No Hook" } }.ToArray();
                }
                else
                {
                    return new List<DisplayModel>() { new DisplayModel() { Id = "-1", Name = "No Hook" } }.ToArray();
                }
            }
        }
        catch
        {
        }

        // Reached on a cast failure, where the unfiltered list is returned.
        return values[1];
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException("Not implemented");
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }
}
