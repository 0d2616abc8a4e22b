using System.Collections.Generic;
using System.Xml.Serialization;
using SybeMex.Revit.ReinforcementTools.RebarHost.Model;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;

namespace SybeMex.Revit.ReinforcementTools.RebarHost.ViewModelHybrid
{
    /// <summary>
    /// The link from a wall type's layers to reinforcement configurations, one entry per layer.
    /// </summary>
    public class HostObjectAttrbutesAndLayerInfo
    {
        /// <summary>
        /// The wall type the link window shows; not part of the stored link.
        /// </summary>
        [XmlIgnore]
        public RebarHostTypeInfo ReinforcementHostTypeInfo { get; set; }

        public List<HostObjectLayerConfigVM> LayerInfo { get; set; } = new List<HostObjectLayerConfigVM>();
    }
}
