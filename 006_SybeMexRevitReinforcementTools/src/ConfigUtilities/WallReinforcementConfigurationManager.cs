/*
 * Connects a tree-configuration window to a wall configuration repository, wraps each
 * configuration in a WallReinforcementTreeWindowVm, and replaces Save As. Name clashes are checked
 * only against a WallReinforcementRepository. When the manager was given another kind of
 * repository, Save As fetches the document's wall repository, keeps it for later calls, saves
 * there and leaves the window unrefreshed. The saved copy is written, read back from disk, marked
 * as a user configuration and recorded as the default name.
 */
using System;
using System.Linq;
using System.Text;
using Ac.Mui;
using SybeMex.CommonControls.UI.GetValueViews;
using SybeMex.CommonControls.UI.TreeConfiguration;
using SybeMex.CommonControls.UI.TreeConfiguration.Configuration;
using SybeMex.Revit.Extentions.Utilities;
using SybeMex.Revit.ReinforcementTools.Services;
using Autodesk.Revit.DB;
using System.Windows;
using SybeMex.Repository.Repositories.Implementations;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;
using SybeMex.Revit.ReinforcementTools.View.Wall;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class WallReinforcementConfigurationManager : GenericConfigManager<WallReinforcementConfiguration, WallReinforcementTreeWindowVm>
    {
        /// <summary>
        /// Not readonly, because btSaveAsA_Click fills it in when the constructor left it null.
        /// </summary>
        private WallReinforcementRepository _reinfConfigRepo;

        public WallReinforcementConfigurationManager(
            TreeConfigMainWindow form, 
            Document doc,
            GenericRepository<WallReinforcementConfiguration> reinfConfigRepo,
            string activateConfiguration = "") : base(reinfConfigRepo,  
            x => new WallReinforcementTreeWindowVm(x),
            form,
            doc,
            activateConfiguration)
        {
            if (reinfConfigRepo is WallReinforcementRepository) 
            {
                _reinfConfigRepo = (reinfConfigRepo as WallReinforcementRepository);
            }
        }

        /// <summary>
        /// Returns true only when the name exists and the user declines to overwrite it. With a
        /// null repository it returns false and nothing is asked.
        /// </summary>
        protected override bool CheckFileExists(string name)
        {
            return _reinfConfigRepo!=null && _reinfConfigRepo.Configurations
                .Any(x => x.Item.ConfigurationName == name) && MessageGenerator.ShowFileExists(name) == Autodesk.Revit.UI.TaskDialogResult.No;
        }

        public override void btSaveAsA_Click(object sender, RoutedEventArgs e)
        {
            // Every exception from here on, including any from the dialog, is caught and ignored,
            // so a failed save shows no message.
            try
            {
                var curConfig = GetCurentConfig();

                var convert = _reinfConfigRepo == null;

                if (convert)
                {
                    _reinfConfigRepo = WallReinforcementRepository.GetRepository(_doc);
                }

                if (curConfig != null)
                {
                    // Modal name prompt centred over the form, titled like the Save As menu item
                    // and prefilled with the current name.
                    var dialog = new GetValue(false)
                    {
                        Title = _form.TreeConfigSaveAsMenuItem.Header.ToString(),
                        labelValue = { Content = Localization.GetString("messageEnterConfigurationName") },
                        tbValue = { Text = curConfig.ConfigurationName },
                        Owner = _form,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    };

                    if (dialog.ShowDialog() == true)
                    {
                        string val = dialog.tbValue.Text;
                        // CheckFileExists returns false when the user agrees to overwrite, so an
                        // existing name still gets saved in that case.
                        if (val.IsFileNameValid() && !CheckFileExists(val))
                        {
                            // The file is written first and then read back. The copy is given its
                            // own GUID, so it does not share identity with the source; over a
                            // configuration of that name it takes that one's GUID, so that the
                            // links to it hold.
                            curConfig.Persist(val);

                            var newConfig = _reinfConfigRepo.GetConfigurationFromDisk(val);

                            // A null read-back skips the rename and re-persist, but the name is
                            // still recorded below.
                            if (newConfig != null)
                            {
                                newConfig.ConfigurationName = val;
                                newConfig.GUID = _reinfConfigRepo.Configurations.FirstOrDefault(x => x.Item.ConfigurationName == val)?.Item.GUID ?? Guid.NewGuid().ToString();
                                // The copy becomes a user configuration even when the source was
                                // predefined.
                                newConfig.IsPedefinedConfig = false;
                                newConfig.Persist();
                            }

                            _defaultConfigName = val;


                            // Only a manager built with a wall repository refreshes here; after a
                            // fetch, the window is left as it is.
                            if (!convert)
                            {
                                // A true result needs only ReloadUI; otherwise the full Reload
                                // runs.
                                if (_reinfConfigRepo.InsertToConfigurationsPartOrSheathing(newConfig))
                                {
                                    ReloadUI();
                                }
                                else
                                {
                                    Reload();
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // ignored
            }
        }
    }
}
