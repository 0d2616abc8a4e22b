/*
 * Five Revit external commands, each of which opens one configuration window through
 * ConfigurationWindow.Show and returns its result. Each passes the command data, a fixed
 * identifier string and a caption looked up by localization key, with an English fallback. Four
 * commands pass a factory that makes a FolderXmlConfigurationRepository of their configuration
 * type, plus one that builds the window's tree view model from a configuration and the document.
 * The truss command instead names its view model type and passes a manager factory and a helper
 * method. All are marked as read-only transactions, so the commands cannot change the Revit
 * document.
 */
using Ac.Revit.Framing4D.UI.Helpers;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SybeMex.Repository.Repositories.Implementations;
using SybeMex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using SybeMex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.VM;
using SybeMex.Revit.FramingExtensions4D.TrussRT.TrussMemberMark.View;

namespace SybeMex.Revit.FramingExtensions4D.Commands
{
    /// <summary>
    /// Opens the CNC marking configurations, with the nodes of the default marking UI settings.
    /// </summary>
    [Transaction(TransactionMode.ReadOnly)]
    public class CncMarkingConfigurationCommand : IExternalCommand
    {
        /// <summary>
        /// The doc argument is unused here. A new MarkingConfigUISettings is made each time the
        /// view model factory runs, so each window's view model gets its own instance.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            ConfigurationWindow.Show(commandData, "2C7D5E13-8A46-4F9B-B1E0-6D3F8A2C5E74",
                Ac.Mui.Localization.GetString("globalCaptionCncMarkingConfiguration", "CNC Marking Configuration"),
                () => new FolderXmlConfigurationRepository<MarkingConfigVM>(), (x, doc) => new CncMarkingConfigTreeWindowVM(x, new MarkingConfigUISettings()));
    }

    /// <summary>
    /// Opens the CNC export configurations: nailing, trimming, marking and naming.
    /// </summary>
    [Transaction(TransactionMode.ReadOnly)]
    public class CncExportConfigurationCommand : IExternalCommand
    {
        /// <summary>
        /// Only the configuration goes to the tree view model; the doc argument is unused.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            ConfigurationWindow.Show(commandData, "8F1B3D56-2E97-4C0A-9D74-B5E26C1A3F08",
                Ac.Mui.Localization.GetString("globalCaptionCncExportConfiguration", "CNC Export Configuration"),
                () => new FolderXmlConfigurationRepository<AdvancedConfigVM>(), (x, doc) => new CncExportConfigTreeWindowVM(x));
    }

    /// <summary>
    /// Opens the smart assemblies settings: how assemblies' bars are dimensioned and tagged.
    /// </summary>
    [Transaction(TransactionMode.ReadOnly)]
    public class SmartAssembliesSettingsCommand : IExternalCommand
    {
        /// <summary>
        /// This is the only repository-based command that passes the document on. Its tree view
        /// model uses it to build the tag settings and to list the document's tag templates.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            ConfigurationWindow.Show(commandData, "4A9E6C82-1D35-4B7F-A0C9-E3F5172B8D46",
                Ac.Mui.Localization.GetString("globalCaptionSmartAssembliesSettings", "Smart Assemblies Settings"),
                () => new FolderXmlConfigurationRepository<SmartAssembliesSettingsVM>(), (x, doc) => new SmartAssembliesSettingsTreeWindowVM(x, doc));
    }

    /// <summary>
    /// Opens the smart details configurations: the details placed at end and side faces.
    /// </summary>
    [Transaction(TransactionMode.ReadOnly)]
    public class SmartDetailsConfigurationCommand : IExternalCommand
    {
        /// <summary>
        /// As with the export command, the view model gets just the configuration and ignores the
        /// document.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            ConfigurationWindow.Show(commandData, "D5E8B1A7-6C24-4F93-8E0B-1A7C3D9F5B62",
                Ac.Mui.Localization.GetString("globalCaptionSmartDetailsConfiguration", "Smart Details Configuration"),
                () => new FolderXmlConfigurationRepository<SmartDetailsConfiguration>(), (x, doc) => new SmartDetailsTreeWindowVM(x));
    }

    /// <summary>
    /// Opens the truss member mark configurations.
    /// </summary>
    [Transaction(TransactionMode.ReadOnly)]
    public class TrussMemberMarkConfigurationCommand : IExternalCommand
    {
        /// <summary>
        /// The explicit type argument names the tree view model. The factory takes the form and the
        /// document to build a TrussMemberMarkConfigurationManager.
        /// SetTrussNumberingTemplateDictionaries is passed as a method group, not called here.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) =>
            ConfigurationWindow.Show<TrussMemberMarkTreeWindowVm>(commandData, "6B3F9D24-7E15-4A8C-B2D6-0F9E4C7A1B53",
                Ac.Mui.Localization.GetString("globalCaptionTrussMemberMarkConfiguration", "Truss Member Mark Configuration"),
                (form, doc) => new TrussMemberMarkConfigurationManager(form, doc), TreeConfigWindowHelper.SetTrussNumberingTemplateDictionaries);
    }
}
