/*
 * Supplies localized strings in XAML in two ways. As a markup extension it uses a fixed key, a
 * default and an optional postfix. As a value converter it uses the bound value as the key and the
 * converter parameter as the default.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using Ac.Mui;

namespace SybeMex.Revit.ReinforcementTools.Converters
{
    public class TranslateExtension : MarkupExtension, IValueConverter
    {
        public TranslateExtension()
        {
        }

        public TranslateExtension(string key, string defaultValue)
        {
            _key = key;
            _defaultValue = defaultValue;
        }

        [ConstructorArgument("key")]
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        [ConstructorArgument("defaultValue")]
        public string DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        [ConstructorArgument("postfix")]
        public string Postfix
        {
            get { return _postfix; }
            set { _postfix = value; }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // With key "Length", default "Length" and postfix "Unit", the two localized strings
            // are joined by a space. With a null default, the raw postfix is appended without a
            // space or translation.
            var value = LocalizedResourcePathProvider.GetLocalizedString(_key, _defaultValue);
            if (_defaultValue == null) return value + _postfix;

            if (_postfix == "") return value;

            return value
                   + " "
                   + LocalizedResourcePathProvider.GetLocalizedString(_postfix, _defaultValue);
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value or parameter is replaced by a fixed placeholder key, so the lookup
            // never gets null. This path calls Localization.GetString, not the provider that
            // ProvideValue uses.
            string localKey = value != null ? value.ToString() : null;
            if (localKey == null) localKey = "emptyValue";

            var localDefaulValue = parameter != null ? parameter.ToString() : null;
            if (localDefaulValue == null) localDefaulValue = "emptyParameter";
            
            return Localization.GetString(localKey, localDefaulValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter is one-way only.
            throw new NotSupportedException();
        }

        private string _key;
        private string _defaultValue;
        private string _postfix = "";
    }
}
