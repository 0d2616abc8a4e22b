/*
 * Limits Revit selection to structural framing family instances, read from the current selection
 * or picked by the user.
 */
using System.Collections.Generic;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.SelectionFilters
{
    /// <summary>
    /// Allows structural framing family instances.
    /// </summary>
    public class BeamSelectionFilter : StructuralInstanceSelectionFilter
    {
        public BeamSelectionFilter() : base(BuiltInCategory.OST_StructuralFraming)
        {
        }

        /// <summary>
        /// Drops any preselected element that is not a framing family instance.
        /// </summary>
        public static List<Element> GetPreselectedElements(UIApplication uiApp) =>
            ElementSelection.GetPreselected(uiApp, new BeamSelectionFilter());

        /// <summary>
        /// A cancelled pick returns an empty list.
        /// </summary>
        public static List<Element> SelectElements(UIApplication uiApp) =>
            ElementSelection.Pick(uiApp, new BeamSelectionFilter(), Localization.GetString("labelSelectBeams", "Select beams"));
    }
}
