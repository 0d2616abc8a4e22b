/*
 * Maps an image file name to its French resource entry when the UI language is French, and
 * otherwise returns the name unchanged.
 */
using System;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Utils
{
    public static class LocalizedFileNameProvider
    {
        public static string GetLocalizedFileName( string fileName)
        {
            if (Ac.Mui.Localization.Language.ToLower() == "fr")
            {
                var fNameLoc = Properties.ResourcesPngPathFr.ResourceManager.GetObject(fileName)?.ToString();
                // A name with no French entry falls back to the original.
                if (fNameLoc != null)
                {
                    return fNameLoc;
                }
            }
            return fileName;
        }

    }

}
