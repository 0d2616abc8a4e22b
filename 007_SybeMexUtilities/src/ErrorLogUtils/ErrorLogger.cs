using System;
using System.IO;
using SybeMex.Utilities.AppDomainUtils;

namespace SybeMex.Utilities.ErrorLogUtils
{
    public static class ErrorLogger
    {
        /// <summary>
        /// Adds the error, with the time and where it was thrown, to "ErrorLog.txt" in the tool's
        /// application-data folder. A log that cannot be written loses the entry.
        /// </summary>
        public static void LogError(Exception exception)
        {
            try
            {
                File.AppendAllText(ApplicationData.GetFileName("ErrorLog.txt", false),
                    $"{DateTime.Now:u} {exception}{Environment.NewLine}");
            }
            catch (Exception)
            {
                // Logging never raises an error of its own.
            }
        }
    }
}
