using Autodesk.Revit.DB;

namespace SybeMex.Geometry
{
    /// <summary>
    /// Straight lines: making them and telling how two of them relate.
    /// </summary>
    public static class LineUtils
    {
        /// <summary>
        /// Same start and same end, in that order: a reversed line is another line, as LineComparer's
        /// hash requires.
        /// </summary>
        public static bool AreLinesEqual(Line line1, Line line2) =>
            line1.GetEndPoint(0).IsAlmostEqualTo(line2.GetEndPoint(0)) && line1.GetEndPoint(1).IsAlmostEqualTo(line2.GetEndPoint(1));

        /// <summary>
        /// The bound line from the first point to the second. Throws the host's
        /// ArgumentsInconsistentException when the points are too close for a line.
        /// </summary>
        public static Line NewLine(this XYZ start, XYZ end)
        {
            return Line.CreateBound(start, end);
        }

        /// <summary>
        /// The bound line from the first point to the second, as NewLine makes it.
        /// </summary>
        public static Line NewLineBound(XYZ start, XYZ end)
        {
            return start.NewLine(end);
        }

        /// <summary>
        /// True when both lines are given, the second starts where the first ends and both run the
        /// same way, so that together they make one straight line.
        /// </summary>
        public static bool IsLinesConnected(Line first, Line second)
        {
            if (first == null || second == null)
                return false;

            return first.GetEndPoint(1).IsTwoPointsEqual(second.GetEndPoint(0))
                && first.Direction.IsVectorsEqual(second.Direction);
        }
    }
}
