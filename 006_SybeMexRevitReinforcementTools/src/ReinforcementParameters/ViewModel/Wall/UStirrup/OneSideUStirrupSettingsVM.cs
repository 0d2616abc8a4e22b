using SybeMex.Revit.ReinforcementTools.Events;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using Autodesk.Revit.DB.Structure;
using System.Linq;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup
{
    /// <summary>
    /// Represents the view model of <see cref="SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup.OneSideUStirrupSettings"/> model.
    /// </summary>
    public class OneSideUStirrupSettingsVM : ModelWrapperSimple<OneSideUStirrupSettings>
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="OneSideUStirrupSettingsVM"/> class.
        /// </summary>
        /// <param name="model">a UI-model</param>
        /// <param name="owner"><see cref="OneSideUStirrupSettings"/> owner</param>
        public OneSideUStirrupSettingsVM(OneSideUStirrupSettings model, Enums.OwnerProperty owner) : base(model)
        {
            // Both the hook and bar settings start with the stirrup style. payloadChanged relies
            // on the two styles being equal until the bar style changes.
            OStirrupHook = new OStirrupHookSettingsVM(model.OStirrupHook)
            {
                RebarStyle = RebarStyle.StirrupTie
            };
            RebarBar = new RebarBarSettingsVM(model.RebarBar, owner)
            {
                RebarStyle = RebarStyle.StirrupTie
            };
            UStirrupLength = new WallUStirrupLengthSettingsVM(model.UStirrupLength, owner);
            UStirrupCover = new WallUStirrupCoverSettingsVM(model.UStirrupCover);
            // The subscription is never removed, so this instance reacts to every
            // UpdateSettingsEvent raised from any side for as long as the aggregator keeps it.
            RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>().Subscribe(payloadChanged);
        }

        /// <summary>
        /// Gets or sets an <see cref="OneSideUStirrupSettings.CreateUStirrups"/> parameter.
        /// </summary>
        public bool CreateUStirrups
        {
            get
            {
                return Model.CreateUStirrups;
            }
            set
            {
                SetProperty(ref Model.CreateUStirrups, value, nameof(CreateUStirrups));
            }
        }
        /// <summary>
        /// Gets or sets an <see cref="OStirrupHookSettingsVM"/> parameter.
        /// </summary>
        public OStirrupHookSettingsVM OStirrupHook { get; set; }
        /// <summary>
        /// Gets or sets an <see cref="RebarBarSettingsVM"/> parameter.
        /// </summary>
        public RebarBarSettingsVM RebarBar { get; set; }
        /// <summary>
        /// Gets or sets an <see cref="WallUStirrupLengthSettingsVM"/> parameter.
        /// </summary>
        public WallUStirrupLengthSettingsVM UStirrupLength { get; set; }
        /// <summary>
        /// Gets or sets an <see cref="WallUStirrupCoverSettingsVM"/> parameter.
        /// </summary>
        public WallUStirrupCoverSettingsVM UStirrupCover { get; set; }

        private void payloadChanged(UpdateSettingsPayload payload)
        {
            if (payload.IsRebarBarSettingsUpdated)
            {
                // When the bar style differs from the hook style, the hook list is rebuilt for the
                // new style and the current hook is kept by name if it exists in the new list,
                // else the first entry is used. The name is read before RebarHookType is replaced.
                if (RebarBar.RebarStyle != OStirrupHook.RebarStyle)
                {
                    OStirrupHook.RebarStyle = RebarBar.RebarStyle;
                    OStirrupHook.RebarHookTypes = OStirrupHook.GetRebarHookTypes();
                    OStirrupHook.RebarHookType = OStirrupHook.RebarHookTypes.FirstOrDefault(x => x.Name == OStirrupHook.RebarHookType.Name)
                        ?? OStirrupHook.RebarHookTypes.FirstOrDefault();
                }
            }
        }
    }
}
