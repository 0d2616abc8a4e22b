using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM;

namespace SybeMex.Revit.FramingExtensions4D.Commands
{
    /// <summary>
    /// Opens the part configurations: how single-layer parts are split.
    /// </summary>
    [Transaction(TransactionMode.ReadOnly)]
    public class PartConfigurationCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            ConfigurationWindow.Show(commandData, "0B5E1B64-5C38-4E0A-9A57-2F4B1C1E8D31",
                Ac.Mui.Localization.GetString("globalCaptionPartConfiguration", "Part Configuration"),
                () => new PartOrSheathingConfigurationVmRepository<PartConfigurationVM>(),
                (x, doc) => new PartOrSheathingConfigurationTreeWindowVM<PartConfigurationVM>(x));
    }

    /// <summary>
    /// Opens the sheathing configurations: how the inner and outer sheathing are split into
    /// sheets.
    /// </summary>
    [Transaction(TransactionMode.ReadOnly)]
    public class SheathingConfigurationCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            ConfigurationWindow.Show(commandData, "5D9C2F7A-1E84-4B6F-8C3D-7A0E6B2F9C45",
                Ac.Mui.Localization.GetString("globalCaptionSheathingConfiguration", "Sheathing Configuration"),
                () => new PartOrSheathingConfigurationVmRepository<SheathingConfigurationVM>(),
                (x, doc) => new PartOrSheathingConfigurationTreeWindowVM<SheathingConfigurationVM>(x));
    }
}
