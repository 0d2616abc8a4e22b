using System;

namespace SybeMex.Revit.WPFStyles.Attributes
{
    /// <summary>
    /// The localization key and default text of an enum member's caption, with an optional suffix
    /// such as a row number.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LocalizationKeyAttribute : Attribute
    {
        public LocalizationKeyAttribute(string key, string defaultValue, string suffix = "")
        {
            Key = key;
            DefaultValue = defaultValue;
            Suffix = suffix;
        }

        public string Key { get; }

        public string DefaultValue { get; }

        public string Suffix { get; }

        /// <summary>
        /// The caption through the given lookup: "Top" or, with a suffix, "Top 1".
        /// </summary>
        public string GetLocalizedString(Func<string, string, string> localize)
        {
            string text = localize(Key, DefaultValue);
            return string.IsNullOrEmpty(Suffix) ? text : text + " " + Suffix;
        }
    }
}
