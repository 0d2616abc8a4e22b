/*
 * Supplies the schema for RebarHostAndConfigInfo used with columns. It is built anew on each
 * Provide call from a fixed GUID and three fixed strings.
 */
using System;
using SybeMex.Common.ValueProviders.Interfaces;
using SybeMex.ElementUtils.PersistanceUtils;
using SybeMex.Revit.ReinforcementTools.RebarHost.Model;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class ColumnLinkPersistanceSchemaProvider : IProvider<GeneralElementSchema<RebarHostAndConfigInfo>>
    {
        public GeneralElementSchema<RebarHostAndConfigInfo> Provide()
        {
            // Stores the same type as the beam link provider, but with its own GUID and strings.
            return new GeneralElementSchema<RebarHostAndConfigInfo>(
                new Guid("8C797D9E-24D1-4919-8BB1-13E0968E5B18"),
                "Tools4Revit_Column_Reinf_Config_Info_Schema",
                "Entity for persisting insertion information",
                "ColumnReinforcementConfigurationInformation");
        }
    }
}
