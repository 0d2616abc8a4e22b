/*
 * Supplies the schema for BeamReinforcementObject. Each Provide call builds a new
 * GeneralElementSchema from a fixed GUID and three fixed strings.
 */
using System;
using SybeMex.Common.ValueProviders.Interfaces;
using SybeMex.ElementUtils.PersistanceUtils;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class BeamReinforcementSchemaProvider : IProvider<GeneralElementSchema<BeamReinforcementObject>>
    {
        public GeneralElementSchema<BeamReinforcementObject> Provide()
        {
            // The second string matches the column and wall insertion providers; only the GUID and
            // the last string set this one apart.
            return new GeneralElementSchema<BeamReinforcementObject>(
                new Guid("4848BB46-0BCA-49E2-9D4E-6F2EAA59AE0C"),
                "Tools4Revit_Inserted_Reinforcement_Info_Schema",
                "Entity for persisting insertion information",
                "BeamReinforcementInsertionInformation");
        }
    }
}
