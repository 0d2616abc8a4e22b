using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools;

namespace SybeMex.Revit.ReinforcementTools.Commands
{
    /// <summary>
    /// Creates the reinforcement of the selected columns from their types' links.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CreateColumnReinforcementCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            ToolCommand.Run(commandData, ToolType.ColumnReinforcement, "Create Column Reinforcement",
                () => new ColumnReinforcementCreator(commandData.Application).CreateColumnReinforcement(), true);
    }
}
