using System.Collections.Generic;
using System.Linq;
using Ac.Mui;
using Autodesk.Revit.DB;
using SybeMex.Common.Model;
using SybeMex.CompoundStructureExtensions.Utilities;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.RebarHost.Model;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.Services;

namespace SybeMex.Revit.ReinforcementTools.RebarHost.ViewModelHybrid
{
    /// <summary>
    /// The layered wall types of a document, each layer with the wall configuration it is linked
    /// to, and the configurations a layer can be linked to.
    /// </summary>
    public class ReinforcementHostTypesConfig : List<HostObjectAttrbutesAndLayerInfo>
    {
        private readonly Document _doc;

        /// <summary>
        /// A layer keeps the configuration stored for the layer of its number when that stored
        /// layer is still the same layer (same side of the core, same material); else it has none.
        /// </summary>
        public ReinforcementHostTypesConfig(Document doc)
        {
            _doc = doc;
            Configurations = new List<DisplayModel> { new DisplayModel { Id = "-1", Name = Localization.GetString("ListItemNone", "-- None --") } };
            Configurations.AddRange(WallReinforcementRepository.GetRepository(doc).Configurations
                .Select(x => new DisplayModel { Id = x.Item.GUID, Name = x.Item.ConfigurationName }));

            var schema = new ReinforcementLinkPersistanceSchemaProvider().Provide();
            foreach (WallType type in new FilteredElementCollector(doc).OfClass(typeof(WallType)).Cast<WallType>().OrderBy(x => x.Name))
            {
                var layers = HostObjectProfileUtilities.GetAllLayers(type);
                if (layers.Count == 0)
                {
                    continue;
                }

                var stored = schema.GetInfo(type)?.LayerInfo ?? new List<HostObjectLayerConfigVM>();
                var info = new HostObjectAttrbutesAndLayerInfo { ReinforcementHostTypeInfo = new RebarHostTypeInfo(type) };
                foreach (var layer in layers)
                {
                    var row = new HostObjectLayerConfigVM(doc, layer, layer.Layer.Width);
                    var kept = stored.FirstOrDefault(x => x.Number == row.Number && LayerComparer.IsEqual(doc, x, layer));
                    if (kept != null)
                    {
                        row.ConfigurationGUID = kept.ConfigurationGUID;
                        row.ConfigurationName = kept.ConfigurationName;
                    }

                    info.LayerInfo.Add(row);
                }

                Add(info);
            }
        }

        /// <summary>
        /// "-- None --" (id "-1"), then every wall configuration by its GUID.
        /// </summary>
        public List<DisplayModel> Configurations { get; }

        /// <summary>
        /// Stores each wall type's layer links on the type, in a transaction of its own when none
        /// is open. A link to a configuration that is no longer listed becomes none.
        /// </summary>
        public void Persist()
        {
            var schema = new ReinforcementLinkPersistanceSchemaProvider().Provide();
            Transaction transaction = _doc.IsModifiable ? null : new Transaction(_doc, Localization.GetString("labelWallLink", "Wall Link"));
            transaction?.Start();
            foreach (var info in this)
            {
                foreach (var row in info.LayerInfo)
                {
                    var listed = Configurations.FirstOrDefault(x => x.Id == row.ConfigurationGUID) ?? Configurations[0];
                    row.ConfigurationGUID = listed.Id;
                    row.ConfigurationName = listed.Name;
                }

                if (_doc.GetElement(info.ReinforcementHostTypeInfo.Id) is WallType type)
                {
                    schema.SaveInfo(type, info);
                }
            }

            transaction?.Commit();
        }
    }
}
