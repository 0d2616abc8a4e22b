using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.BeamTools;

namespace SybeMex.Revit.ReinforcementTools.Commands
{
    /// <summary>
    /// Creates the reinforcement of the selected beams from their types' links.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CreateBeamReinforcementCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            ToolCommand.Run(commandData, ToolType.BeamReinforcement, "Create Beam Reinforcement",
                () => new BeamReinforcementCreator(commandData.Application).CreateBeamReinforcement(), true);
    }

    /// <summary>
    /// Deletes every bar in the selected beams, and their records.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class DeleteBeamReinforcementCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            ToolCommand.Run(commandData, ToolType.BeamReinforcement, "Delete Beam Reinforcement",
                () => new BeamReinforcementCreator(commandData.Application).DeleteBeamReinforcement());
    }

    /// <summary>
    /// Opens the modify window for the configuration of the picked or selected bar, and rebuilds
    /// its bars on OK.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ModifyBeamReinforcementCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            ToolCommand.Run(commandData, ToolType.BeamReinforcement, "Modify Beam Reinforcement",
                () => new BeamReinforcementCreator(commandData.Application).ModifyBeamReinforcement(), true);
    }

    /// <summary>
    /// Rebuilds the reinforcement of the selected beams from the records on them.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class UpdateBeamReinforcementCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            ToolCommand.Run(commandData, ToolType.BeamReinforcement, "Update Beam Reinforcement",
                () => new BeamReinforcementCreator(commandData.Application).UpdateBeamReinforcement(), true);
    }

    /// <summary>
    /// Rebuilds the reinforcement of the selected beams from their types' current links.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class UpdateBeamReinforcementByLinkCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            ToolCommand.Run(commandData, ToolType.BeamReinforcement, "Update Beam Reinforcement by Link",
                () => new BeamReinforcementCreator(commandData.Application).UpdateByBeamLinkReinforcement(), true);
    }
}
