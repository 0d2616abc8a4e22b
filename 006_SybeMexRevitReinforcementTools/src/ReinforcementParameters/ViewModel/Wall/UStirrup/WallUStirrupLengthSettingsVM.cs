/*
 * Wraps one side's U-stirrup length model for binding and keeps no values of its own: every getter
 * reads the wrapped model and every setter writes into it through SetProperty. Each setter then
 * hands SetProperty's boolean result to one static helper, which decides whether an update notice
 * goes out on the shared event aggregator.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Events;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup
{
    /// <summary>
    /// Segment length, step and distribution of one side's U-stirrups. A real change is published
    /// as an UpdateSettingsEvent, so the opening sides that follow this one take it over.
    /// </summary>
    public class WallUStirrupLengthSettingsVM : ModelWrapperSimple<WallUStirrupLengthSettings>
    {
        public WallUStirrupLengthSettingsVM(WallUStirrupLengthSettings model, OwnerProperty owner) : base(model)
        {
        }

        public DistanceOption DistOption
        {
            get => Model.DistOption;
            // The model member is passed by ref, so it has to be a field of the model. The new
            // value is already in the model when the helper runs.
            set => RaiseUpdateSettingsEvent(SetProperty(ref Model.DistOption, value));
        }

        public double ASegmentLength
        {
            get => Model.ASegmentLength;
            set => RaiseUpdateSettingsEvent(SetProperty(ref Model.ASegmentLength, value));
        }

        public double Step
        {
            get => Model.Step;
            set => RaiseUpdateSettingsEvent(SetProperty(ref Model.Step, value));
        }

        public double DistanceFromEdge
        {
            get => Model.DistanceFromEdge;
            set => RaiseUpdateSettingsEvent(SetProperty(ref Model.DistanceFromEdge, value));
        }

        /// <summary>
        /// The payload carries only a flag, not which value or which side changed, so a listener
        /// has to reread the settings it needs. Nothing is published when no aggregator has been
        /// set or when SetProperty returned false.
        /// </summary>
        private static void RaiseUpdateSettingsEvent(bool updated)
        {
            if (RebarEventAggregator.EventAggregator != null && updated)
            {
                RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>().Publish(new UpdateSettingsPayload { IsWallUStirrupLengthSettingsUpdated = true });
            }
        }
    }
}
