using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using SybeMex.Revit.UnitUtilities.Converters.Model;
using SybeMex.Revit.UnitUtilities.QuantityTypes;

namespace SybeMex.Revit.ReinforcementTools.Converters;

/// <summary>
/// Shows a length kept in the model's feet in millimetres, rounded to two places, and reads an
/// entered number of millimetres back as feet. Text that is not a number leaves the value as it
/// was.
/// </summary>
public class LengthInMillimetresConverter : MarkupExtension, IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is double feet ? Math.Round(feet * ModelUnitsConverter.MillimetresPerFoot, 2) : value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return double.TryParse(value?.ToString(), NumberStyles.Float, culture, out double millimetres)
            ? millimetres.Milimeters().ToModelUnits()
            : DependencyProperty.UnsetValue;
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }
}
