using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using SybeMex.Revit.WPFStyles.Attributes;

namespace SybeMex.Revit.FramingExtensions4D.Forms.MarkupExtensions
{
    /// <summary>
    /// Shows the members of one enum by their translated captions, and reads a caption back as
    /// its member.
    /// </summary>
    public class LocalizedEnum : MarkupExtension, IValueConverter
    {
        private readonly Type _enumType;

        public LocalizedEnum(Type enumType)
        {
            _enumType = enumType;
        }

        /// <summary>
        /// The caption from the member's localization key, else its name; empty for null.
        /// </summary>
        public virtual string GetMultilanguageString(object enumValue)
        {
            if (enumValue == null)
            {
                return string.Empty;
            }

            var attribute = _enumType.GetField(enumValue.ToString())?
                .GetCustomAttributes(typeof(LocalizationKeyAttribute), false)
                .OfType<LocalizationKeyAttribute>()
                .FirstOrDefault();
            return attribute?.GetLocalizedString(Ac.Mui.Localization.GetString) ?? enumValue.ToString();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GetMultilanguageString(value);
        }

        /// <summary>
        /// The member whose caption is the text; null when none has it.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Enum.GetValues(_enumType).Cast<object>().FirstOrDefault(x => GetMultilanguageString(x) == value as string);
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
