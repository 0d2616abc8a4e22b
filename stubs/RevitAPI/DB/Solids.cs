// Stand-in for the host's solids, faces and edges (Autodesk.Revit.DB.Solid, Face, PlanarFace, Edge).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// The host's BoundingBoxUV can be built by callers and its Min and Max can be set, while this
    /// stub's box is made only inside the stub and its corners are read-only.
    /// </summary>
    public class BoundingBoxUV
    {
        internal BoundingBoxUV(double minU, double minV, double maxU, double maxV)
        {
            Min = new UV(minU, minV);
            Max = new UV(maxU, maxV);
        }

        public UV Min { get; }
        public UV Max { get; }
    }

    public class FaceArray : List<Face>
    {
        public int Size => Count;
    }

    public class EdgeArray : List<Edge> { }

    /// <summary>A straight edge of a solid, shared by the two faces it bounds.</summary>
    public class Edge : GeometryObject
    {
        internal Edge(XYZ start, XYZ end) { Start = start; End = end; }

        internal XYZ Start { get; }
        internal XYZ End { get; }
        /// <summary>The face whose loop runs from Start to End, then the face whose loop runs back.</summary>
        internal Face[] Faces { get; } = new Face[2];

        public Curve AsCurve() => Line.CreateBoundUnchecked(Start, End);
    }

    public abstract class Face : GeometryObject
    {
        public abstract double Area { get; }
        public Reference Reference { get; internal set; }

        public abstract IList<CurveLoop> GetEdgesAsCurveLoops();
        public abstract XYZ Evaluate(UV point);
        /// <summary>The nearest point of the face to the point, or null when the point's foot falls outside the face.</summary>
        public abstract IntersectionResult Project(XYZ point);
        public abstract XYZ ComputeNormal(UV point);
        public abstract BoundingBoxUV GetBoundingBox();
        public abstract bool IsInside(UV point);
        /// <summary>Origin = the point, BasisX and BasisY = the derivatives along U and V, BasisZ = the normal.</summary>
        public abstract Transform ComputeDerivatives(UV point);
    }

    /// <summary>
    /// A plane region bounded by straight loops. The outer loop runs counterclockwise about the
    /// outward FaceNormal and holes clockwise. Its parameters are lengths along XVector and YVector
    /// from Origin (a corner of the outer loop); a face of a vertical plane has YVector up.
    /// </summary>
    public partial class PlanarFace : Face
    {
        private readonly List<List<UV>> _uvLoops;

        internal PlanarFace(XYZ normal, List<List<XYZ>> loops, Reference reference)
        {
            FaceNormal = normal.Normalize();
            Loops = loops;
            Origin = loops[0][0];
            XYZ n = FaceNormal;
            XYZ x = Math.Abs(n.Z) > 0.9 ? XYZ.BasisX : XYZ.BasisZ.CrossProduct(n);
            XVector = (x - n * n.DotProduct(x)).Normalize();
            YVector = n.CrossProduct(XVector);
            _uvLoops = loops.Select(l => l.Select(ToUV).ToList()).ToList();
            Reference = reference;
        }

        public XYZ FaceNormal { get; }
        public XYZ Origin { get; }
        public XYZ XVector { get; }
        public XYZ YVector { get; }

        /// <summary>The corner points of the loops, outer loop first.</summary>
        internal List<List<XYZ>> Loops { get; }

        internal double PlaneOffset => FaceNormal.DotProduct(Origin);

        internal UV ToUV(XYZ p)
        {
            XYZ d = p - Origin;
            return new UV(d.DotProduct(XVector), d.DotProduct(YVector));
        }

        public override double Area => _uvLoops.Sum(SignedArea);

        internal static double SignedArea(List<UV> loop)
        {
            double a = 0;
            for (int i = 0; i < loop.Count; i++)
            {
                UV p = loop[i], q = loop[(i + 1) % loop.Count];
                a += p.U * q.V - q.U * p.V;
            }
            return a / 2;
        }

        public override IList<CurveLoop> GetEdgesAsCurveLoops()
        {
            var result = new List<CurveLoop>();
            foreach (var loop in Loops)
            {
                var curveLoop = new CurveLoop();
                foreach (Curve edge in EdgeCurves(loop)) curveLoop.Append(edge);
                result.Add(curveLoop);
            }
            return result;
        }

        public override XYZ Evaluate(UV point) => Origin + XVector * point.U + YVector * point.V;

        public override IntersectionResult Project(XYZ point)
        {
            UV uv = ToUV(point);
            if (!IsInside(uv)) return null;
            return new IntersectionResult
            {
                XYZPoint = Evaluate(uv),
                UVPoint = uv,
                Distance = Math.Abs((point - Origin).DotProduct(FaceNormal))
            };
        }

        public override XYZ ComputeNormal(UV point) => FaceNormal;

        public override BoundingBoxUV GetBoundingBox()
        {
            var all = _uvLoops.SelectMany(l => l).ToList();
            return new BoundingBoxUV(all.Min(p => p.U), all.Min(p => p.V), all.Max(p => p.U), all.Max(p => p.V));
        }

        public override bool IsInside(UV point) => Classify(point, Polyhedron.Weld) >= 0;

        public override Transform ComputeDerivatives(UV point)
        {
            var t = Transform.Identity;
            t.Origin = Evaluate(point);
            t.BasisX = XVector;
            t.BasisY = YVector;
            t.BasisZ = FaceNormal;
            return t;
        }

        /// <summary>1 inside the face, 0 within the tolerance of its boundary, -1 outside.</summary>
        internal int Classify(UV p, double tolerance)
        {
            bool inside = false;
            foreach (var loop in _uvLoops)
            {
                for (int i = 0; i < loop.Count; i++)
                {
                    UV a = loop[i], b = loop[(i + 1) % loop.Count];
                    if (SegmentDistance(p, a, b) <= tolerance) return 0;
                    if ((a.V > p.V) != (b.V > p.V))
                    {
                        double u = a.U + (p.V - a.V) / (b.V - a.V) * (b.U - a.U);
                        if (u > p.U) inside = !inside;
                    }
                }
            }
            return inside ? 1 : -1;
        }

        internal static double SegmentDistance(UV p, UV a, UV b)
        {
            double du = b.U - a.U, dv = b.V - a.V, len2 = du * du + dv * dv;
            double t = len2 <= 0 ? 0 : Math.Max(0, Math.Min(1, ((p.U - a.U) * du + (p.V - a.V) * dv) / len2));
            double x = a.U + du * t - p.U, y = a.V + dv * t - p.V;
            return Math.Sqrt(x * x + y * y);
        }

        internal PlanarFace Transformed(Transform transform)
        {
            // A mirroring transform turns the loops round; they are reversed to run counterclockwise
            // about the transformed outward normal again.
            bool mirrored = transform.Determinant < 0;
            var loops = Loops.Select(l =>
            {
                var points = l.Select(transform.OfPoint).ToList();
                if (mirrored) points.Reverse();
                return points;
            }).ToList();
            return new PlanarFace(transform.OfVector(FaceNormal), loops, Reference);
        }
    }

    /// <summary>Options of Solid.IntersectWithCurve; the stand-in has none to set, and always gives the segments inside.</summary>
    public class SolidCurveIntersectionOptions { }

    /// <summary>The pieces of a curve inside a solid (or on its boundary), in the curve's order and direction.</summary>
    public class SolidCurveIntersection : IEnumerable<Curve>
    {
        /// <summary>
        /// Only enumeration of the segments is offered here. The host's SolidCurveIntersection also
        /// gives SegmentCount and GetCurveSegment, which this stub lacks.
        /// </summary>
        private readonly List<Curve> _segments;
        internal SolidCurveIntersection(List<Curve> segments) { _segments = segments; }

        public IEnumerator<Curve> GetEnumerator() => _segments.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A closed polyhedron: planar faces with straight edges, each edge shared by two faces.</summary>
    public class Solid : GeometryObject
    {
        internal Solid(IEnumerable<PlanarFace> faces)
        {
            var list = faces.ToList();
            InsertSplitPoints(list);
            Faces = new FaceArray();
            Faces.AddRange(list);
            Edges = new EdgeArray();
            BuildEdges(list);
        }

        internal static Solid Empty => new Solid(Enumerable.Empty<PlanarFace>());

        public FaceArray Faces { get; }
        public EdgeArray Edges { get; }

        internal IEnumerable<PlanarFace> PlanarFaces => Faces.Cast<PlanarFace>();

        /// <summary>Fan triangles of every loop, with the loops' own orientation.</summary>
        private IEnumerable<(XYZ a, XYZ b, XYZ c)> Triangles()
        {
            foreach (PlanarFace f in PlanarFaces)
                foreach (var loop in f.Loops)
                    for (int i = 1; i + 1 < loop.Count; i++)
                        yield return (loop[0], loop[i], loop[i + 1]);
        }

        private XYZ Anchor => Faces.Count > 0 ? ((PlanarFace)Faces[0]).Origin : XYZ.Zero;

        public double Volume
        {
            get
            {
                XYZ o = Anchor;
                return Triangles().Sum(t => (t.a - o).TripleProduct(t.b - o, t.c - o)) / 6;
            }
        }

        public XYZ ComputeCentroid()
        {
            double volume = 0;
            XYZ moment = XYZ.Zero;
            XYZ o = Anchor;
            foreach (var (a, b, c) in Triangles())
            {
                double v = (a - o).TripleProduct(b - o, c - o) / 6;
                volume += v;
                moment += (a + b + c - o * 3) * (v / 4);
            }
            // The host reports a failed centroid with its own
            // Autodesk.Revit.Exceptions.InvalidOperationException. This stub throws
            // System.InvalidOperationException instead, so a catch written for the host's
            // exception type does not see it.
            if (Math.Abs(volume) < 1e-15) throw new System.InvalidOperationException("The solid has no volume.");
            return o + moment / volume;
        }

        public BoundingBoxXYZ GetBoundingBox()
        {
            var points = PlanarFaces.SelectMany(f => f.Loops.SelectMany(l => l)).ToList();
            if (points.Count == 0) return null;
            return new BoundingBoxXYZ
            {
                Min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
                Max = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z))
            };
        }

        internal Solid Transformed(Transform transform) => new Solid(PlanarFaces.Select(f => f.Transformed(transform)));

        #region Topology

        /// <summary>Puts into each loop the corners of other faces that lie on its sides, so that edges match one to one.</summary>
        private static void InsertSplitPoints(List<PlanarFace> faces)
        {
            var corners = faces.SelectMany(f => f.Loops.SelectMany(l => l)).ToList();
            if (corners.Count > 4000) return;
            foreach (PlanarFace f in faces)
            {
                foreach (var loop in f.Loops)
                {
                    var result = new List<XYZ>();
                    for (int i = 0; i < loop.Count; i++)
                    {
                        XYZ a = loop[i], b = loop[(i + 1) % loop.Count];
                        result.Add(a);
                        double len = a.DistanceTo(b);
                        if (len <= 2 * Polyhedron.Weld) continue;
                        XYZ d = (b - a) / len;
                        var inner = new List<(double t, XYZ p)>();
                        foreach (XYZ p in corners)
                        {
                            double t = (p - a).DotProduct(d);
                            if (t <= Polyhedron.Weld || t >= len - Polyhedron.Weld) continue;
                            if ((a + d * t).DistanceTo(p) > Polyhedron.Weld) continue;
                            if (!inner.Exists(x => x.p.IsAlmostEqualTo(p, Polyhedron.Weld))) inner.Add((t, p));
                        }
                        result.AddRange(inner.OrderBy(x => x.t).Select(x => x.p));
                    }
                    if (result.Count != loop.Count)
                    {
                        loop.Clear();
                        loop.AddRange(result);
                    }
                }
            }
        }

        private void BuildEdges(List<PlanarFace> faces)
        {
            var byEnds = new Dictionary<(long, long, long, long, long, long), Edge>();
            (long, long, long) Key(XYZ p) => ((long)Math.Round(p.X / Polyhedron.Weld / 10), (long)Math.Round(p.Y / Polyhedron.Weld / 10), (long)Math.Round(p.Z / Polyhedron.Weld / 10));
            foreach (PlanarFace f in faces)
            {
                foreach (var loop in f.Loops)
                {
                    for (int i = 0; i < loop.Count; i++)
                    {
                        XYZ a = loop[i], b = loop[(i + 1) % loop.Count];
                        var ka = Key(a);
                        var kb = Key(b);
                        if (byEnds.TryGetValue((kb.Item1, kb.Item2, kb.Item3, ka.Item1, ka.Item2, ka.Item3), out Edge back) && back.Faces[1] == null)
                        {
                            back.Faces[1] = f;
                            continue;
                        }
                        var edge = new Edge(a, b);
                        edge.Faces[0] = f;
                        byEnds[(ka.Item1, ka.Item2, ka.Item3, kb.Item1, kb.Item2, kb.Item3)] = edge;
                        Edges.Add(edge);
                    }
                }
            }
        }

        #endregion

        #region Curve intersection

        public SolidCurveIntersection IntersectWithCurve(Curve curve, SolidCurveIntersectionOptions options)
        {
            if (curve == null) throw new Exceptions.ArgumentNullException("curve");
            if (!curve.IsBound) throw new Exceptions.ArgumentException("The curve is unbound.");
            if (!(curve is Line) && !(curve is Arc)) throw new Exceptions.ArgumentException("The stand-in intersects solids with lines and arcs only.");
            double t0 = curve.GetEndParameter(0), t1 = curve.GetEndParameter(1);

            var cuts = new List<double> { t0, t1 };
            foreach (PlanarFace f in PlanarFaces) cuts.AddRange(Crossings(curve, f).Where(t => t > t0 && t < t1));
            cuts.Sort();

            var pieces = new List<(double lo, double hi)>();
            double minSpan = 1e-9;
            for (int i = 0; i + 1 < cuts.Count; i++)
            {
                double lo = cuts[i], hi = cuts[i + 1];
                if (hi - lo <= minSpan) continue;
                if (!Contains(curve.Evaluate((lo + hi) / 2, false))) continue;
                if (pieces.Count > 0 && Math.Abs(pieces[pieces.Count - 1].hi - lo) <= minSpan) pieces[pieces.Count - 1] = (pieces[pieces.Count - 1].lo, hi);
                else pieces.Add((lo, hi));
            }

            var segments = new List<Curve>();
            foreach (var (lo, hi) in pieces)
            {
                if (curve.Evaluate(lo, false).DistanceTo(curve.Evaluate(hi, false)) < Line.ShortCurveTolerance
                    && (hi - lo) * curve.Length / (t1 - t0) < Line.ShortCurveTolerance) continue;
                if (curve is Line) segments.Add(Line.CreateBound(curve.Evaluate(lo, false), curve.Evaluate(hi, false)));
                else
                {
                    Curve piece = curve.Clone();
                    piece.MakeBound(lo, hi);
                    segments.Add(piece);
                }
            }
            return new SolidCurveIntersection(segments);
        }

        /// <summary>Parameters where the curve meets the face: crossings of its plane inside it, or crossings of its sides when the curve lies in its plane.</summary>
        private static IEnumerable<double> Crossings(Curve curve, PlanarFace f)
        {
            XYZ n = f.FaceNormal;
            double w = f.PlaneOffset;
            if (curve is Line line)
            {
                XYZ o = line.Origin, d = line.Direction;
                double along = d.DotProduct(n), dist = o.DotProduct(n) - w;
                if (Math.Abs(along) > 1e-12)
                {
                    double t = -dist / along;
                    if (f.Classify(f.ToUV(o + d * t), Polyhedron.Weld) >= 0) yield return t;
                }
                else if (Math.Abs(dist) <= Polyhedron.Weld)
                {
                    foreach (var loop in f.Loops)
                        for (int i = 0; i < loop.Count; i++)
                        {
                            double? t = LineSegment(o, d, loop[i], loop[(i + 1) % loop.Count]);
                            if (t.HasValue) yield return t.Value;
                        }
                }
                yield break;
            }
            var arc = (Arc)curve;
            var points = new List<XYZ>();
            XYZ axis = arc.Normal.CrossProduct(n);
            if (axis.GetLength() > 1e-12)
            {
                // The circle meets the face's plane where that plane crosses the circle's plane.
                axis = axis.Normalize();
                double da = arc.Normal.DotProduct(arc.Center), n12 = arc.Normal.DotProduct(n), det = 1 - n12 * n12;
                XYZ p0 = arc.Normal * ((da - w * n12) / det) + n * ((w - da * n12) / det);
                foreach (XYZ p in CircleLine(arc, p0, axis))
                    if (f.Classify(f.ToUV(p), Polyhedron.Weld) >= 0) points.Add(p);
            }
            else if (Math.Abs(arc.Center.DotProduct(n) - w) <= Polyhedron.Weld)
            {
                foreach (var loop in f.Loops)
                    for (int i = 0; i < loop.Count; i++)
                    {
                        XYZ a = loop[i], b = loop[(i + 1) % loop.Count];
                        double len = a.DistanceTo(b);
                        if (len < 1e-12) continue;
                        foreach (XYZ p in CircleLine(arc, a, (b - a) / len))
                        {
                            double s = (p - a).DotProduct((b - a) / len);
                            if (s >= -Polyhedron.Weld && s <= len + Polyhedron.Weld) points.Add(p);
                        }
                    }
            }
            foreach (XYZ p in points)
                if (arc.TryParameter(p, out double t)) yield return t;
        }

        private static IEnumerable<XYZ> CircleLine(Arc arc, XYZ origin, XYZ direction)
        {
            double tc = (arc.Center - origin).DotProduct(direction);
            XYZ foot = origin + direction * tc;
            double h = foot.DistanceTo(arc.Center), r = arc.Radius;
            if (h > r + Polyhedron.Weld) yield break;
            double half = h >= r ? 0 : Math.Sqrt(r * r - h * h);
            yield return foot - direction * half;
            if (half > 0) yield return foot + direction * half;
        }

        /// <summary>Parameter on the line (o, d) where it crosses the segment a-b, both in one plane.</summary>
        private static double? LineSegment(XYZ o, XYZ d, XYZ a, XYZ b)
        {
            XYZ e = b - a;
            XYZ cross = d.CrossProduct(e);
            double c2 = cross.DotProduct(cross);
            if (c2 < 1e-24) return null;
            XYZ w = a - o;
            double t = w.CrossProduct(e).DotProduct(cross) / c2;
            double s = w.CrossProduct(d).DotProduct(cross) / c2;
            if (s < -1e-9 || s > 1 + 1e-9) return null;
            return t;
        }

        /// <summary>True when the point is inside the solid or on its boundary.</summary>
        internal bool Contains(XYZ p)
        {
            foreach (PlanarFace f in PlanarFaces)
                if (Math.Abs(p.DotProduct(f.FaceNormal) - f.PlaneOffset) <= Polyhedron.Weld && f.Classify(f.ToUV(p), Polyhedron.Weld) >= 0)
                    return true;
            // Parity of the crossings of a ray; a ray that grazes an edge or runs in a face's plane is cast again elsewhere.
            var random = new Random(12345);
            for (int attempt = 0; attempt < 20; attempt++)
            {
                XYZ dir = new XYZ(random.NextDouble() - 0.5, random.NextDouble() - 0.5, random.NextDouble() - 0.5).Normalize();
                if (dir.IsZeroLength()) continue;
                bool degenerate = false, inside = false;
                foreach (PlanarFace f in PlanarFaces)
                {
                    double along = dir.DotProduct(f.FaceNormal), dist = f.PlaneOffset - p.DotProduct(f.FaceNormal);
                    if (Math.Abs(along) < 1e-6)
                    {
                        if (Math.Abs(dist) < 1e-6) { degenerate = true; break; }
                        continue;
                    }
                    double t = dist / along;
                    if (t <= 0) continue;
                    int c = f.Classify(f.ToUV(p + dir * t), 1e-6);
                    if (c == 0) { degenerate = true; break; }
                    if (c > 0) inside = !inside;
                }
                if (!degenerate) return inside;
            }
            throw new Exceptions.InternalException("The stand-in could not classify a point against the solid.");
        }

        #endregion
    }
}
