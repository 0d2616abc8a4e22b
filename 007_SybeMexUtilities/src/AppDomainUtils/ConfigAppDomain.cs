/*
 * Stores and reads process-wide settings as named data slots on the current AppDomain, so separate
 * components loaded in the same domain share them without referencing each other. Every setter and
 * getter goes through SetValue and GetValue, which swallow exceptions and fall back to a
 * caller-given default when a slot is empty. InitAppDomain writes the localization language, help
 * link and the product and sub-product folder names that ApplicationData reads when building
 * paths, so it has to run before those paths are resolved for the given names to apply. The
 * remaining members are thin typed wrappers over fixed key strings.
 */
using Ac.Products;
using Ac.ProgressBar;
using Autodesk.Revit.UI;
using System;

namespace SybeMex.Utilities.AppDomainUtils
{
    /// <summary>
    /// Holds no instance state; all values live in AppDomain data slots shared by every caller in
    /// the domain.
    /// </summary>
    public class ConfigAppDomain
    {
        /// <summary>
        /// Public, non-readonly key names; reassigning one makes later reads and writes use a
        /// different slot.
        /// </summary>
        public static string DesiredLanguageDomainKey = "SmartDockDesiredLanguage";
        public static string SmartDockVendorPanelNameDomainKey = "SmartDockVendorPanelName";
        public static string SmartDockVendorDomainKey = "SmartDockVendorDomainValue";

        public static string GetComponentLibaryPathToMetricOrImperial()
        {
            // Reads the LibraryPathFull key, a different slot from the LibraryPath key written by
            // SetComponentLibaryPath.
            return ConfigAppDomain.GetValue("PelreLiaRevitBidExtentionsD21.LibraryPathFull", "");
        }

        public static void SetComponentLibaryPath(string path)
        {
            try
            {
                ConfigAppDomain.SetValue("PelreLiaRevitBidExtentionsD21.LibraryPath", path);
            }
            catch { }
        }


        public static string GetComponentLibaryPath()
        {
            return ConfigAppDomain.GetValue("PelreLiaRevitBidExtentionsD21.LibraryPath", "");
        }

        public static void SetComponentLibaryPathDomain(string path)
        {
            try
            {
                ConfigAppDomain.SetValue("SybeMex.Domain.LibraryPath", path);
            }
            catch { }
        }
        public static string GetComponentLibaryPathDomain()
        {
            try
            {
                return ConfigAppDomain.GetValue("SybeMex.Domain.LibraryPath", "");
            }
            catch { }
            return "";
        }
        public static string GetComponentDataFolderPathDomain()
        {
            try
            {
                return ConfigAppDomain.GetValue("Ac.Domain.DataFolderPath", "");
            }
            catch { }
            return "";
        }
       
        public static void SetValue(String code, String value)
        {
            try
            {
                // Stores the string under code; a null value empties the slot, so later GetValue
                // calls return their default.
                AppDomain.CurrentDomain.SetData(code, value);
            }
            catch { }

        }

        public static String GetValue(String code, String defaulValue)
        {
            try
            {
                // Any stored object is turned into text with ToString, so a non-string value set
                // elsewhere in the domain comes back as its string form.
                object val = AppDomain.CurrentDomain.GetData(code);
                if (val != null)
                {
                    return val.ToString();
                }
                return defaulValue;
            }
            catch { }
            // Reached only when reading the slot threw; callers always get a string, the default,
            // rather than an exception.
            return defaulValue;
        }

        public static void InitAppDomain(String LocalizationLanguage,
            String ApplicationData_ProductD21,
            String ApplicationData_SubProductD21,
            String HelpURL)
        {
            try
            {
                ConfigAppDomain.SetValue("PelreLiaRevitBidExtentionsD21.LocalizationLanguage", LocalizationLanguage);
                ConfigAppDomain.SetValue("PelreLiaRevitBidExtentionsD21.HelpURL", HelpURL);

                // These two keys are the ones ApplicationData reads for the product and
                // sub-product folder names.
                ConfigAppDomain.SetValue("ApplicationData_ProductD21", ApplicationData_ProductD21);
                ConfigAppDomain.SetValue("ApplicationData_SubProductD21", ApplicationData_SubProductD21);
                // An exception here is caught below and skips the ActiveFunction reset that
                // follows.
                Progress.HideCancelButton();

                // Clears the active function so a value left from earlier use in the domain is not
                // carried over.
                ConfigAppDomain.SetValue("PelreLiaRevitBidExtentionsD21.ActiveFunction", "");
            }
            catch (Exception) { }
        }

        public static void InitAppDomain(String LocalizationLanguage,
                                     String ApplicationData_ProductD21,
                                     String ApplicationData_SubProductD21,
                                     String HelpURL, 
                                     String ComponentDisplayName)
        {
            // Runs the base initialization first, then records the display name in its own slot.
            InitAppDomain(LocalizationLanguage, ApplicationData_ProductD21, ApplicationData_SubProductD21, HelpURL);
            ConfigAppDomain.SetComponentDisplayName(ComponentDisplayName);
        }

