using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using SybeMex.ElementUtils;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.SelectionFilters
{
    /// <summary>
    /// Reads the preselection or lets the user pick, keeping only what a filter allows.
    /// </summary>
    internal static class ElementSelection
    {
        public static List<Element> GetPreselected(UIApplication uiApp, ISelectionFilter filter)
        {
            UIDocument uiDoc = uiApp.ActiveUIDocument;
            return uiDoc.Selection.GetElementIds().Select(uiDoc.Document.GetElement).Where(filter.AllowElement).ToList();
        }

        /// <summary>
        /// The picked elements; empty when the user cancels.
        /// </summary>
        public static List<Element> Pick(UIApplication uiApp, ISelectionFilter filter, string prompt)
        {
            UIDocument uiDoc = uiApp.ActiveUIDocument;
            try
            {
                return uiDoc.Selection.PickObjects(ObjectType.Element, filter, prompt).Select(uiDoc.Document.GetElement).ToList();
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return new List<Element>();
            }
        }
    }

    /// <summary>
    /// Allows the family instances of one structural category.
    /// </summary>
    public abstract class StructuralInstanceSelectionFilter : ISelectionFilter
    {
        private readonly BuiltInCategory _category;

        protected StructuralInstanceSelectionFilter(BuiltInCategory category) => _category = category;

        public bool AllowElement(Element element) => element is FamilyInstance && element.IsElementOfCategory(_category);

        public bool AllowReference(Reference reference, XYZ position) => false;
    }
}
