namespace SybeMex.Utilities
{
    public static class StringUtils
    {
        /// <summary>
        /// A file name that may name folders with "/" or "\" becomes a relative path with "\".
        /// </summary>
        public static string PrepareFileName(string fileName)
        {
            return fileName.Replace('/', '\\').TrimStart('\\');
        }
    }
}
