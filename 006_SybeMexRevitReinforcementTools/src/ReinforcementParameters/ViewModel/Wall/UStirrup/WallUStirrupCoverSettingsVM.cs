/*
 * Wraps the U-stirrup covers of one side. Each of the four setters stores its value through
 * SetProperty and passes SetProperty's result to RaiseUpdateSettingsEvent. An
 * UpdateSettingsPayload flagging the U-stirrup covers as updated is published only when
 * SetProperty reports a change and an event aggregator exists.
 */
using SybeMex.Revit.ReinforcementTools.Events;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup
{
    /// <summary>
    /// Covers of one side's U-stirrups. A real change is published as an UpdateSettingsEvent, so
    /// the opening sides that follow this one take it over.
    /// </summary>
    public class WallUStirrupCoverSettingsVM : ModelWrapperSimple<WallUStirrupCoverSettings>
    {
        public WallUStirrupCoverSettingsVM(WallUStirrupCoverSettings model) : base(model)
        {
        }

        public double EdgeCover
        {
            get => Model.EdgeCover;
            set => RaiseUpdateSettingsEvent(SetProperty(ref Model.EdgeCover, value));
        }

        public double EdgeCover2
        {
            get => Model.EdgeCover2;
            set => RaiseUpdateSettingsEvent(SetProperty(ref Model.EdgeCover2, value));
        }

        public double ExternalCover
        {
            get => Model.ExternalCover;
            set => RaiseUpdateSettingsEvent(SetProperty(ref Model.ExternalCover, value));
        }

        public double InternalCover
        {
            get => Model.InternalCover;
            set => RaiseUpdateSettingsEvent(SetProperty(ref Model.InternalCover, value));
        }

        private static void RaiseUpdateSettingsEvent(bool updated)
        {
            // Without an aggregator the value is still stored but no event is published. The null
            // check keeps the setter from throwing.
            if (RebarEventAggregator.EventAggregator != null && updated)
            {
                RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>().Publish(new UpdateSettingsPayload { IsWallUStirrupCoverSettingsUpdated = true });
            }
        }
    }
}
