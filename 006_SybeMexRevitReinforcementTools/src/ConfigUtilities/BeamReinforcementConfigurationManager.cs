/*
 * Connects a tree-configuration window to a beam configuration repository and wraps each
 * configuration in a BeamReinforcementViewVm. Shape filtering and name-clash checks work only when
 * the repository passed in is a BeamReinforcementRepository; with any other repository they do
 * nothing.
 */
using System.Linq;
using Ac.Mui;
using SybeMex.CommonControls.UI.TreeConfiguration;
using SybeMex.CommonControls.UI.TreeConfiguration.Configuration;
using Autodesk.Revit.DB;
using System.Windows;
using SybeMex.Repository.Repositories.Implementations;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SybeMex.Revit.ReinforcementTools.View.Beam;
using SybeMex.Revit.ReinforcementTools.Services;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class BeamReinforcementConfigurationManager : GenericConfigManager<BeamReinforcementConfig, BeamReinforcementViewVm>
    {
        private readonly BeamReinforcementRepository _reinfConfigRepo;

        public BeamReinforcementConfigurationManager(
            TreeConfigMainWindow form, 
            Document doc, 
            GenericRepository<BeamReinforcementConfig> reinfConfigRepo,
            string activateConfiguration = "") : base(
            reinfConfigRepo, 
            x => new BeamReinforcementViewVm(x),
            form, 
            doc, 
            activateConfiguration)
        {
            // Only a BeamReinforcementRepository is kept here; with any other repository
            // _reinfConfigRepo stays null.
            if (reinfConfigRepo is BeamReinforcementRepository)
            {
                _reinfConfigRepo = (reinfConfigRepo as BeamReinforcementRepository);
            }
        }

        /// <summary>
        /// The filter applies only to the lists the repository hands out afterwards, which is why
        /// ReloadUI follows it. Without a typed repository, only the reload happens.
        /// </summary>
        public void SetFilter(SectionShape bType)
        {
            _reinfConfigRepo?.SetFilter(bType);
            ReloadUI();
        }

        /// <summary>
        /// Returns true only when a configuration of that name exists and the user answers No to
        /// overwriting it. Because &amp;&amp; short-circuits, the dialog appears only when there is
        /// a clash.
        /// </summary>
        protected override bool CheckFileExists(string name)
        {
            return _reinfConfigRepo != null && _reinfConfigRepo.Configurations
                .Any(x => x.Item.ConfigurationName == name) && MessageGenerator.ShowFileExists(name) == Autodesk.Revit.UI.TaskDialogResult.No;
        }
    }
}
