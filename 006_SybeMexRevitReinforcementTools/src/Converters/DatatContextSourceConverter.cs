/*
 * Picks one of two bound values by a flag: the third value selects the first value when true and
 * the second when false.
 */
using System;
using System.Windows.Data;

namespace SybeMex.Revit.ReinforcementTools.Converters
{
    public class DatatContextSourceConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, 
            System.Globalization.CultureInfo culture)
        {
            var isStirrup = values[2] as bool?;
            if (isStirrup == false) return values[1];
            if (isStirrup == true) return values[0];
            // Anything that is not a bool, including null, yields null; the converter is one-way,
            // since ConvertBack throws.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, 
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
