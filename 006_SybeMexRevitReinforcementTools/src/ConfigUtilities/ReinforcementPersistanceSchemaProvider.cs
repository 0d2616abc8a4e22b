/*
 * Supplies the schema for WallReinforcementObject. It is built anew on each Provide call from a
 * fixed GUID and three fixed strings.
 */
using System;
using SybeMex.Common.ValueProviders.Interfaces;
using SybeMex.ElementUtils.PersistanceUtils;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class ReinforcementPersistanceSchemaProvider : IProvider<GeneralElementSchema<WallReinforcementObject>>
    {
        public GeneralElementSchema<WallReinforcementObject> Provide()
        {
            // The second string is shared with the beam and column insertion providers; the GUID
            // and the last string are its own.
            return new GeneralElementSchema<WallReinforcementObject>(
                new Guid("669AF206-D46D-49CE-981B-7CF34C3C48A9"),
                "Tools4Revit_Inserted_Reinforcement_Info_Schema",
                "Entity for persisting insertion information",
                "ReinforcementInsertionInformation");
        }
    }
}
