using System.Collections.Generic;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall
{
    /// <summary>
    /// The record kept on a reinforced wall: one entry per reinforced layer.
    /// </summary>
    public class WallReinforcementObject
    {
        public List<WallReinforcementInfo> WallReinforcementData { get; set; } = new List<WallReinforcementInfo>();

        public void AddReinforcementData(WallReinforcementInfo newReinforcementInfo)
        {
            WallReinforcementData.Add(newReinforcementInfo);
        }
    }
}
