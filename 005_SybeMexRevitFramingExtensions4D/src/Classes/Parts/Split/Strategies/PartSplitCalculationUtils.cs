using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Parts.Split.Strategies
{
    public static class PartSplitCalculationUtils
    {
        /// <summary>
        /// The division profiles of the document, by which parts may be split, ordered by name.
        /// </summary>
        public static List<FamilySymbol> GetAvailableDivisionProfiles(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol))
                .OfCategory(BuiltInCategory.OST_DivisionProfiles).Cast<FamilySymbol>()
                .OrderBy(x => x.Name).ToList();
        }
    }
}
