using System.Collections.Generic;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using SybeMex.ElementUtils;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.SelectionFilters
{
    /// <summary>
    /// Allows structural column family instances.
    /// </summary>
    public class ColumnSelectionFilter : ISelectionFilter
    {
        public bool AllowElement(Element element) =>
            element is FamilyInstance && element.IsElementOfCategory(BuiltInCategory.OST_StructuralColumns);

        public bool AllowReference(Reference reference, XYZ position) => false;

        public static List<Element> GetPreselectedElements(UIApplication uiApp) =>
            ElementSelection.GetPreselected(uiApp, new ColumnSelectionFilter());

        public static List<Element> SelectElements(UIApplication uiApp) =>
            ElementSelection.Pick(uiApp, new ColumnSelectionFilter(), Localization.GetString("labelSelectColumns", "Select columns"));
    }
}
