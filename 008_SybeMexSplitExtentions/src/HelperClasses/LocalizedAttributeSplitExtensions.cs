/*
 * Supplies a description attribute whose text is looked up by key each time it is read, then
 * wrapped in a fixed prefix and postfix.
 */
using System.ComponentModel;
using Ac.Mui;

namespace SybeMex.SplitExtentions.HelperClasses
{
    public class LocalizedAttributeSplitExtensions : DescriptionAttribute
    {
        private string _defaultValue;
        private string _postfix;
        private string _prefix;

        public LocalizedAttributeSplitExtensions(string displayNameKey, string defaultValue, string prefix,
                                                string postfix)
            : base(displayNameKey)
        {
            _defaultValue = defaultValue;
            _prefix = prefix;
            _postfix = postfix;
        }

        /// <summary>
        /// Passes empty prefix and postfix, so Description yields only the looked-up text.
        /// </summary>
        public LocalizedAttributeSplitExtensions(string displayNameKey, string defaultValue)
            : this(displayNameKey, defaultValue, "", "")
        {
        }

        public override string Description
        {
            get
            {
                // DescriptionValue holds the displayNameKey given to the base constructor, and it
                // is sent with _defaultValue on every read, so nothing is cached.
                return _prefix + Localization.GetString(DescriptionValue, _defaultValue) + _postfix;
            }
        }
    }
}
