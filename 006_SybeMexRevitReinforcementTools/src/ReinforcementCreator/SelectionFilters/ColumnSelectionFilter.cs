/*
 * Limits Revit selection to structural column family instances, read from the current selection or
 * picked by the user.
 */
using System.Collections.Generic;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.SelectionFilters
{
    /// <summary>
    /// Allows structural column family instances.
    /// </summary>
    public class ColumnSelectionFilter : StructuralInstanceSelectionFilter
    {
        public ColumnSelectionFilter() : base(BuiltInCategory.OST_StructuralColumns)
        {
        }

        /// <summary>
        /// Keeps only the preselected column family instances; everything else selected is dropped.
        /// </summary>
        public static List<Element> GetPreselectedElements(UIApplication uiApp) =>
            ElementSelection.GetPreselected(uiApp, new ColumnSelectionFilter());

        /// <summary>
        /// The prompt label is localized, and a cancelled pick yields an empty list.
        /// </summary>
        public static List<Element> SelectElements(UIApplication uiApp) =>
            ElementSelection.Pick(uiApp, new ColumnSelectionFilter(), Localization.GetString("labelSelectColumns", "Select columns"));
    }
}
