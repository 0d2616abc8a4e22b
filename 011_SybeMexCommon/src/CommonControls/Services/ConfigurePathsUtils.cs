using System.IO;
using SybeMex.Utilities.AppDomainUtils;

namespace SybeMex.CommonControls.Services
{
    public static class ConfigurePathsUtils
    {
        /// <summary>
        /// The folder that holds the tools' configurations, under the tool's application data folder;
        /// it is not created here.
        /// </summary>
        public static string GetConfigurationsFolderPath(string subFolder = "")
        {
            return Path.Combine(ApplicationData.GetApplicationDataAndToolFolder(), "Configurations", subFolder);
        }
    }
}
