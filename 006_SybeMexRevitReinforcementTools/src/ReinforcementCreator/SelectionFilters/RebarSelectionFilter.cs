using System.Collections.Generic;
using System.Linq;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.SelectionFilters
{
    /// <summary>
    /// Allows bars and fabric areas.
    /// </summary>
    public class RebarSelectionFilter : ISelectionFilter
    {
        public bool AllowElement(Element element) => element is Rebar || element is FabricArea;

        public bool AllowReference(Reference reference, XYZ position) => false;

        /// <summary>
        /// The preselected bars and the preselected fabric areas.
        /// </summary>
        public static (List<Rebar>, List<FabricArea>) GetPreselectedRebars(UIApplication uiApp)
        {
            var elements = ElementSelection.GetPreselected(uiApp, new RebarSelectionFilter());
            return (elements.OfType<Rebar>().ToList(), elements.OfType<FabricArea>().ToList());
        }

        /// <summary>
        /// The one bar or fabric area the user picks; both null when the user cancels.
        /// </summary>
        public static (Rebar, FabricArea) SelectRebar(UIApplication uiApp)
        {
            UIDocument uiDoc = uiApp.ActiveUIDocument;
            try
            {
                Element picked = uiDoc.Document.GetElement(uiDoc.Selection.PickObject(ObjectType.Element, new RebarSelectionFilter(),
                    Localization.GetString("labelSelectRebar", "Select a rebar or a fabric area")));
                return (picked as Rebar, picked as FabricArea);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return (null, null);
            }
        }
    }
}
