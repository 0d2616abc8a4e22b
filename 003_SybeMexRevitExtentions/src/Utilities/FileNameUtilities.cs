using System.IO;

namespace SybeMex.Revit.Extentions.Utilities
{
    public static class FileNameUtilities
    {
        /// <summary>
        /// True when the text can be a file's name: not blank, no character that a file name
        /// cannot hold, and not ending in a dot or a space.
        /// </summary>
        public static bool IsFileNameValid(this string name)
        {
            return !string.IsNullOrWhiteSpace(name)
                   && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                   && name.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) < 0
                   && !name.EndsWith(".")
                   && !name.EndsWith(" ");
        }
    }
}
