/*
 * Limits Revit selection to walls and to parts whose parent host is a wall, read from the current
 * selection or picked by the user.
 */
using System.Collections.Generic;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using SybeMex.ElementUtils;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.SelectionFilters
{
    /// <summary>
    /// Allows walls and the parts made from walls.
    /// </summary>
    public class WallOrPartSelectionFilter : ISelectionFilter
    {
        /// <summary>
        /// A part passes only when its parent host object is a wall.
        /// </summary>
        public bool AllowElement(Element element) => element is Wall || element is Part && element.GetParentHostObject() is Wall;

        /// <summary>
        /// Every reference is rejected, so only whole elements count.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position) => false;

        public static List<Element> GetPreselectedElements(UIApplication uiApp) =>
            ElementSelection.GetPreselected(uiApp, new WallOrPartSelectionFilter());

        /// <summary>
        /// A cancelled pick yields an empty list.
        /// </summary>
        public static List<Element> SelectElements(UIApplication uiApp) =>
            ElementSelection.Pick(uiApp, new WallOrPartSelectionFilter(), Localization.GetString("labelSelectWalls", "Select walls or parts"));
    }
}
