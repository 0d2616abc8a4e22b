/*
 * Converts enum values to display text using the first LocalizationKeyAttribute on the member,
 * resolved through FramingLocalizationUtils. It falls back to the member name when no attribute or
 * member exists. Null gives UnsetValue so the binding uses its fallback.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;
using SybeMex.Revit.WPFStyles.Attributes;

namespace SybeMex.Revit.ReinforcementTools.Converters;

public class TranslateEnumFramingLocalization : MarkupExtension, IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
        {
            return DependencyProperty.UnsetValue;
        }

        // There is no try block here, so a value that is not an Enum raises an
        // InvalidCastException out of Convert.
        return GetDescription((Enum)value);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // ConvertBack hands the value straight back.
        return value;
    }

    public static string GetDescription(Enum en)
    {
        // For an undefined enum number GetMember returns an empty array, and the number's text is
        // shown instead.
        var memberInfo = en.GetType().GetMember(en.ToString());
        if (memberInfo != null && memberInfo.Length > 0)
        {
            var attrs = (LocalizationKeyAttribute[])memberInfo[0].GetCustomAttributes(typeof(LocalizationKeyAttribute),
                inherit: false);

            if (attrs != null && attrs.Length > 0)
            {
                // The attribute decides the key and default, and the callback supplies the framing
                // localization lookup.
                return attrs[0].GetLocalizedString((key, defaultValue) =>
                    FramingLocalizationUtils.GetString(key, defaultValue));
            }
        }

        return en.ToString();
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }
}
