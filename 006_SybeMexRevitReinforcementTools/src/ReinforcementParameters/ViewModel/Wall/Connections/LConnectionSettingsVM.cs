/*
 * Builds the view model for L-shaped wall connection settings. It wraps the shared model and
 * creates one child view model for each of four sides: L outer, B outer, L inner and B inner.
 */
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections;
using SybeMex.Revit.ReinforcementTools.Enums;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Connections
{
    public class LConnectionSettingsVM: ModelWrapperSimple<MultipleLConnectionSettings<LConnectionItemInConfig>>
    {
        /// <summary>
        /// Each side gets its own model part plus an OwnerProperty tag, so the one child type knows
        /// which of the four sides it wraps.
        /// </summary>
        public LConnectionSettingsVM(MultipleLConnectionSettings<LConnectionItemInConfig> model) : base(model)
        {
            LOuter = new OneSideLConnectionSettingsVM(model.LOuter, OwnerProperty.LOuter);
            BOuter = new OneSideLConnectionSettingsVM(model.BOuter, OwnerProperty.BOuter);
            LInner = new OneSideLConnectionSettingsVM(model.LInner, OwnerProperty.LInner);
            BInner = new OneSideLConnectionSettingsVM(model.BInner, OwnerProperty.BInner);
        }

        public OneSideLConnectionSettingsVM LOuter{ get; set; }
        public OneSideLConnectionSettingsVM BOuter{ get; set; }
        public OneSideLConnectionSettingsVM LInner{ get; set; }
        public OneSideLConnectionSettingsVM BInner{ get; set; }
    }
}
