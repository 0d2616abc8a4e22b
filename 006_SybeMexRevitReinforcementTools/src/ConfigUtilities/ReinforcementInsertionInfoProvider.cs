/*
 * Reads a wall reinforcement configuration stored on a Revit element, through a schema supplied by
 * an injected provider.
 */
using SybeMex.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;
using SybeMex.ElementUtils.PersistanceUtils;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class ReinforcementInsertionInfoProvider : IValueProvider<Element, WallReinforcementConfiguration>
    {
        private readonly IProvider<GeneralElementSchema<WallReinforcementConfiguration>> _reinforcementPersistanceSchemaProvider;

        public ReinforcementInsertionInfoProvider(IProvider<GeneralElementSchema<WallReinforcementConfiguration>> reinforcementPersistanceSchemaProvider)
        {
            _reinforcementPersistanceSchemaProvider = reinforcementPersistanceSchemaProvider;
        }

        public WallReinforcementConfiguration Provide(Element wall)
        {
            // The schema is requested from the provider on every call, and GetInfo on that schema
            // reads the value for the given element.
            return _reinforcementPersistanceSchemaProvider.Provide().GetInfo(wall);
        }
    }
}
