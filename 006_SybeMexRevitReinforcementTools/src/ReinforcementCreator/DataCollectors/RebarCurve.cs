using Autodesk.Revit.DB;
using SybeMex.Revit.ReinforcementTools.Enums;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors
{
    /// <summary>
    /// One curve of a bar's outline, with its neighbours' directions and the side of the outline it
    /// lies on.
    /// </summary>
    public class RebarCurve
    {
        public Curve Curve { get; set; }

        public XYZ CurVector { get; set; }

        public XYZ PrevVector { get; set; }

        public XYZ NextVector { get; set; }

        /// <summary>
        /// The curve's direction crossed with the wall normal, and the same for its neighbours.
        /// </summary>
        public XYZ CrossVector { get; set; }

        public XYZ PrevCrossVector { get; set; }

        public XYZ NextCrossVector { get; set; }

        public XYZ OriginMidPoint { get; set; }

        /// <summary>
        /// The angles to the previous and next curve, in radians.
        /// </summary>
        public double PrevAngle { get; set; }

        public double NextAngle { get; set; }

        public PositionName Side { get; set; }

        /// <summary>
        /// Whether the bar may be bent back into the wall at its start or end where the wall does
        /// not hold its extension.
        /// </summary>
        public bool BendAtStart { get; set; }

        public bool BendAtEnd { get; set; }

        /// <summary>
        /// Whether a column main bar's ends take the added offset, and whether it is the first or
        /// the last bar of its row.
        /// </summary>
        public bool AddOffset { get; set; }

        public bool IsFirst { get; set; }

        public bool IsLast { get; set; }
    }
}
