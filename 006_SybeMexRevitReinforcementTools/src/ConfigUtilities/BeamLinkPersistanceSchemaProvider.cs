/*
 * Supplies the persistence schema for RebarHostAndConfigInfo. Each Provide call builds a new
 * GeneralElementSchema from a fixed GUID and three fixed strings.
 */
using System;
using SybeMex.Common.ValueProviders.Interfaces;
using SybeMex.ElementUtils.PersistanceUtils;
using SybeMex.Revit.ReinforcementTools.RebarHost.Model;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class BeamLinkPersistanceSchemaProvider : IProvider<GeneralElementSchema<RebarHostAndConfigInfo>>
    {
        public GeneralElementSchema<RebarHostAndConfigInfo> Provide()
        {
            // Each call returns a new instance. The column link provider stores the same type
            // under a different GUID.
            return new GeneralElementSchema<RebarHostAndConfigInfo>(
                new Guid("3CC70BD8-7750-47FA-84E9-AEFE10F75E57"),
                "Tools4Revit_Beam_Reinf_Config_Info_Schema",
                "Entity for persisting insertion information",
                "BeamReinforcementConfigurationInformation");
        }
    }
}
