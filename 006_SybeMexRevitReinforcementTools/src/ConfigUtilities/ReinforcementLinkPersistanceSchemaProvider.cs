/*
 * Supplies the schema for HostObjectAttrbutesAndLayerInfo. Each Provide call builds a new
 * GeneralElementSchema from a fixed GUID and three fixed strings.
 */
using System;
using SybeMex.Common.ValueProviders.Interfaces;
using SybeMex.ElementUtils.PersistanceUtils;
using SybeMex.Revit.ReinforcementTools.RebarHost.ViewModelHybrid;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class ReinforcementLinkPersistanceSchemaProvider : IProvider<GeneralElementSchema<HostObjectAttrbutesAndLayerInfo>>
    {
        public GeneralElementSchema<HostObjectAttrbutesAndLayerInfo> Provide()
        {
            // Its GUID and strings differ from those of the beam and column link providers.
            return new GeneralElementSchema<HostObjectAttrbutesAndLayerInfo>(
                new Guid("94A6F138-80B4-4D02-B7DE-19306A7C81A7"),
                "Tools4Revit_Reinforcement_Config_Info_Schema",
                "Entity for persisting insertion information",
                "ReinforcementConfigurationInformation");
        }
    }
}
