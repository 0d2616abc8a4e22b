/*
 * WPF converter that turns a bound value into a non-negative double rounded to two decimals, the
 * same way in both directions. ProvideValue returns the instance itself, so XAML can use the
 * converter inline. A double is used as is; any other value is parsed from its text. Negative,
 * null or unparseable input gives 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace SybeMex.Revit.ReinforcementTools.Converters;

public class DoubleConverter : MarkupExtension, IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        value = CheckDouble(value);
        return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        value = CheckDouble(value);
        return value;
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }

    private object CheckDouble(object value)
    {
        var result = 0.0;
        try
        {
            double mark = 0;
            if (value is double)
            {
                mark = (double)value;
            }
            else
            {
                // The text's separator is swapped to the current culture's decimal separator
                // before parsing, so "1,5" under a "." culture becomes "1.5" and parses to 1.5.
                if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".")
                    mark = double.Parse(value.ToString().Replace(',', '.'));
                else
                    mark = double.Parse(value.ToString().Replace('.', ','));
            }
                
            if (mark < 0)
            {
                return result;
            }

            // Example: 3.14159 is returned as 3.14.
            return Math.Round(mark, 2);
        }
        catch (Exception)
        {
            // A null value fails at ToString and bad text fails at Parse; both land here and give
            // 0.
            return result;
        }
    }
}
