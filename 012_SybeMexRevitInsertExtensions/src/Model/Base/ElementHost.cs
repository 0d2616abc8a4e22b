using Autodesk.Revit.DB;

namespace SybeMex.Revit.InsertExtensions.Model.Base
{
    /// <summary>
    /// A wall that others are joined to: its location line, width and exterior side.
    /// </summary>
    public class ElementHost
    {
        private ElementHost(Wall wall)
        {
            Wall = wall;
        }

        public Wall Wall { get; }

        public Line LocationLine => (Wall.Location as LocationCurve)?.Curve as Line;

        public double Width => Wall.Width;

        public XYZ Exterior => Wall.Orientation;

        /// <summary>
        /// The wall that the element is or was made from; with keepPart false a part stands for its
        /// host wall. Null when there is no such wall.
        /// </summary>
        public static ElementHost GetObjectHost(Element element, bool keepPart)
        {
            Element host = keepPart ? element : ElementUtils.HostObjectUtilities.GetParentHostObject(element);
            return host is Wall wall ? new ElementHost(wall) : null;
        }
    }
}
