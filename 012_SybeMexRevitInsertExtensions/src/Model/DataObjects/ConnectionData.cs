using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;

namespace SybeMex.Revit.InsertExtensions.Model.DataObjects
{
    /// <summary>
    /// A wall that meets the host wall end to end at a corner.
    /// </summary>
    public class ConnectionData
    {
        public int ConnectToElementId { get; set; }

        /// <summary>
        /// The side of the host wall that the joined wall runs to.
        /// </summary>
        public Location ConnectionDirection { get; set; }

        /// <summary>
        /// The end of the host wall at the corner, 0 or 1.
        /// </summary>
        public int ConnectedEndIndex { get; set; }
    }

    /// <summary>
    /// A wall butted against the host wall at one of its ends, or that the host wall's end butts
    /// against.
    /// </summary>
    public class EndConnectionData
    {
        public int ConnectToElementId { get; set; }

        /// <summary>
        /// The end of the host wall at the joint, 0 or 1.
        /// </summary>
        public int ConnectedEndIndex { get; set; }
    }
}
