/*
 * Six Revit external commands open the reinforcement windows: three configuration windows (wall,
 * beam, column) and three link windows that tie host types to configurations. Each Execute hands
 * ToolCommand.Run a tool type, a name and a delegate. The delegate reads the active document,
 * builds what the window edits, shows the window and maps its bool? result to a Revit Result
 * through WindowCommand.Result. The beam and column links share WindowCommand.Link and differ only
 * in the tool type they pass on. All six use manual transaction mode, so Revit opens no
 * transaction around them.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.BeamReinforcement.BeamLink;
using SybeMex.Revit.ReinforcementTools.Forms.WallReinforcement.WallLink;
using SybeMex.Revit.ReinforcementTools.RebarHost;
using SybeMex.Revit.ReinforcementTools.RebarHost.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.View.Beam;
using SybeMex.Revit.ReinforcementTools.View.Column;
using SybeMex.Revit.ReinforcementTools.View.Wall;

namespace SybeMex.Revit.ReinforcementTools.Commands
{
    /// <summary>
    /// Opens the wall reinforcement configurations window, where configurations are created,
    /// edited and saved.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class WallReinforcementConfigurationsCommand : IExternalCommand
    {
        /// <summary>
        /// The repository is fetched for the active document inside the delegate, so it is read
        /// only when ToolCommand.Run calls the delegate. The title goes through Localization with
        /// its English text passed beside the key.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            ToolCommand.Run(commandData, ToolType.WallReinforcement, "Wall Reinforcement Configurations",
                () => WindowCommand.Result(WallReinforcementView.ShowForm(commandData.Application,
                    Localization.GetString("labelWallReinfConfig", "Wall Reinforcement Configuration"),
                    WallReinforcementRepository.GetRepository(commandData.Application.ActiveUIDocument.Document))));
    }

    /// <summary>
    /// Opens the beam reinforcement configurations window.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class BeamReinforcementConfigurationsCommand : IExternalCommand
    {
        /// <summary>
        /// Same shape as the wall configuration command, with the beam tool type, title and
        /// repository.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            ToolCommand.Run(commandData, ToolType.BeamReinforcement, "Beam Reinforcement Configurations",
                () => WindowCommand.Result(BeamReinforcementView.ShowForm(commandData.Application,
                    Localization.GetString("labelBeamReinfConfig", "Beam Reinforcement Configuration"),
                    BeamReinforcementRepository.GetRepository(commandData.Application.ActiveUIDocument.Document))));
    }

    /// <summary>
    /// Opens the column reinforcement configurations window.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ColumnReinforcementConfigurationsCommand : IExternalCommand
    {
        /// <summary>
        /// Same shape again, with the column tool type, title and repository.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            ToolCommand.Run(commandData, ToolType.ColumnReinforcement, "Column Reinforcement Configurations",
                () => WindowCommand.Result(ColumnReinforcementView.ShowForm(commandData.Application,
                    Localization.GetString("labelColumnReinfConfig", "Column Reinforcement Configuration"),
                    ColumnReinforcementRepository.GetRepository(commandData.Application.ActiveUIDocument.Document))));
    }

    /// <summary>
    /// Opens the window that links each wall type's layers to wall configurations.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class WallLinkCommand : IExternalCommand
    {
        /// <summary>
        /// This command runs under the wall tool type, like the wall configuration command. It
        /// cannot use WindowCommand.Link because its window is the Config class, fed by
        /// ReinforcementHostTypesConfig, which lists wall types layer by layer instead of family
        /// types.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            ToolCommand.Run(commandData, ToolType.WallReinforcement, "Wall Link", () =>
            {
                Document doc = commandData.Application.ActiveUIDocument.Document;
                // ShowDialog blocks until the window closes. Its true, false or null result is
                // then mapped by WindowCommand.Result.
                return WindowCommand.Result(new Config(doc, new ReinforcementHostTypesConfig(doc)).ShowDialog());
            });
    }

    /// <summary>
    /// Opens the window that links beam types to beam configurations.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class BeamLinkCommand : IExternalCommand
    {
        /// <summary>
        /// The tool type decides what RebarHostTypesConfig lists: framing types with beam
        /// configurations here, column types with column configurations in the next command.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            WindowCommand.Link(commandData, ToolType.BeamReinforcement, "Beam Link");
    }

    /// <summary>
    /// Opens the window that links column types to column configurations.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ColumnLinkCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            WindowCommand.Link(commandData, ToolType.ColumnReinforcement, "Column Link");
    }

    /// <summary>
    /// Shared by all six commands above, so the mapping from window result to command result is the
    /// same everywhere.
    /// </summary>
    internal static class WindowCommand
    {
        /// <summary>A window closed with OK keeps what it wrote to the document; any other close drops it.</summary>
        public static Result Result(bool? dialogResult) => dialogResult == true ? Autodesk.Revit.UI.Result.Succeeded : Autodesk.Revit.UI.Result.Cancelled;

        /// <summary>
        /// tool is used twice. ToolCommand.Run receives it with the name, and RebarHostTypesConfig
        /// uses it to pick the category and the repository it lists.
        /// </summary>
        public static Result Link(ExternalCommandData commandData, ToolType tool, string name) =>
            ToolCommand.Run(commandData, tool, name, () =>
            {
                Document doc = commandData.Application.ActiveUIDocument.Document;
                // Inside this class, Result names the method above, not the Revit enum. That is
                // why the method body spells out Autodesk.Revit.UI.Result in full.
                return Result(new LinkWindow(doc, new RebarHostTypesConfig(doc, tool)).ShowDialog());
            });
    }
}
