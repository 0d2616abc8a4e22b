/*
 * Builds option lists of the document's reinforcement types, where each entry holds an element's
 * UniqueId and its name, made by one shared helper. The hook and coupler lists start with a
 * placeholder entry whose Id is "-1", so they hold at least one entry even when the document has
 * no such types. The other type lists get no placeholder and can be empty. Each list reflects the
 * document given to the last call.
 */
using System.Collections.Generic;
using System.Linq;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SybeMex.Common.Model;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.DataCollectors
{
    /// <summary>
    /// Reads the document's reinforcement types. Each Get method also keeps its list in the
    /// matching Model property, which the option lists of the windows and the tools read.
    /// </summary>
    public static class RebarBarCollector
    {
        /// <summary>
        /// The "no hook" choice, first in every hook list.
        /// </summary>
        public static DisplayModel NoHookValue => new DisplayModel { Id = "-1", Name = Localization.GetString("labelNoHook", "No Hook") };

        /// <summary>
        /// These are null until their Get method runs, and each call replaces the whole list
        /// instead of adding to it.
        /// </summary>
        public static List<DisplayModel> ModelRebarBarTypes { get; private set; }
        public static List<DisplayModel> ModelRebarStandardHookTypes { get; private set; }
        public static List<DisplayModel> ModelRebarStirrupTieHookTypes { get; private set; }
        public static List<DisplayModel> ModelRebarCouplers { get; private set; }
        public static List<DisplayModel> ModelFabricSheetTypes { get; private set; }
        public static List<DisplayModel> ModelFabricAreaTypes { get; private set; }
        public static List<DisplayModel> ModelRebarCovers { get; private set; }
        public static List<DisplayModel> ModelRebarEndTreatments { get; private set; }
        public static List<string> RebarPartitions { get; private set; }

        public static List<DisplayModel> GetRebarBarTypes(Document doc) => ModelRebarBarTypes = Collect<RebarBarType>(doc);

        /// <summary>
        /// Hook types are split by their Style, so a stirrup or tie hook type never shows up in the
        /// standard list, and the reverse.
        /// </summary>
        public static List<DisplayModel> GetRebarStandardHookTypes(Document doc) =>
            ModelRebarStandardHookTypes = HookTypes(doc, RebarStyle.Standard);

        public static List<DisplayModel> GetRebarStirrupTieHookTypes(Document doc) =>
            ModelRebarStirrupTieHookTypes = HookTypes(doc, RebarStyle.StirrupTie);

        /// <summary>
        /// The coupler types, after a "None" choice.
        /// </summary>
        public static List<DisplayModel> GetRebarCouplers(Document doc)
        {
            // The "None" entry always sits at index 0, ahead of every coupler type.
            var couplers = new List<DisplayModel> { new DisplayModel { Id = "-1", Name = Localization.GetString("labelNone", "None") } };
            // Couplers are family symbols found by the coupler category. No cast is needed because
            // ToDisplayModel accepts any Element.
            couplers.AddRange(new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).OfCategory(BuiltInCategory.OST_Coupler)
                .Select(ToDisplayModel));
            return ModelRebarCouplers = couplers;
        }

        public static List<DisplayModel> GetFabricSheetTypes(Document doc) => ModelFabricSheetTypes = Collect<FabricSheetType>(doc);

        public static List<DisplayModel> GetFabricAreaTypes(Document doc) => ModelFabricAreaTypes = Collect<FabricAreaType>(doc);

        public static List<DisplayModel> GetRebarCovers(Document doc) => ModelRebarCovers = Collect<RebarCoverType>(doc);

        public static List<DisplayModel> GetRebarEndTreatments(Document doc) => ModelRebarEndTreatments = Collect<EndTreatmentType>(doc);

        /// <summary>
        /// The partitions of the document's rebar numbering.
        /// </summary>
        public static List<string> GetRebarPartitions(Document doc)
        {
            // The partitions are the sequence names of the rebar numbering schema.
            var schema = NumberingSchema.GetNumberingSchema(doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
            // The names are sorted with the default string comparer, so the order can depend on
            // the current culture.
            return RebarPartitions = schema.GetNumberingSequences().OrderBy(x => x).ToList();
        }

        private static List<DisplayModel> HookTypes(Document doc, RebarStyle style)
        {
            // NoHookValue builds a new model on each read, so each hook list gets its own
            // instance.
            var hooks = new List<DisplayModel> { NoHookValue };
            hooks.AddRange(new FilteredElementCollector(doc).OfClass(typeof(RebarHookType)).Cast<RebarHookType>()
                .Where(x => x.Style == style).Select(ToDisplayModel));
            return hooks;
        }

        /// <summary>
        /// Lists every element of class T in collector order.
        /// </summary>
        private static List<DisplayModel> Collect<T>(Document doc) where T : Element =>
            new FilteredElementCollector(doc).OfClass(typeof(T)).Select(ToDisplayModel).ToList();

        /// <summary>
        /// Stores the UniqueId as Id, and the tools look the chosen element up again by that
        /// string.
        /// </summary>
        private static DisplayModel ToDisplayModel(Element element) => new DisplayModel { Id = element.UniqueId, Name = element.Name };
    }
}
