// Stand-in for the host's curve–curve intersection (Curve.Intersect).
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Intersections of lines and arcs. A crossing gives Overlap with one result per point (its
    /// Parameter on the first curve, UVPoint = parameters on both curves); curves lying on one
    /// another give Equal, Subset, Superset or Overlap as sets of points.
    /// </summary>
    internal static class CurveIntersection
    {
        /// <summary>Distance under which two points are the same point.</summary>
        private const double PointTolerance = 1e-6;

        public static SetComparisonResult Intersect(Curve a, Curve b, out IntersectionResultArray results)
        {
            results = new IntersectionResultArray();
            if (a is Line la && b is Line lb) return LineLine(la, lb, results);
            if (a is Line l1 && b is Arc c1) return LineArc(l1, c1, results, false);
            if (a is Arc c2 && b is Line l2) return LineArc(l2, c2, results, true);
            if (a is Arc ca && b is Arc cb) return ArcArc(ca, cb, results);
            // Curves other than lines and arcs, such as ellipses or splines, throw in this stub,
            // whereas the host's Curve.Intersect accepts them.
            throw new NotSupportedException("The stand-in intersects lines and arcs only.");
        }

        private static SetComparisonResult LineLine(Line a, Line b, IntersectionResultArray results)
        {
            XYZ cross = a.Direction.CrossProduct(b.Direction);
            XYZ w = b.Origin - a.Origin;
            if (cross.IsZeroLength())
            {
                if (w.CrossProduct(a.Direction).GetLength() > XYZ.Tolerance) return SetComparisonResult.Disjoint;
                return Collinear(a, b, results);
            }
            double denominator = cross.DotProduct(cross);
            double ta = w.CrossProduct(b.Direction).DotProduct(cross) / denominator;
            double tb = w.CrossProduct(a.Direction).DotProduct(cross) / denominator;
            XYZ pa = a.Origin + a.Direction * ta, pb = b.Origin + b.Direction * tb;
            if (!pa.IsAlmostEqualTo(pb, PointTolerance) || !a.IsInside(ta) || !b.IsInside(tb)) return SetComparisonResult.Disjoint;
            results.Add(new IntersectionResult { XYZPoint = pa, Parameter = ta, UVPoint = new UV(ta, tb) });
            return SetComparisonResult.Overlap;
        }

        private static SetComparisonResult Collinear(Line a, Line b, IntersectionResultArray results)
        {
            if (!a.IsBound || !b.IsBound)
            {
                if (!a.IsBound && !b.IsBound) return SetComparisonResult.Equal;
                return a.IsBound ? SetComparisonResult.Subset : SetComparisonResult.Superset;
            }
            double Along(XYZ p) => (p - a.Origin).DotProduct(a.Direction);
            double a0 = a.GetEndParameter(0), a1 = a.GetEndParameter(1);
            double b0 = Along(b.GetEndPoint(0)), b1 = Along(b.GetEndPoint(1));
            if (b0 > b1) (b0, b1) = (b1, b0);
            double lo = Math.Max(a0, b0), hi = Math.Min(a1, b1);
            if (lo > hi + PointTolerance) return SetComparisonResult.Disjoint;
            if (Math.Abs(lo - hi) <= PointTolerance)
            {
                results.Add(new IntersectionResult { XYZPoint = a.Origin + a.Direction * lo, Parameter = lo });
                return SetComparisonResult.Overlap;
            }
            bool aInB = a0 >= b0 - PointTolerance && a1 <= b1 + PointTolerance, bInA = b0 >= a0 - PointTolerance && b1 <= a1 + PointTolerance;
            if (aInB && bInA) return SetComparisonResult.Equal;
            if (aInB) return SetComparisonResult.Subset;
            if (bInA) return SetComparisonResult.Superset;
            return SetComparisonResult.Overlap;
        }

        /// <summary>Points where the line meets the circle of the arc (at most two).</summary>
        private static List<XYZ> LineCircle(XYZ origin, XYZ direction, Arc arc)
        {
            var points = new List<XYZ>();
            XYZ n = arc.Normal;
            double along = direction.DotProduct(n);
            if (Math.Abs(along) > 1e-12)
            {
                // The line pierces the plane of the circle once.
                XYZ p = origin + direction * ((arc.Center - origin).DotProduct(n) / along);
                if (Math.Abs(p.DistanceTo(arc.Center) - arc.Radius) <= PointTolerance) points.Add(p);
                return points;
            }
            if (Math.Abs((origin - arc.Center).DotProduct(n)) > PointTolerance) return points;
            // The line lies in the plane: the foot of the centre, then half chords either side.
            double tc = (arc.Center - origin).DotProduct(direction);
            XYZ foot = origin + direction * tc;
            double h = foot.DistanceTo(arc.Center);
            if (h > arc.Radius + PointTolerance) return points;
            if (h >= arc.Radius - PointTolerance)
            {
                points.Add(foot);
                return points;
            }
            double half = Math.Sqrt(arc.Radius * arc.Radius - h * h);
            points.Add(origin + direction * (tc - half));
            points.Add(origin + direction * (tc + half));
            return points;
        }

        private static SetComparisonResult LineArc(Line line, Arc arc, IntersectionResultArray results, bool arcFirst)
        {
            foreach (XYZ p in LineCircle(line.Origin, line.Direction, arc))
            {
                double tl = (p - line.Origin).DotProduct(line.Direction);
                if (!line.IsInside(tl) || !arc.TryParameter(p, out double ta)) continue;
                results.Add(arcFirst
                    ? new IntersectionResult { XYZPoint = p, Parameter = ta, UVPoint = new UV(ta, tl) }
                    : new IntersectionResult { XYZPoint = p, Parameter = tl, UVPoint = new UV(tl, ta) });
            }
            return results.Count > 0 ? SetComparisonResult.Overlap : SetComparisonResult.Disjoint;
        }

        private static SetComparisonResult ArcArc(Arc a, Arc b, IntersectionResultArray results)
        {
            var candidates = new List<XYZ>();
            XYZ axis = a.Normal.CrossProduct(b.Normal);
            if (axis.GetLength() < XYZ.Tolerance)
            {
                // Parallel planes: apart, or one plane.
                if (Math.Abs((b.Center - a.Center).DotProduct(a.Normal)) > PointTolerance) return SetComparisonResult.Disjoint;
                double d = a.Center.DistanceTo(b.Center);
                if (d <= PointTolerance && Math.Abs(a.Radius - b.Radius) <= PointTolerance) return SameCircle(a, b, results);
                if (d <= PointTolerance || d > a.Radius + b.Radius + PointTolerance || d < Math.Abs(a.Radius - b.Radius) - PointTolerance)
                    return SetComparisonResult.Disjoint;
                XYZ e = (b.Center - a.Center) / d;
                double x = (a.Radius * a.Radius - b.Radius * b.Radius + d * d) / (2 * d);
                double h2 = a.Radius * a.Radius - x * x;
                XYZ mid = a.Center + e * x;
                if (h2 <= (PointTolerance * PointTolerance)) candidates.Add(mid);
                else
                {
                    XYZ side = a.Normal.CrossProduct(e) * Math.Sqrt(h2);
                    candidates.Add(mid + side);
                    candidates.Add(mid - side);
                }
            }
            else
            {
                // Different planes: the circles can meet only on the line where the planes cross.
                axis = axis.Normalize();
                double da = a.Normal.DotProduct(a.Center), db = b.Normal.DotProduct(b.Center);
                XYZ n1 = a.Normal, n2 = b.Normal;
                double n12 = n1.DotProduct(n2), det = 1 - n12 * n12;
                XYZ point = n1 * ((da - db * n12) / det) + n2 * ((db - da * n12) / det);
                foreach (XYZ p in LineCircle(point, axis, a))
                    if (Math.Abs(p.DistanceTo(b.Center) - b.Radius) <= PointTolerance
                        && Math.Abs((p - b.Center).DotProduct(b.Normal)) <= PointTolerance)
                        candidates.Add(p);
            }
            foreach (XYZ p in candidates)
            {
                if (!a.TryParameter(p, out double ta) || !b.TryParameter(p, out double tb)) continue;
                results.Add(new IntersectionResult { XYZPoint = p, Parameter = ta, UVPoint = new UV(ta, tb) });
            }
            return results.Count > 0 ? SetComparisonResult.Overlap : SetComparisonResult.Disjoint;
        }

        /// <summary>Two arcs of one circle: compares their angular spans in the first arc's angles.</summary>
        private static SetComparisonResult SameCircle(Arc a, Arc b, IntersectionResultArray results)
        {
            const double turn = 2 * Math.PI;
            if (!a.IsBound || !b.IsBound)
            {
                if (!a.IsBound && !b.IsBound) return SetComparisonResult.Equal;
                return a.IsBound ? SetComparisonResult.Subset : SetComparisonResult.Superset;
            }
            double tol = 1e-9 + PointTolerance / a.Radius;
            double a0 = a.GetEndParameter(0), a1 = a.GetEndParameter(1);
            double lenA = a1 - a0, lenB = b.GetEndParameter(1) - b.GetEndParameter(0);
            // Where b starts in a's angles, going the same way round as a.
            XYZ bStart = b.Normal.DotProduct(a.Normal) > 0 ? b.GetEndPoint(0) : b.GetEndPoint(1);
            double Angle(XYZ p)
            {
                XYZ d = p - a.Center;
                double t = Math.Atan2(d.DotProduct(a.YDirection), d.DotProduct(a.XDirection)) - a0;
                t = (t % turn + turn) % turn;
                return t > turn - tol ? 0 : t;
            }
            double s = Angle(bStart);
            // Pieces of [0, lenA] covered by [s, s + lenB] and by its turn back, [s - 2 pi, s + lenB - 2 pi].
            var pieces = new List<(double lo, double hi)>();
            foreach (double shift in new[] { 0.0, -turn })
            {
                double lo = Math.Max(0, s + shift), hi = Math.Min(lenA, s + lenB + shift);
                if (hi >= lo - tol) pieces.Add((lo, Math.Max(lo, hi)));
            }
            if (pieces.Count == 0) return SetComparisonResult.Disjoint;
            double covered = 0;
            foreach (var piece in pieces) covered += piece.hi - piece.lo;
            bool aInB = covered >= lenA - tol, bInA = covered >= lenB - tol;
            if (aInB && bInA) return SetComparisonResult.Equal;
            if (aInB) return SetComparisonResult.Subset;
            if (bInA) return SetComparisonResult.Superset;
            if (covered <= tol)
            {
                foreach (var piece in pieces)
                {
                    double t = a0 + piece.lo;
                    XYZ p = a.PointAt(t);
                    if (results.Exists(r => r.XYZPoint.IsAlmostEqualTo(p, PointTolerance))) continue;
                    b.TryParameter(p, out double tb);
                    results.Add(new IntersectionResult { XYZPoint = p, Parameter = t, UVPoint = new UV(t, tb) });
                }
            }
            return SetComparisonResult.Overlap;
        }
    }
}
