using Autodesk.Revit.UI;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ExternalEventHandlers;
using SybeMex.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.Models;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools;
using SybeMex.Revit.WPFStyles.Base;

namespace SybeMex.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.ViewModel
{
    /// <summary>
    /// The settings of the select, hide and isolate window, and the request it hands to the
    /// external event when the user picks an action.
    /// </summary>
    public class SelectHideIsolateVM : BindableBase
    {
        private RebarSelectBy _rebarSelectBy = RebarSelectBy.ByHost;

        public WallReinforcementCreator WallReinforcementCreator { get; set; }

        public ExternalEvent ExternalEvent { get; set; }

        public SelectHideIsolateHandler ExternalEventHandler { get; set; }

        public SelectHideIsolateModel Model { get; } = new SelectHideIsolateModel();

        public RebarSelectBy RebarSelectBy
        {
            get => _rebarSelectBy;
            set => SetProperty(ref _rebarSelectBy, value);
        }

        /// <summary>
        /// Hands the action, with the current settings, to the handler and asks the host to run it
        /// when it is idle.
        /// </summary>
        public ExternalEventRequest Run(RebarAction action)
        {
            ExternalEventHandler.WallReinforcementCreator = WallReinforcementCreator;
            ExternalEventHandler.selectHideIsolateEventParameters = new SelectHideIsolateHandlerParameters
            {
                SelectHideIsolateModel = Model,
                RebarAction = action,
                RebarSelectBy = RebarSelectBy
            };
            return ExternalEvent.Raise();
        }
    }
}
