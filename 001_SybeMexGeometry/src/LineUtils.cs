using Autodesk.Revit.DB;

namespace SybeMex.Geometry
{
    public static class LineUtils
    {
        /// <summary>
        /// Same start and same end, in that order: a reversed line is another line, as LineComparer's
        /// hash requires.
        /// </summary>
        public static bool AreLinesEqual(Line line1, Line line2) =>
            line1.GetEndPoint(0).IsAlmostEqualTo(line2.GetEndPoint(0)) && line1.GetEndPoint(1).IsAlmostEqualTo(line2.GetEndPoint(1));
    }
}
