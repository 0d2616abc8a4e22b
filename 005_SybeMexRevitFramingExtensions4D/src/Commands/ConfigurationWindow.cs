using System;
using System.Windows;
using Ac.Revit.Framing4D.UI.Helpers;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SybeMex.CommonControls.UI.TreeConfiguration;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.CommonControls.UI.TreeConfiguration.Configuration;
using SybeMex.Repository.Configuration;
using SybeMex.Repository.Repositories.Implementations;

namespace SybeMex.Revit.FramingExtensions4D.Commands
{
    /// <summary>
    /// What the configuration commands share: the configuration window of one kind, filled by its
    /// manager from the active document, with the framing tools' tab templates.
    /// </summary>
    internal static class ConfigurationWindow
    {
        /// <summary>
        /// Opens the window with the given GUID, unless it is open already; succeeded when the
        /// user closes it with OK. The document is the tools' document while the window is open.
        /// </summary>
        public static Result Show<TVm>(ExternalCommandData commandData, string windowGuid, string title,
            Func<TreeConfigMainWindow, Document, object> createManager, Action<TreeConfigMainWindow> addTemplates = null) where TVm : TreeWindowVM
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;
            GLOBAL_SETTINGS.DocumentStatic = doc;
            var shower = new TMainWindow2Shower<TVm>(windowGuid);
            if (shower.WasAlreadyOpened)
            {
                return Result.Cancelled;
            }

            TreeConfigWindowHelper.SetTemplateDictionaries(shower.Form);
            addTemplates?.Invoke(shower.Form);
            shower.ConfigManager = createManager(shower.Form, doc);
            shower.Form.Title = title;
            shower.Form.TreeConfigCreateNewMenuItem.Visibility = Visibility.Visible;
            return shower.Form.ShowDialog() == true ? Result.Succeeded : Result.Cancelled;
        }

        /// <summary>
        /// The window of the configurations that the repository reads, each shown as the tree that
        /// createVm builds for it in the document.
        /// </summary>
        public static Result Show<TConfig, TVm>(ExternalCommandData commandData, string windowGuid, string title,
            Func<GenericRepository<TConfig>> repository, Func<TConfig, Document, TVm> createVm)
            where TConfig : class, IXmlConfigurationWithPersistance<TConfig>, new() where TVm : TreeWindowVM =>
            Show<TVm>(commandData, windowGuid, title,
                (form, doc) => new GenericConfigManager<TConfig, TVm>(repository(), x => createVm(x, doc), form, doc, ""));
    }
}
