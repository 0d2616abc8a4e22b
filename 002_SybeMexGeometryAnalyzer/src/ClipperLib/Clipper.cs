using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

namespace SybeMex.GeometryAnalyzer.ClipperLib
{
    /// <summary>
    /// Boolean operations on integer polygons: collect subject and clip polygons, then execute an
    /// operation on them. The work is done by the Clipper2 library; collinear vertices are left out
    /// of the results.
    /// </summary>
    public class Clipper
    {
        private readonly Clipper64 _clipper = new Clipper64 { PreserveCollinear = false };

        /// <summary>
        /// Adds a closed polygon as a subject or a clip (every caller passes closed). False, and
        /// nothing added, when the path has too few points to bound anything.
        /// </summary>
        public bool AddPath(List<IntPoint> path, PolyType polyType, bool closed)
        {
            var points = new Path64(path.Select(p => new Point64(p.X, p.Y)));
            if (points.Count < 3)
                return false;

            if (polyType == PolyType.ptSubject)
                _clipper.AddSubject(points);
            else
                _clipper.AddClip(points);
            return true;
        }

        /// <summary>
        /// Performs the operation on the polygons added so far, with the fill rule for subjects
        /// and clips alike, and replaces the solution's contents by the resulting closed polygons.
        /// False when the operation failed.
        /// </summary>
        public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType fillType)
        {
            solution.Clear();
            var closed = new Paths64();
            bool succeeded = _clipper.Execute(ToClipper2(clipType), ToClipper2(fillType), closed);
            solution.AddRange(closed.Select(path => path.Select(p => new IntPoint(p.X, p.Y)).ToList()));
            return succeeded;
        }

        private static Clipper2Lib.ClipType ToClipper2(ClipType clipType)
        {
            switch (clipType)
            {
                case ClipType.ctDifference:
                    return Clipper2Lib.ClipType.Difference;
                default:
                    throw new ArgumentOutOfRangeException(nameof(clipType));
            }
        }

        private static FillRule ToClipper2(PolyFillType fillType)
        {
            switch (fillType)
            {
                case PolyFillType.pftEvenOdd:
                    return FillRule.EvenOdd;
                default:
                    throw new ArgumentOutOfRangeException(nameof(fillType));
            }
        }
    }
}
