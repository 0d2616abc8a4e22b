// Stand-in for the host's curve loops and curve arrays (Autodesk.Revit.DB.CurveLoop, CurveArray).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class CurveArray : List<Curve>
    {
        public void Append(Curve curve) => Add(curve);
    }

    /// <summary>A chain of bound curves, each starting where the one before it ends; closed when the last ends at the first's start.</summary>
    public class CurveLoop : IEnumerable<Curve>
    {
        /// <summary>Distance under which two end points join.</summary>
        internal const double JoinTolerance = 1e-6;

        private readonly List<Curve> _curves = new List<Curve>();

        public CurveLoop() { }

        public void Append(Curve curve)
        {
            if (curve == null) throw new Exceptions.ArgumentNullException("curve");
            if (!curve.IsBound) throw new Exceptions.ArgumentException("The curve is unbound.");
            if (_curves.Count > 0)
            {
                if (IsClosed) throw new Exceptions.ArgumentException("The curve loop is already closed.");
                if (!_curves[_curves.Count - 1].GetEndPoint(1).IsAlmostEqualTo(curve.GetEndPoint(0), JoinTolerance))
                    throw new Exceptions.ArgumentException("The curve is not contiguous with the curve loop.");
            }
            _curves.Add(curve);
        }

        public static CurveLoop Create(IList<Curve> curves)
        {
            var loop = new CurveLoop();
            foreach (Curve c in curves) loop.Append(c);
            return loop;
        }

        public static CurveLoop CreateViaTransform(CurveLoop loop, Transform transform)
        {
            var result = new CurveLoop();
            result._curves.AddRange(loop._curves.Select(c => c.CreateTransformed(transform)));
            return result;
        }

        public double GetExactLength() => _curves.Sum(c => c.Length);

        public void Flip()
        {
            var reversed = _curves.Select(c => c.CreateReversed()).Reverse().ToList();
            _curves.Clear();
            _curves.AddRange(reversed);
        }

        internal bool IsClosed => _curves.Count > 0
            && _curves[_curves.Count - 1].GetEndPoint(1).IsAlmostEqualTo(_curves[0].GetEndPoint(0), JoinTolerance);

        internal int Count => _curves.Count;

        public IEnumerator<Curve> GetEnumerator() => _curves.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #region Plane

        public bool HasPlane() => FindNormal() != null;

        /// <summary>
        /// The plane of the loop, through the start of its first curve. A closed loop runs
        /// counterclockwise about the plane's normal.
        /// </summary>
        public Plane GetPlane()
        {
            XYZ n = FindNormal() ?? throw new Exceptions.ArgumentException("The curve loop is not planar.");
            return Plane.CreateByNormalAndOrigin(n, _curves[0].GetEndPoint(0));
        }

        /// <summary>Points along the loop, arcs tessellated, the last point left out when closed.</summary>
        internal List<XYZ> Polygon()
        {
            var points = new List<XYZ>();
            foreach (Curve c in _curves)
            {
                IList<XYZ> t = c.Tessellate();
                for (int i = 0; i < t.Count - 1; i++) points.Add(t[i]);
            }
            if (_curves.Count > 0 && !IsClosed) points.Add(_curves[_curves.Count - 1].GetEndPoint(1));
            return points;
        }

        /// <summary>Twice the area vector of the polygon closed by its last-to-first chord.</summary>
        internal static XYZ AreaVector(IList<XYZ> points)
        {
            XYZ sum = XYZ.Zero;
            for (int i = 0; i < points.Count; i++)
                sum += points[i].CrossProduct(points[(i + 1) % points.Count]);
            return sum;
        }

        /// <summary>The unit normal of the loop's plane (oriented as GetPlane says); null when it has none.</summary>
        private XYZ FindNormal()
        {
            if (_curves.Count == 0) return null;
            List<XYZ> points = Polygon();
            XYZ n = AreaVector(points);
            double size = points.Max(p => p.DistanceTo(points[0]));
            if (n.GetLength() <= 1e-9 * Math.Max(1, size * size))
            {
                // No enclosed area (an open chain): a single arc's normal, or three points that are not collinear.
                n = _curves.OfType<Arc>().Select(a => a.Normal).FirstOrDefault();
                if (n == null)
                {
                    XYZ a = points[0];
                    XYZ b = points.OrderByDescending(p => p.DistanceTo(a)).First();
                    XYZ d = (b - a).Normalize();
                    n = points.Select(p => d.CrossProduct(p - a)).OrderByDescending(v => v.GetLength()).FirstOrDefault();
                    if (n == null || n.GetLength() <= 1e-9 * Math.Max(1, size)) return null;
                }
            }
            n = n.Normalize();
            XYZ origin = points[0];
            if (points.Any(p => Math.Abs((p - origin).DotProduct(n)) > JoinTolerance)) return null;
            if (_curves.OfType<Arc>().Any(a => a.Normal.CrossProduct(n).GetLength() > 1e-9)) return null;
            return n;
        }

        #endregion

        #region Offset

        /// <summary>
        /// The loop with each curve moved by offsetDist to its side tangent x normal: to the right of
        /// the direction of travel when seen from the side that normal points to. A loop running
        /// counterclockwise about normal therefore grows under a positive offset and shrinks under a
        /// negative one. Consecutive offset curves are trimmed or extended to meet where their
        /// extensions cross; a curve that the offset turns round (a short chamfer shrunk away) is
        /// dropped and its neighbours meet instead. The curves keep their order and direction.
        /// </summary>
        public static CurveLoop CreateViaOffset(CurveLoop loop, double offsetDist, XYZ normal)
        {
            if (loop._curves.Count == 0) throw new Exceptions.ArgumentException("The curve loop is empty.");
            if (normal == null || normal.IsZeroLength()) throw new Exceptions.ArgumentException("The normal is zero.");
            XYZ n = normal.Normalize();
            XYZ origin = loop._curves[0].GetEndPoint(0);
            foreach (Curve c in loop._curves)
            {
                bool planar = c is Line l ? Math.Abs(l.Direction.DotProduct(n)) < 1e-9
                    : c is Arc a && a.Normal.CrossProduct(n).GetLength() < 1e-9;
                if (!planar || Math.Abs((c.GetEndPoint(0) - origin).DotProduct(n)) > JoinTolerance)
                    throw new Exceptions.ArgumentException("The curve loop is not planar, or the normal is not the normal of its plane.");
            }
            if (Math.Abs(offsetDist) < XYZ.Tolerance) return CreateViaTransform(loop, Transform.Identity);

            bool closed = loop.IsClosed;
            var parts = loop._curves.Select(c => new OffsetPart(c, offsetDist, n)).ToList();
            while (true)
            {
                if (parts.Count == 0)
                    throw new System.InvalidOperationException("The offset makes the curve loop vanish.");
                var joints = Join(parts, closed, n);
                OffsetPart worst = null;
                double worstSpan = double.PositiveInfinity;
                for (int i = 0; i < parts.Count; i++)
                {
                    double span = parts[i].Span(joints.start[i], joints.end[i]);
                    if (span < Line.ShortCurveTolerance && span < worstSpan) { worst = parts[i]; worstSpan = span; }
                }
                if (worst != null)
                {
                    parts.Remove(worst);
                    continue;
                }
                var result = new CurveLoop();
                for (int i = 0; i < parts.Count; i++)
                {
                    result._curves.Add(parts[i].Build(joints.start[i], joints.end[i]));
                    if (joints.connector[i] != null) result._curves.Add(joints.connector[i]);
                }
                if (closed)
                {
                    // An offset that has turned the loop inside out, or made it cross itself, has no answer.
                    List<XYZ> polygon = result.Polygon();
                    double before = AreaVector(loop.Polygon()).DotProduct(n), after = AreaVector(polygon).DotProduct(n);
                    if (Math.Sign(before) != Math.Sign(after) || CrossesItself(polygon, n))
                        throw new System.InvalidOperationException("The offset makes the curve loop vanish or cross itself.");
                }
                return result;
            }
        }

        /// <summary>True when two sides of the closed polygon that do not follow one another cross.</summary>
        private static bool CrossesItself(List<XYZ> polygon, XYZ n)
        {
            Plane frame = Plane.CreateByNormalAndOrigin(n, polygon[0]);
            var flat = polygon.Select(p => new UV((p - frame.Origin).DotProduct(frame.XVec), (p - frame.Origin).DotProduct(frame.YVec))).ToList();
            int m = flat.Count;
            double Orient(UV a, UV b, UV c) => (b.U - a.U) * (c.V - a.V) - (b.V - a.V) * (c.U - a.U);
            const double eps = 1e-12;
            for (int i = 0; i < m; i++)
                for (int j = i + 2; j < m; j++)
                {
                    if (i == 0 && j == m - 1) continue;
                    UV a = flat[i], b = flat[(i + 1) % m], c = flat[j], d = flat[(j + 1) % m];
                    double o1 = Orient(a, b, c), o2 = Orient(a, b, d), o3 = Orient(c, d, a), o4 = Orient(c, d, b);
                    if ((o1 > eps && o2 < -eps || o1 < -eps && o2 > eps) && (o3 > eps && o4 < -eps || o3 < -eps && o4 > eps)) return true;
                }
            return false;
        }

        /// <summary>Where each offset part starts and ends, and any line that has to bridge a gap after it.</summary>
        private static (XYZ[] start, XYZ[] end, Line[] connector) Join(List<OffsetPart> parts, bool closed, XYZ n)
        {
            int m = parts.Count;
            var start = new XYZ[m];
            var end = new XYZ[m];
            var connector = new Line[m];
            for (int i = 0; i < m; i++)
            {
                start[i] = parts[i].NaturalStart;
                end[i] = parts[i].NaturalEnd;
            }
            for (int i = 0; i < (closed ? m : m - 1); i++)
            {
                OffsetPart a = parts[i], b = parts[(i + 1) % m];
                XYZ e = a.NaturalEnd, s = b.NaturalStart;
                if (e.IsAlmostEqualTo(s, JoinTolerance))
                {
                    end[i] = start[(i + 1) % m] = (e + s) / 2;
                    continue;
                }
                XYZ target = (e + s) / 2;
                XYZ best = Crossings(a, b, n).OrderBy(p => p.DistanceTo(target)).FirstOrDefault();
                if (best != null)
                {
                    end[i] = start[(i + 1) % m] = best;
                    continue;
                }
                // The extensions never meet (parallel lines, circles apart): bridge with a line.
                connector[i] = Line.CreateBound(e, s);
            }
            return (start, end, connector);
        }

        /// <summary>Points where the carriers (whole line, whole circle) of two offset parts cross.</summary>
        private static IEnumerable<XYZ> Crossings(OffsetPart a, OffsetPart b, XYZ n)
        {
            if (a.IsLine && b.IsLine)
            {
                XYZ cross = a.Direction.CrossProduct(b.Direction);
                if (cross.GetLength() < 1e-12) yield break;
                double t = (b.Point - a.Point).CrossProduct(b.Direction).DotProduct(cross) / cross.DotProduct(cross);
                yield return a.Point + a.Direction * t;
            }
            else if (a.IsLine || b.IsLine)
            {
                OffsetPart line = a.IsLine ? a : b, circle = a.IsLine ? b : a;
                double tc = (circle.Point - line.Point).DotProduct(line.Direction);
                XYZ foot = line.Point + line.Direction * tc;
                double h = foot.DistanceTo(circle.Point), r = circle.Radius;
                if (h > r + JoinTolerance) yield break;
                double half = h >= r ? 0 : Math.Sqrt(r * r - h * h);
                yield return foot - line.Direction * half;
                if (half > 0) yield return foot + line.Direction * half;
            }
            else
            {
                double d = a.Point.DistanceTo(b.Point), r1 = a.Radius, r2 = b.Radius;
                if (d < JoinTolerance || d > r1 + r2 + JoinTolerance || d < Math.Abs(r1 - r2) - JoinTolerance) yield break;
                XYZ e = (b.Point - a.Point) / d;
                double x = (r1 * r1 - r2 * r2 + d * d) / (2 * d);
                double h = Math.Sqrt(Math.Max(0, r1 * r1 - x * x));
                XYZ side = n.CrossProduct(e) * h;
                yield return a.Point + e * x + side;
                if (h > 0) yield return a.Point + e * x - side;
            }
        }

        /// <summary>One curve of the loop moved sideways: a line (Point, Direction) or a circle (Point = centre, Radius).</summary>
        private sealed class OffsetPart
        {
            private readonly Curve _source;

            public OffsetPart(Curve source, double offset, XYZ n)
            {
                _source = source;
                if (source is Line line)
                {
                    IsLine = true;
                    Direction = line.Direction;
                    XYZ side = Direction.CrossProduct(n);
                    Point = line.GetEndPoint(0) + side * offset;
                    NaturalStart = Point;
                    NaturalEnd = line.GetEndPoint(1) + side * offset;
                }
                else
                {
                    var arc = (Arc)source;
                    Point = arc.Center;
                    // tangent x normal points away from the centre when the arc turns counterclockwise about n.
                    Radius = arc.Radius + offset * Math.Sign(arc.Normal.DotProduct(n));
                    if (Radius <= Line.ShortCurveTolerance) Radius = 0;
                    NaturalStart = PointAtAngle(arc.GetEndParameter(0));
                    NaturalEnd = PointAtAngle(arc.GetEndParameter(1));
                }
            }

            public bool IsLine { get; }
            public XYZ Point { get; }
            public XYZ Direction { get; }
            public double Radius { get; }
            public XYZ NaturalStart { get; }
            public XYZ NaturalEnd { get; }

            private Arc SourceArc => (Arc)_source;

            private XYZ PointAtAngle(double t) =>
                SourceArc.Center + (SourceArc.XDirection * Math.Cos(t) + SourceArc.YDirection * Math.Sin(t)) * Radius;

            /// <summary>The angle of a point, taken within half a turn of the given angle.</summary>
            private double AngleNear(XYZ p, double near)
            {
                XYZ d = p - Point;
                double a = Math.Atan2(d.DotProduct(SourceArc.YDirection), d.DotProduct(SourceArc.XDirection));
                double diff = Math.IEEERemainder(a - near, 2 * Math.PI);
                return near + diff;
            }

            /// <summary>Signed length from start to end along the part's own direction; not positive when it has turned round.</summary>
            public double Span(XYZ start, XYZ end)
            {
                if (IsLine) return (end - start).DotProduct(Direction);
                if (Radius <= 0) return double.NegativeInfinity;
                double t0 = AngleNear(start, SourceArc.GetEndParameter(0)), t1 = AngleNear(end, SourceArc.GetEndParameter(1));
                return (t1 - t0) * Radius;
            }

            public Curve Build(XYZ start, XYZ end)
            {
                if (IsLine) return Line.CreateBound(start, end);
                double t0 = AngleNear(start, SourceArc.GetEndParameter(0)), t1 = AngleNear(end, SourceArc.GetEndParameter(1));
                return Arc.Create(Point, Radius, t0, t1, SourceArc.XDirection, SourceArc.YDirection);
            }
        }

        #endregion
    }
}
