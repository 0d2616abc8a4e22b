/*
 * Small static helpers for localized resources. One swaps a file name for its French resource
 * entry, one gives a WPF pack URI base for images, and one looks up a string through
 * Ac.Mui.Localization.
 */
using System;
using System.Text;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public static class LocalizedResourcePathProvider
    {
        public static string GetLocalizedFileName(string fileName)
        {
            // The language is compared in lower case, so "FR" also matches. With another language,
            // or with no French entry for the key, the name comes back unchanged.
            if (Ac.Mui.Localization.Language.ToLower() == "fr")
            {
                var res = Properties.ResourcesFr.ResourceManager.GetObject(fileName)?.ToString();

                if (res != null)
                {
                    return res;
                }
            }

            return fileName;
        }

        public static string GetImagePathBase()
        {
            // The base ends in a backslash, so a file name can be appended directly.
            return @"pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\Resources\";
        }

        public static string GetLocalizedString(string key, string defaultValue)
        {
            return Ac.Mui.Localization.GetString(key, defaultValue);
        }
    }
}