        public static void SetComponentDisplayName(String ComponentDisplayName)
        {
            ConfigAppDomain.SetValue("PelreLiaRevitBidExtentionsD21.ComponentDisplayName", ComponentDisplayName);
        }

        public static void SetComponentName(String componentName)
        {
            ConfigAppDomain.SetValue("PelreLiaRevitBidExtentionsD21.ComponentName", componentName);
        }

        public static String GetComponentDisplayName()
        {
            return ConfigAppDomain.GetValue("PelreLiaRevitBidExtentionsD21.ComponentDisplayName", "");
        }

        public static void SetActiveFunction(String value)
        {
            ConfigAppDomain.SetValue("PelreLiaRevitBidExtentionsD21.ActiveFunction", value);
        }

        public static String GetActiveFunction()
        {
            return ConfigAppDomain.GetValue("PelreLiaRevitBidExtentionsD21.ActiveFunction", "");
        }

        public static String GetComponentName()
        {
            // Unlike the other getters, this one falls back to a fixed non-empty name.
            return ConfigAppDomain.GetValue("PelreLiaRevitBidExtentionsD21.ComponentName", "tools4revit");
        }

        public static void SetDisplayVersion(String displayVersion)
        {
            ConfigAppDomain.SetValue("PelreLiaRevitBidExtentionsD21.DisplayVersion", displayVersion);
        }

        public static String GetDisplayVersion()
        {
            return ConfigAppDomain.GetValue("PelreLiaRevitBidExtentionsD21.DisplayVersion", "");
        }

        public static void SetComponentProgramDataForlder(String programDataForlder)
        {
            ConfigAppDomain.SetValue("PelreLiaRevitBidExtentionsD21.ProgramDataForlder", programDataForlder);
        }

        public static String GetComponentProgramDataForlder()
        {
            return ConfigAppDomain.GetValue("PelreLiaRevitBidExtentionsD21.ProgramDataForlder", "");
        }



        public static void ShowHelp()
        {
            try
            {
                var url = GetHelpUrl();
                // Blank or whitespace links are skipped, and a failure while opening the link is
                // swallowed.
                if(!String.IsNullOrWhiteSpace(url)) 
                {
                    Ac.Gui.Controls.HttpLinkLauncher.OpenLink(url);
                }
            }
            catch (Exception) { }
        }

        public static string GetHelpUrl(String defaultValue = "")
        {
            return ConfigAppDomain.GetValue("PelreLiaRevitBidExtentionsD21.HelpURL", defaultValue);
        }

        public static void SetComponentLibraryUnitType(string unitType)
        {
            try
            {
                ConfigAppDomain.SetValue("Ac.RevitTRME.Extentions.LibraryUnitType", unitType);
            }
            catch { }
        }

        public static string GetComponentLibraryUnitType()
        {
            try
            {
                return ConfigAppDomain.GetValue("Ac.RevitTRME.Extentions.LibraryUnitType", "");
            }
            catch { }
            return "";
        }

        public static string GetHelpAdress(Component component)
        {
            try
            {
                // The help link is stored per add-in under the component's AppGuid value plus
                // "HelpUrl"; e.g. AppGuid "X" reads the key "XHelpUrl".
                var parameter = component.Parameters.Find(x => x.Key == "AppGuid");
                if (parameter != null && !String.IsNullOrWhiteSpace(parameter.Value))
                {
                    var addinHelp = GetValue(parameter.Value + "HelpUrl", "");
                    if (!String.IsNullOrWhiteSpace(addinHelp))
                    {
                        return addinHelp;
                    }
                }
            }
            catch { }
            // Returned when the parameter is missing or blank, no link is stored, or the lookup
            // throws.
            return string.Empty;
        }

        public static void SetDesiredLanguage(string twoLetterIsoLanguage)
        {
            // Null, empty or whitespace input stores "en" instead, so the slot is never set to
            // blank here.
            if (string.IsNullOrWhiteSpace(twoLetterIsoLanguage))
            {
                twoLetterIsoLanguage = "en";
            }

            SetValue(DesiredLanguageDomainKey, twoLetterIsoLanguage);
        }
       
        public static string GetDesiredLanguage(string defaultValue = "en")
        {
            return GetValue(DesiredLanguageDomainKey, defaultValue);
        }

        public static string GetDockVendorDomainValue(String defaultValue)
        {
            return GetValue(SmartDockVendorDomainKey, defaultValue);
        }

        public static string GetPanelNameBySmartDock()
        {
            // Falls back to a fixed panel name when no vendor panel name has been stored.
            return GetValue(SmartDockVendorPanelNameDomainKey, "TOOLS 4 BIM");
        }

    }
}
