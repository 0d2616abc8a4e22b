/*
 * Wraps main-bar length settings and exposes only Step. Its setter writes into the model field
 * through SetProperty.
 */
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Main
{
    public class WallMainBarLengthSettingsVM : ModelWrapperSimple<WallMainBarLengthSettings>
    {
        public WallMainBarLengthSettingsVM(WallMainBarLengthSettings model) : base(model)
        {
        }

        public double Step
        {
            get => Model.Step;
            set => SetProperty(ref Model.Step, value);
        }
    }
}
