/*
 * The top-level view model for beam reinforcement settings. From one BeamReinforcementConfig it
 * builds child view models for covers, main bars, stirrups and support bars. The covers and
 * main-bar view models receive this object so they can read BType, and the stirrup view model
 * receives the main-bar one.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam {
    public class BeamReinforcementConfigVM : ModelWrapperSimple<BeamReinforcementConfig> {
        public BeamCoverVM BeamCovers { get; set; }
        public BeamMainBarConfigVM MainBarConfig { get; set; }
        public BeamStirrupBarConfigVM StirrupBarConfig { get; set; }
        public BeamSupportBarConfigVM SupportBarConfig { get; set; }

        public BeamReinforcementConfigVM(BeamReinforcementConfig model) : base(model) {
            BeamCovers = new BeamCoverVM(model.BeamCovers, this);
            MainBarConfig = new BeamMainBarConfigVM(model.MainBarConfig, this);
            // Must come after MainBarConfig is assigned; otherwise the stirrup view model would
            // get null.
            StirrupBarConfig = new BeamStirrupBarConfigVM(model.StirrupBarConfig, MainBarConfig);
            SupportBarConfig = new BeamSupportBarConfigVM(model.SupportBarConfig);
        }

        public SectionShape BType {
            get => Model.BType;
            // Passing Model.BType by ref means BType is a field, so SetProperty writes the section
            // shape straight into the model.
            set => SetProperty(ref Model.BType, value);
        }
    }
}
