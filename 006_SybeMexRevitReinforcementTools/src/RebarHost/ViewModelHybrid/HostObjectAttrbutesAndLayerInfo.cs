using System.Collections.Generic;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;

namespace SybeMex.Revit.ReinforcementTools.RebarHost.ViewModelHybrid
{
    /// <summary>
    /// The link from a wall type's layers to reinforcement configurations, one entry per layer.
    /// </summary>
    public class HostObjectAttrbutesAndLayerInfo
    {
        public List<HostObjectLayerConfigVM> LayerInfo { get; set; } = new List<HostObjectLayerConfigVM>();
    }
}
