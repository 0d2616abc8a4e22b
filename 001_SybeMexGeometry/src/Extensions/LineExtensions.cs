using Autodesk.Revit.DB;

namespace SybeMex.Geometry.Extensions
{
    public static class LineExtensions
    {
        /// <summary>The line moved sideways so that it passes through the point; direction and extent along it are kept.</summary>
        public static Line MoveTo(this Line line, XYZ point)
        {
            XYZ onLine = CurveUtils.FootOnLine(line, point);
            return (Line)line.CreateTransformed(Transform.CreateTranslation(point - onLine));
        }
    }
}
