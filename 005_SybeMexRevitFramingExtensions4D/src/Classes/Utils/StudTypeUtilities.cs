using System.Text.RegularExpressions;
using Autodesk.Revit.DB.Structure;
using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses;
using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.Config;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Utils
{
    public static class StudTypeUtilities
    {
        /// <summary>
        /// The caption of a member's role. Steel members, and the members of log, siding and batten
        /// configurations, are named by keys of their own where the translation has one, e.g.
        /// "enumStudTypeTopStudSteel"; else the role's caption "enumStudTypeTopStud", whose default
        /// is the role's name in words, "Top Stud".
        /// </summary>
        public static string GetEnumName(StudType st, ConfigurationType ct, StructuralMaterialType mt, string tabTag)
        {
            string key = "enumStudType" + st;
            string name = FramingLocalizationUtils.GetString(key, Regex.Replace(st.ToString(), "(?<=[a-z])(?=[A-Z])", " "));
            string variant = mt == StructuralMaterialType.Steel ? "Steel" : ct == ConfigurationType.Wood ? "" : ct.ToString();
            return variant == "" ? name : FramingLocalizationUtils.GetString(key + variant, name);
        }
    }
}
