using Autodesk.Revit.DB;

namespace SybeMex.GeometryAnalyzer.ValueObjects
{
    /// <summary>
    /// The six directions of an element's frame.
    /// </summary>
    public class PositionVectors
    {
        public XYZ Left { get; set; }
        public XYZ Right { get; set; }
        public XYZ Bottom { get; set; }
        public XYZ Top { get; set; }
        public XYZ Back { get; set; }
        public XYZ Front { get; set; }
    }
}
