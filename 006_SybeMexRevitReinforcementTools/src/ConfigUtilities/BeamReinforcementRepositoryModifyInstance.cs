/*
 * Wraps one given beam configuration in a repository that reads no folder. GetRepository makes
 * that configuration the only entry of SetConfigurations and gives the repository a
 * DefaultConfigurationNameProvider; GetPath returns an empty string.
 */
using System;
using SybeMex.CommonControls.Services;
using SybeMex.Common.ValueProviders.Interfaces;
using SybeMex.ElementUtils.PersistanceUtils;
using SybeMex.Repository.Common;
using SybeMex.Repository.Configuration;
using SybeMex.Repository.Repositories.Implementations;
using Ac.Mui;
using Autodesk.Revit.DB;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    public class BeamReinforcementRepositoryModifyInstance : GenericRepository<BeamReinforcementConfig>
    {
        public BeamReinforcementRepositoryModifyInstance() : base(false)
        {
        }

        public static BeamReinforcementRepositoryModifyInstance GetRepository(BeamReinforcementConfig instanceConfiguration)
        {
            var service = new BeamReinforcementRepositoryModifyInstance();
            // The single entry is a one-element array built directly from the instance passed in.
            service.SetConfigurations = new[] { new DeserializedObjectFromFile<BeamReinforcementConfig>(instanceConfiguration) };
            service.DefaultConfigInfo = new DefaultConfigurationNameProvider();
            return service;
        }
        public override string GetPath()
        {
            return String.Empty;
        }
    }
}
