using System.Collections.Generic;
using System.Linq;
using Ac.Mui;
using Autodesk.Revit.DB;
using SybeMex.Common.Model;
using SybeMex.ElementUtils.PersistanceUtils;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Converters;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.RebarHost.Model;
using SybeMex.Revit.ReinforcementTools.RebarHost.ViewModel;

namespace SybeMex.Revit.ReinforcementTools.RebarHost
{
    /// <summary>
    /// The beam or column types of a document, each with the configuration it is linked to, and
    /// the configurations a type can be linked to.
    /// </summary>
    public class RebarHostTypesConfig : List<RebarHostAndConfigInfoVM>
    {
        private readonly Document _doc;
        private readonly GeneralElementSchema<RebarHostAndConfigInfo> _schema;

        /// <summary>
        /// The column tool lists column types and column configurations; the beam tool, framing
        /// types and beam configurations. A type starts with the link stored on it, or none.
        /// </summary>
        public RebarHostTypesConfig(Document doc, ToolType toolType)
        {
            _doc = doc;
            bool isColumn = toolType == ToolType.ColumnReinforcement;
            _schema = isColumn ? new ColumnLinkPersistanceSchemaProvider().Provide() : new BeamLinkPersistanceSchemaProvider().Provide();

            var configurations = isColumn
                ? ColumnReinforcementRepository.GetRepository(doc).Configurations.Select(x => new DisplayModel { Id = x.Item.GUID, Name = x.Item.ConfigurationName })
                : BeamReinforcementRepository.GetRepository(doc).Configurations.Select(x => new DisplayModel { Id = x.Item.GUID, Name = x.Item.ConfigurationName });
            Configurations = new List<DisplayModel> { new DisplayModel { Id = "-1", Name = Localization.GetString("ListItemNone", "-- None --") } };
            Configurations.AddRange(configurations);

            var category = isColumn ? BuiltInCategory.OST_StructuralColumns : BuiltInCategory.OST_StructuralFraming;
            foreach (FamilySymbol type in new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).OfCategory(category).Cast<FamilySymbol>().OrderBy(x => x.FamilyName).ThenBy(x => x.Name))
            {
                Add(new RebarHostAndConfigInfoVM(type, _schema.GetInfo(type) ?? new RebarHostAndConfigInfo()));
            }
        }

        /// <summary>
        /// "-- None --" (id "-1"), then every configuration by its GUID.
        /// </summary>
        public List<DisplayModel> Configurations { get; }

        /// <summary>
        /// Stores each type's link on the type, in a transaction of its own when none is open. A
        /// link to a configuration that is no longer listed becomes none.
        /// </summary>
        public void Persist()
        {
            Transaction transaction = _doc.IsModifiable ? null : new Transaction(_doc, ReinforcementLocalizationUtils.GetString("labelBeamLink", "Beam Link"));
            transaction?.Start();
            foreach (var item in this)
            {
                var configuration = item.ConfigInfo.Configuration;
                var listed = Configurations.FirstOrDefault(x => x.Id == configuration.Id) ?? Configurations[0];
                configuration.Id = listed.Id;
                configuration.Name = listed.Name;
                if (_doc.GetElement(item.RebartHostTypeInfo.Id) is FamilySymbol type)
                {
                    _schema.SaveInfo(type, item.Link);
                }
            }

            transaction?.Commit();
        }
    }
}
