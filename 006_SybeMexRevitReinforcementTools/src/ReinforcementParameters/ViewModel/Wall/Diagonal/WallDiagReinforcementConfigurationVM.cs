/*
 * Builds the view model for wall diagonal reinforcement settings. It wraps the model and creates
 * four diagonal settings view models: opening, perimeter, door and window. Each one is tagged with
 * its OwnerProperty and given this parent, so each side can reach its siblings when copying item
 * lists.
 */
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal;
using SybeMex.Revit.ReinforcementTools.Enums;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Diagonal
{
    public class WallDiagReinforcementConfigurationVM:
        ModelWrapperSimple<WallDiagReinforcementConfiguration>
    {
        public WallDiagReinforcementConfigurationVM(WallDiagReinforcementConfiguration model) : base(model)
        {
            // The parent is passed in while the constructor is still running, so the children must
            // only read the sibling properties later, once all four are assigned.
            OpeningSettings = new DiagonalSettingsVM(model.OpeningSettings, OwnerProperty.OpeningDiagonal, this);
            PerimeterSettings = new DiagonalSettingsVM(model.PerimeterSettings, OwnerProperty.PerimeterDiagonal, this);
            DoorSettings = new DiagonalSettingsVM(model.DoorSettings, OwnerProperty.DoorDiagonal, this);
            WindowSettings = new DiagonalSettingsVM(model.WindowSettings, OwnerProperty.WindowDiagonal, this);
        }

        public DiagonalSettingsVM OpeningSettings { get; set; }
        public DiagonalSettingsVM PerimeterSettings { get; set; }
        public DiagonalSettingsVM DoorSettings { get; set; }
        public DiagonalSettingsVM WindowSettings { get; set; }
    }
}
