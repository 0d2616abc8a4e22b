/*
 * Builds the view-model tree for one wall reinforcement configuration. The constructor wraps each
 * of nine sections of the model in its own view model and exposes them as properties for the view
 * to bind to. Each child is given the section object read from this model, so a child such as
 * CommonSettingsVM writes its edits into that same section. The child properties have public
 * setters, so a caller can replace any section's view model after construction.
 */
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Additional;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Connections;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Diagonal;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.FabricSheet;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Main;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall
{
    public class WallReinforcementConfigurationVM : ModelWrapperSimple<WallReinforcementConfiguration>
    {
        public CommonSettingsVM CommonSettings { get; set; }
        public DoorCommonSettingsVM DoorCommonSettings { get; set; }
        public WallMainReinforcementConfigurationVM WallMainBars { get; set; }
        public WallUStirrupReinforcementConfigurationVM WallUStirrups { get; set; }
        public WallEdgeReinforcementConfigurationVM WallEdgeBars { get; set; }
        public WallDiagReinforcementConfigurationVM WallDiagBars { get; set; }
        public WallConnectionsConfigurationVM WallConnections { get; set; }
        public WallAdditionalReinfConfigurationVM WallAdditionalBars { get; set; }
        public WallFabricSheetReinfConfigurationVM WallFabricSheets { get; set; }

        public WallReinforcementConfigurationVM(WallReinforcementConfiguration model)
            : base(model)
        {
            // A null model throws here at the latest, because every section is read from model.
            // Each child receives only its own section, so siblings share no state through this
            // constructor.
            CommonSettings = new CommonSettingsVM(model.CommonSettings);
            DoorCommonSettings = new DoorCommonSettingsVM(model.DoorCommonSettings);
            WallMainBars = new WallMainReinforcementConfigurationVM(model.WallMainBars);
            WallUStirrups = new WallUStirrupReinforcementConfigurationVM(model.WallUStirrups);
            WallEdgeBars = new WallEdgeReinforcementConfigurationVM(model.WallEdgeBars);
            WallDiagBars = new WallDiagReinforcementConfigurationVM(model.WallDiagBars);
            WallConnections = new WallConnectionsConfigurationVM(model.WallConnections);
            WallAdditionalBars = new WallAdditionalReinfConfigurationVM(model.WallAdditionalBars);
            WallFabricSheets = new WallFabricSheetReinfConfigurationVM(model.WallFabricSheets);
        }
    }
}
