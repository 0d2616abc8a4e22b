namespace SybeMex.Revit.FramingExtensions4D.Classes.Utils
{
    /// <summary>
    /// The framing tools' texts.
    /// </summary>
    public static class FramingLocalizationUtils
    {
        /// <summary>
        /// The text of the key in the user's language, else the key.
        /// </summary>
        public static string GetString(string key)
        {
            return Ac.Mui.Localization.GetString(key);
        }

        /// <summary>
        /// The text of the key in the user's language, else the default.
        /// </summary>
        public static string GetString(string key, string defaultValue)
        {
            return Ac.Mui.Localization.GetString(key, defaultValue);
        }
    }
}
