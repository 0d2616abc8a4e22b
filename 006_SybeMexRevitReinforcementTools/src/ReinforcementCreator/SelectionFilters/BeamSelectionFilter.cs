using System.Collections.Generic;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using SybeMex.ElementUtils;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.SelectionFilters
{
    /// <summary>
    /// Allows structural framing family instances.
    /// </summary>
    public class BeamSelectionFilter : ISelectionFilter
    {
        public bool AllowElement(Element element) =>
            element is FamilyInstance && element.IsElementOfCategory(BuiltInCategory.OST_StructuralFraming);

        public bool AllowReference(Reference reference, XYZ position) => false;

        public static List<Element> GetPreselectedElements(UIApplication uiApp) =>
            ElementSelection.GetPreselected(uiApp, new BeamSelectionFilter());

        public static List<Element> SelectElements(UIApplication uiApp) =>
            ElementSelection.Pick(uiApp, new BeamSelectionFilter(), Localization.GetString("labelSelectBeams", "Select beams"));
    }
}
