using System.Collections.Generic;
using System.Linq;
using Ac.Mui;
using Autodesk.Revit.DB;
using SybeMex.Common.Model;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.DataCollectors
{
    /// <summary>
    /// Element types and elements that the tools look up: the family types that column corbels can
    /// be, by corbel category, and the wall sweeps.
    /// </summary>
    public static class ElementTypesCollector
    {
        public static List<WallSweep> GetWallSweeps(Document doc) =>
            new FilteredElementCollector(doc).OfClass(typeof(WallSweep)).Cast<WallSweep>().ToList();

        public static List<DisplayModel> ModelConnectCorbelTypes { get; set; }
        public static List<DisplayModel> ModelFramingCorbelTypes { get; set; }
        public static List<DisplayModel> ModelGenericCorbelTypes { get; set; }

        /// <summary>
        /// Keeps the document's family types of each corbel category in its list, after a "Select
        /// from list" choice; a type is named as the corbel tool matches it, family and type name
        /// on two lines.
        /// </summary>
        public static void GetCorbelTypes(Document doc)
        {
            ModelConnectCorbelTypes = CorbelTypes(doc, BuiltInCategory.OST_StructConnections);
            ModelFramingCorbelTypes = CorbelTypes(doc, BuiltInCategory.OST_StructuralFraming);
            ModelGenericCorbelTypes = CorbelTypes(doc, BuiltInCategory.OST_GenericModel);
        }

        private static List<DisplayModel> CorbelTypes(Document doc, BuiltInCategory category) =>
            new[] { new DisplayModel { Id = "-1", Name = Localization.GetString("labelSelectFromList", "Select from list") } }
                .Concat(new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).OfCategory(category).Cast<FamilySymbol>()
                    .Select(x => new DisplayModel { Id = x.UniqueId, Name = x.FamilyName + "\n" + x.Name })).ToList();
    }
}
