using System.Collections.Generic;

namespace SybeMex.Revit.FramingExtensions4D.Resources.ML
{
    /// <summary>
    /// The keys of the assembly tools' texts.
    /// </summary>
    public static class SmartAssemblies
    {
        public const string warnSettingAssemblyViewNameFailed = "warnSettingAssemblyViewNameFailed";
    }

    /// <summary>
    /// The assembly tools' texts in the user's language, else in English.
    /// </summary>
    public static class SmartAssembliesML
    {
        private static readonly Dictionary<string, string> English = new Dictionary<string, string>
        {
            [SmartAssemblies.warnSettingAssemblyViewNameFailed] = "The view could not be named \"{0}\"."
        };

        public static string GetString(string key)
        {
            English.TryGetValue(key, out string text);
            return Ac.Mui.Localization.GetString(key, text);
        }
    }
}
