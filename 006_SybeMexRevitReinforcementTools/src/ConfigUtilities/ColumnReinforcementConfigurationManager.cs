/*
 * Connects the column reinforcement repository to the shared tree configuration window and adds a
 * section-shape filter. It also adds an overwrite check for saving under an existing name. The
 * base manager gets a factory that wraps each ColumnReinforcementConfig in a
 * ColumnReinforcementViewVm.
 */
using System.Linq;
using Autodesk.Revit.DB;
using SybeMex.CommonControls.UI.TreeConfiguration;
using SybeMex.CommonControls.UI.TreeConfiguration.Configuration;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SybeMex.Revit.ReinforcementTools.Services;
using SybeMex.Revit.ReinforcementTools.View.Column;
using Autodesk.Revit.UI;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class ColumnReinforcementConfigurationManager : GenericConfigManager<ColumnReinforcementConfig, ColumnReinforcementViewVm>
    {
        private readonly ColumnReinforcementRepository _reinfConfigRepo;

        public ColumnReinforcementConfigurationManager(TreeConfigMainWindow form, Document doc, 
            Repository.Repositories.Implementations.GenericRepository<ColumnReinforcementConfig> reinfConfigRepo, 
            string activateConfiguration = "") : 
            base(reinfConfigRepo, x => new ColumnReinforcementViewVm(x) , form, doc, activateConfiguration)
        {
            // Only a ColumnReinforcementRepository supports the shape filter. With any other
            // repository the field stays null, so SetFilter only reloads the UI and
            // CheckFileExists returns false.
            if (reinfConfigRepo is ColumnReinforcementRepository repository)
            {
                _reinfConfigRepo = repository;
            }
        }

        public void SetFilter(SectionShape bType)
        {
            _reinfConfigRepo?.SetFilter(bType);
            ReloadUI(true);
        }

        protected override bool CheckFileExists(string name)
        {
            // Returns true only when the name is already taken and the user answers No. The dialog
            // is shown only after a match is found.
            return _reinfConfigRepo != null && _reinfConfigRepo.Configurations.Any(x => x.Item.ConfigurationName == name) //is config in repository
                   && MessageGenerator.ShowFileExists(name) == TaskDialogResult.No; //override declined
        }
    }
}
