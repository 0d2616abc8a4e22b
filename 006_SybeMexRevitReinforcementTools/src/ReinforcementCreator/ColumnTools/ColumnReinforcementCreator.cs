using System.Collections.Generic;
using System.Linq;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SybeMex.Common.ValueProviders.Interfaces;
using SybeMex.ElementUtils.PersistanceUtils;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.RebarHost.Model;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnCorbelReinforcement;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnMainReinforcement;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnStirrupReinforcement;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.SelectionFilters;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SybeMex.Revit.ReinforcementTools.Services;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools
{
    /// <summary>
    /// Reinforces columns as the beam creator does beams: each selected column gets the main bars,
    /// stirrups and corbel bars of the configuration its family type is linked to, in one
    /// sub-transaction that a warning rolls back, and a record of them.
    /// </summary>
    public class ColumnReinforcementCreator
    {
        private readonly UIApplication _uiApp;
        private readonly Document _doc;
        private List<Element> _selectedElements;

        private readonly IProvider<GeneralElementSchema<ColumnReinforcementObject>> _reinforcementSchemaProvider =
            new ColumnReinforcementSchemaProvider();

        private readonly IProvider<GeneralElementSchema<RebarHostAndConfigInfo>> _reinforcementLinkSchemaProvider =
            new ColumnLinkPersistanceSchemaProvider();

        public ColumnReinforcementCreator(UIApplication uiApp)
        {
            // The warning counter is static and shared by the tools, so it starts at zero.
            MessageGenerator.AcceptAllWarnings = false;
            MessageGenerator.WarningCount = 0;

            _uiApp = uiApp;
            _doc = uiApp.ActiveUIDocument.Document;
            _selectedElements = ColumnSelectionFilter.GetPreselectedElements(uiApp);
        }

        public Result CreateColumnReinforcement()
        {
            if (_selectedElements.Count == 0)
            {
                _selectedElements = ColumnSelectionFilter.SelectElements(_uiApp);
            }

            if (_selectedElements.Count == 0)
            {
                return Result.Cancelled;
            }

            bool warning = false;
            bool sectionWarning = false;
            bool executeAnyway = true;
            string columnType = Localization.GetString("labelColumn", "column");
            var columnConfigRepository = new ColumnReinforcementConfigurationProvider(ColumnReinforcementRepository.GetRepository(_doc));

            foreach (Element column in _selectedElements)
            {
                // The link is on the family type, so every column of a type gets the same bars.
                RebarHostAndConfigInfo link = _reinforcementLinkSchemaProvider.Provide().GetInfo(((FamilyInstance)column).Symbol);
                ColumnReinforcementConfig config = link == null ? null : columnConfigRepository.GetLinkConfig(link.ConfigInfo.Configuration.Id);

                // No link, the id "-1" and an id that no stored configuration has all give the
                // warning, until the user ticks it away for the rest of the run.
                if (config == null)
                {
                    if (!warning)
                    {
                        TaskDialog warningWindow = MessageGenerator.EmptyConfigWarning(columnType, Localization.GetString("labelColumnLink", "Column Link"));
                        warningWindow.Show();
                        warning = warningWindow.WasVerificationChecked();
                    }

                    continue;
                }

                // A section unlike the configuration's asks first, as for beams: Yes places the
                // bars anyway, No skips the column, Cancel ends the run, and "Apply for all" gives
                // the same answer for the later columns.
                if (new ColumnDataCollector(column).SectionType != config.BType)
                {
                    if (!sectionWarning)
                    {
                        TaskDialog sectionWarningWindow = MessageGenerator.ElementSectionWarning(columnType);
                        var dialogResult = sectionWarningWindow.Show();
                        if (dialogResult == TaskDialogResult.Cancel) return Result.Cancelled;
                        executeAnyway = dialogResult == TaskDialogResult.Yes;
                        sectionWarning = sectionWarningWindow.WasVerificationChecked();
                    }

                    if (!executeAnyway) continue;
                }

                CreateRebarAndInfo(column, config);
            }

            return Result.Succeeded;
        }

        private void CreateRebarAndInfo(Element column, ColumnReinforcementConfig config)
        {
            using (SubTransaction subTransaction = new SubTransaction(_doc))
            {
                subTransaction.Start();

                UIDocument uiDoc = _uiApp.ActiveUIDocument;
                var mainRebar = ColumnMainReinforcementTool.CreateMainRebar(uiDoc, column, config);
                var stirrupRebar = ColumnStirrupReinforcementTool.CreateStirrupRebar(uiDoc, column, config);
                var corbelRebar = ColumnCorbelReinforcementTool.CreateCorbelRebar(uiDoc, column, config);

                // A warning from any tool discards the column's bars, and nothing is recorded.
                if (MessageGenerator.WarningCount != 0)
                {
                    subTransaction.RollBack();
                    MessageGenerator.WarningCount = 0;
                    return;
                }

                // The ids are tagged with their role, in the order main, stirrup, corbel; a bar
                // the host refused is not there to record.
                var rebarTypeAndIds = new List<RebarKeyAndValue<int, OwnerProperty>>();
                foreach (var (rebars, owner) in new[] { (mainRebar, OwnerProperty.ColumnMainBar), (stirrupRebar, OwnerProperty.ColumnStirrup), (corbelRebar, OwnerProperty.ColumnCorbel) })
                {
                    rebarTypeAndIds.AddRange(rebars.SelectMany(x => x).Where(x => x != null)
                        .Select(x => new RebarKeyAndValue<int, OwnerProperty> { Key = x.Id.IntegerValue, Value = owner }));
                }

                // Entries of earlier runs are kept and the new one is added to them.
                var record = _reinforcementSchemaProvider.Provide().GetInfo(column) ?? new ColumnReinforcementObject();
                record.AddReinforcementData(new ColumnReinforcementInfo(config, rebarTypeAndIds));
                _reinforcementSchemaProvider.Provide().SaveInfo(column, record);

                subTransaction.Commit();
            }
        }
    }
}
