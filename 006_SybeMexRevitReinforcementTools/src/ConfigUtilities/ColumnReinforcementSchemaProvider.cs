/*
 * Supplies the schema for ColumnReinforcementObject. Each Provide call builds a new
 * GeneralElementSchema from a fixed GUID and three fixed strings.
 */
using System;
using SybeMex.Common.ValueProviders.Interfaces;
using SybeMex.ElementUtils.PersistanceUtils;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class ColumnReinforcementSchemaProvider : IProvider<GeneralElementSchema<ColumnReinforcementObject>>
    {
        public GeneralElementSchema<ColumnReinforcementObject> Provide()
        {
            // Shares its second string with the beam and wall insertion providers; the GUID and
            // the last string differ.
            return new GeneralElementSchema<ColumnReinforcementObject>(
                new Guid("BC2A0D68-3C9A-4A29-9D0D-CA6128C484AF"),
                "Tools4Revit_Inserted_Reinforcement_Info_Schema",
                "Entity for persisting insertion information",
                "ColumnReinforcementInsertionInformation");
        }
    }
}
