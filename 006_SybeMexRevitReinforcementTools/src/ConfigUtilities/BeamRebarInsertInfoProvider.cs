/*
 * Reads the beam reinforcement configuration stored on a Revit element through a persistence
 * schema that an injected provider supplies.
 */
using SybeMex.Common.ValueProviders.Interfaces;
using SybeMex.ElementUtils.PersistanceUtils;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using Autodesk.Revit.DB;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class BeamRebarInsertInfoProvider :
        IValueProvider<Element, BeamReinforcementConfig>
    {
        private readonly IProvider<GeneralElementSchema<BeamReinforcementConfig>> _reinforcementSchemaProvider;

        public BeamRebarInsertInfoProvider(IProvider<GeneralElementSchema<BeamReinforcementConfig>> reinforcementPersistanceSchemaProvider)
        {
            _reinforcementSchemaProvider = reinforcementPersistanceSchemaProvider;
        }
        
        public BeamReinforcementConfig Provide(Element beam)
        {
            // The provider is asked for the schema on every call, and GetInfo reads this element's
            // BeamReinforcementConfig from it; nothing is cached here.
            return _reinforcementSchemaProvider.Provide().GetInfo(beam);
        }
    }
}
