using Autodesk.Revit.DB;
using SybeMex.Revit.ReinforcementTools.Enums;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools
{
    /// <summary>
    /// A wall joined to the reinforced wall: how and at which end they join, and the joined wall's
    /// width and direction.
    /// </summary>
    public class WallConnectionInfo
    {
        public WallConnectionType ConnectionType { get; set; }

        /// <summary>
        /// The end of the reinforced wall that the join is at, 0 or 1.
        /// </summary>
        public int ConnectedEndIndex { get; set; }

        public double ConnectedToElementWidth { get; set; }

        public XYZ ConnectedToElementDirection { get; set; }

        public int ConnectToElementId { get; set; }
    }
}
