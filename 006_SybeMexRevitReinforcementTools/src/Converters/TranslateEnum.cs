/*
 * WPF converter that shows an enum value as the localized text named by the
 * LocalizationKeyAttribute on its member. The text is resolved through
 * ReinforcementLocalizationUtils, so column-specific keys apply while the column tool is active.
 * Members without the attribute show their plain name.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using SybeMex.Revit.WPFStyles.Attributes;

namespace SybeMex.Revit.ReinforcementTools.Converters;

public class TranslateEnum : MarkupExtension, IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
        {
            // UnsetValue makes the binding use its fallback instead of showing a value.
            return DependencyProperty.UnsetValue;
        }

        try
        {
            // A value that is not an Enum throws at the cast, and the catch turns that into
            // UnsetValue.
            return GetDescription((Enum)value);
        }
        catch
        {
            return DependencyProperty.UnsetValue;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The text is returned unchanged rather than parsed back into an enum.
        return value;
    }

    public static string GetDescription(Enum en)
    {
        // For a value with no single named member, such as an undefined number, ToString finds no
        // member, and the name or number is shown as it is.
        var memberInfo = en.GetType().GetMember(en.ToString());
        if (memberInfo != null && memberInfo.Length > 0)
        {
            var attrs = (LocalizationKeyAttribute[])memberInfo[0].GetCustomAttributes(typeof(LocalizationKeyAttribute),
                inherit: false);

            if (attrs != null && attrs.Length > 0)
            {
                return attrs[0].GetLocalizedString((key, defaultValue) => ReinforcementLocalizationUtils.GetString(key, defaultValue));
            }
        }

        return en.ToString();
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }
}
