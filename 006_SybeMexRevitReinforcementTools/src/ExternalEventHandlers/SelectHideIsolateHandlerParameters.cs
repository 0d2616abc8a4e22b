/*
 * Carries the inputs for a select, hide or isolate rebar action: the dialog model, the action to
 * run and the selection criterion.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.Models;

namespace SybeMex.Revit.ReinforcementTools.ExternalEventHandlers
{
    public class SelectHideIsolateHandlerParameters
    {
        public SelectHideIsolateModel SelectHideIsolateModel { get; set; }

        public RebarAction RebarAction { get; set; }

        public RebarSelectBy RebarSelectBy { get; set; }
    }
}
