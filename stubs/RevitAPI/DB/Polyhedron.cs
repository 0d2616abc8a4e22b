// Stand-in for the host's solid modelling kernel: planar polyhedra built from loops, and their boolean operations.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>A planar loop of a polyhedron's boundary, running counterclockwise about its outward normal (clockwise for a hole).</summary>
    internal sealed class PlaneLoop
    {
        public PlaneLoop(XYZ normal, List<XYZ> points, Reference tag)
        {
            Normal = normal.Normalize();
            Points = points;
            W = Normal.DotProduct(points[0]);
            Tag = tag;
        }

        public PlaneLoop(XYZ normal, double w, List<XYZ> points, Reference tag)
        {
            Normal = normal;
            W = w;
            Points = points;
            Tag = tag;
        }

        public XYZ Normal { get; private set; }
        public double W { get; private set; }
        public List<XYZ> Points { get; private set; }
        public Reference Tag { get; }

        public void Flip()
        {
            Points.Reverse();
            Normal = Normal.Negate();
            W = -W;
        }

        public PlaneLoop Clone() => new PlaneLoop(Normal, W, Points.ToList(), Tag);
    }

    internal static class Polyhedron
    {
        /// <summary>Points closer than this are one point; a point nearer a plane than this lies in it.</summary>
        internal const double Weld = 1e-6;
        /// <summary>Side-of-plane tolerance of the boolean operations.</summary>
        private const double PlaneEps = 1e-7;

        #region Building faces from loops

        /// <summary>
        /// A solid from loops that together bound it: loops of one plane and orientation are merged,
        /// sides that two loops share in opposite directions cancel, and what is left is chained
        /// into the faces' outer loops and holes.
        /// </summary>
        public static Solid Build(IEnumerable<PlaneLoop> loops)
        {
            var pool = new PointPool();
            var groups = new List<(XYZ n, double w, List<PlaneLoop> loops)>();
            foreach (PlaneLoop loop in loops)
            {
                var g = groups.FirstOrDefault(x => x.n.DotProduct(loop.Normal) > 1 - 1e-9 && Math.Abs(x.w - loop.W) < Weld);
                if (g.loops == null) groups.Add((loop.Normal, loop.W, new List<PlaneLoop> { loop }));
                else g.loops.Add(loop);
            }
            var faces = new List<PlanarFace>();
            foreach (var g in groups) faces.AddRange(FacesOfPlane(g.n, g.loops, pool));
            return new Solid(faces);
        }

        private static IEnumerable<PlanarFace> FacesOfPlane(XYZ n, List<PlaneLoop> loops, PointPool pool)
        {
            Reference tag = loops.Select(l => l.Tag).FirstOrDefault(t => t != null);
            // Directed sides, as ids of welded points.
            var sides = new List<(int a, int b)>();
            foreach (PlaneLoop loop in loops)
            {
                var ids = new List<int>();
                foreach (XYZ p in loop.Points)
                {
                    int id = pool.Id(p);
                    if (ids.Count == 0 || ids[ids.Count - 1] != id) ids.Add(id);
                }
                while (ids.Count > 1 && ids[0] == ids[ids.Count - 1]) ids.RemoveAt(ids.Count - 1);
                if (ids.Count < 3) continue;
                for (int i = 0; i < ids.Count; i++) sides.Add((ids[i], ids[(i + 1) % ids.Count]));
            }
            // Split sides at points of other loops that lie on them (T-junctions).
            var vertices = sides.SelectMany(s => new[] { s.a, s.b }).Distinct().ToList();
            var split = new List<(int a, int b)>();
            foreach (var (a, b) in sides)
            {
                XYZ pa = pool[a], pb = pool[b];
                double len = pa.DistanceTo(pb);
                XYZ d = (pb - pa) / len;
                var inner = new List<(double t, int id)>();
                foreach (int v in vertices)
                {
                    if (v == a || v == b) continue;
                    double t = (pool[v] - pa).DotProduct(d);
                    if (t <= Weld || t >= len - Weld || (pa + d * t).DistanceTo(pool[v]) > Weld) continue;
                    inner.Add((t, v));
                }
                int prev = a;
                foreach (var cut in inner.OrderBy(c => c.t)) { split.Add((prev, cut.id)); prev = cut.id; }
                split.Add((prev, b));
            }
            // Sides shared in opposite directions are inside the face.
            var count = new Dictionary<(int, int), int>();
            foreach (var s in split) count[s] = count.TryGetValue(s, out int c) ? c + 1 : 1;
            var outgoing = new Dictionary<int, List<int>>();
            foreach (var kv in count)
            {
                var (a, b) = kv.Key;
                count.TryGetValue((b, a), out int back);
                for (int i = 0; i < kv.Value - back; i++)
                {
                    if (!outgoing.TryGetValue(a, out var list)) outgoing[a] = list = new List<int>();
                    list.Add(b);
                }
            }
            // Chain the boundary into loops, turning as far left as possible where loops touch.
            var boundary = new List<List<XYZ>>();
            while (outgoing.Count > 0)
            {
                int first = outgoing.Keys.First();
                var ids = new List<int> { first };
                int cur = first, from = -1;
                while (true)
                {
                    if (!outgoing.TryGetValue(cur, out var options) || options.Count == 0) break;
                    int next = options[0];
                    if (from >= 0 && options.Count > 1)
                    {
                        XYZ din = pool[cur] - pool[from];
                        next = options.OrderByDescending(o =>
                        {
                            XYZ dout = pool[o] - pool[cur];
                            return Math.Atan2(n.DotProduct(din.CrossProduct(dout)), din.DotProduct(dout));
                        }).First();
                    }
                    options.Remove(next);
                    if (options.Count == 0) outgoing.Remove(cur);
                    from = cur;
                    cur = next;
                    if (cur == first) break;
                    ids.Add(cur);
                    if (ids.Count > 100000) break;
                }
                var points = Simplify(ids.Select(i => pool[i]).ToList());
                if (points.Count >= 3) boundary.Add(points);
            }
            // Counterclockwise loops are outer boundaries; clockwise ones are holes in the smallest outer loop around them.
            XYZ x = Math.Abs(n.Z) > 0.9 ? XYZ.BasisX : XYZ.BasisZ.CrossProduct(n);
            x = (x - n * n.DotProduct(x)).Normalize();
            XYZ y = n.CrossProduct(x);
            List<UV> Flat(List<XYZ> l) => l.Select(p => new UV(p.DotProduct(x), p.DotProduct(y))).ToList();
            var outers = new List<(List<XYZ> loop, List<UV> flat, double area, List<List<XYZ>> holes)>();
            var holes = new List<(List<XYZ> loop, double area)>();
            foreach (var loop in boundary)
            {
                var flat = Flat(loop);
                double area = PlanarFace.SignedArea(flat);
                if (Math.Abs(area) < Weld * Weld) continue;
                if (area > 0) outers.Add((loop, flat, area, new List<List<XYZ>>()));
                else holes.Add((loop, area));
            }
            outers.Sort((a, b) => a.area.CompareTo(b.area));
            foreach (var (loop, _) in holes)
            {
                // A point just beside the hole's longest side, on the material's (left) side.
                int k = Enumerable.Range(0, loop.Count).OrderByDescending(i => loop[i].DistanceTo(loop[(i + 1) % loop.Count])).First();
                XYZ a = loop[k], b = loop[(k + 1) % loop.Count];
                XYZ probe = (a + b) / 2 + n.CrossProduct((b - a).Normalize()) * (10 * Weld);
                UV q = new UV(probe.DotProduct(x), probe.DotProduct(y));
                var owner = outers.FirstOrDefault(o => InPolygon(q, o.flat));
                owner.holes?.Add(loop);
            }
            foreach (var o in outers)
            {
                var faceLoops = new List<List<XYZ>> { o.loop };
                faceLoops.AddRange(o.holes);
                yield return new PlanarFace(n, faceLoops, tag);
            }
        }

        private static bool InPolygon(UV p, List<UV> loop)
        {
            bool inside = false;
            for (int i = 0; i < loop.Count; i++)
            {
                UV a = loop[i], b = loop[(i + 1) % loop.Count];
                if ((a.V > p.V) != (b.V > p.V) && a.U + (p.V - a.V) / (b.V - a.V) * (b.U - a.U) > p.U) inside = !inside;
            }
            return inside;
        }

        /// <summary>Drops points that lie on the straight line through their neighbours.</summary>
        private static List<XYZ> Simplify(List<XYZ> points)
        {
            var list = points.ToList();
            bool changed = true;
            while (changed && list.Count >= 3)
            {
                changed = false;
                for (int i = 0; i < list.Count && list.Count >= 3; i++)
                {
                    XYZ prev = list[(i + list.Count - 1) % list.Count], cur = list[i], next = list[(i + 1) % list.Count];
                    bool drop;
                    if (prev.IsAlmostEqualTo(next, Weld)) drop = true;
                    else
                    {
                        XYZ d = (next - prev).Normalize();
                        XYZ off = cur - prev;
                        drop = (off - d * off.DotProduct(d)).GetLength() <= Weld;
                    }
                    if (!drop) continue;
                    list.RemoveAt(i);
                    changed = true;
                    i--;
                }
            }
            return list;
        }

        /// <summary>Welds points within the tolerance to one id.</summary>
        private sealed class PointPool
        {
            private const double Cell = 10 * Weld;
            private readonly List<XYZ> _points = new List<XYZ>();
            private readonly Dictionary<(long, long, long), List<int>> _grid = new Dictionary<(long, long, long), List<int>>();

            public XYZ this[int id] => _points[id];

            public int Id(XYZ p)
            {
                long cx = (long)Math.Floor(p.X / Cell), cy = (long)Math.Floor(p.Y / Cell), cz = (long)Math.Floor(p.Z / Cell);
                for (long i = cx - 1; i <= cx + 1; i++)
                    for (long j = cy - 1; j <= cy + 1; j++)
                        for (long k = cz - 1; k <= cz + 1; k++)
                            if (_grid.TryGetValue((i, j, k), out var ids))
                                foreach (int id in ids)
                                    if (_points[id].IsAlmostEqualTo(p, Weld)) return id;
                _points.Add(p);
                if (!_grid.TryGetValue((cx, cy, cz), out var cell)) _grid[(cx, cy, cz)] = cell = new List<int>();
                cell.Add(_points.Count - 1);
                return _points.Count - 1;
            }
        }

        #endregion

        #region Prisms

        /// <summary>
        /// The prism swept by planar loops along a vector: the loops run counterclockwise about n
        /// (clockwise for holes), and the vector points to n's side of their plane.
        /// </summary>
        public static Solid Prism(IList<List<XYZ>> loops, XYZ n, XYZ v, Reference tag = null)
        {
            var result = new List<PlaneLoop>();
            foreach (var loop in loops)
            {
                result.Add(new PlaneLoop(n, loop.Select(p => p + v).ToList(), tag));
                var bottom = loop.ToList();
                bottom.Reverse();
                result.Add(new PlaneLoop(n.Negate(), bottom, tag));
                for (int i = 0; i < loop.Count; i++)
                {
                    XYZ a = loop[i], b = loop[(i + 1) % loop.Count];
                    result.Add(new PlaneLoop((b - a).CrossProduct(v), new List<XYZ> { a, b, b + v, a + v }, tag));
                }
            }
            return Build(result);
        }

        /// <summary>The box on a corner and three edge vectors forming a right-handed frame.</summary>
        public static Solid Box(XYZ corner, XYZ ex, XYZ ey, XYZ ez, Reference tag = null) =>
            Prism(new List<List<XYZ>> { new List<XYZ> { corner, corner + ex, corner + ex + ey, corner + ey } },
                ex.CrossProduct(ey).Normalize(), ez, tag);

        #endregion

        #region Convex pieces

        /// <summary>The faces of a solid cut into convex planar polygons.</summary>
        public static List<PlaneLoop> ConvexPieces(Solid solid)
        {
            var pieces = new List<PlaneLoop>();
            foreach (PlanarFace f in solid.PlanarFaces)
            {
                double w = f.PlaneOffset;
                if (f.Loops.Count == 1 && IsConvex(f.Loops[0], f.FaceNormal))
                {
                    pieces.Add(new PlaneLoop(f.FaceNormal, w, f.Loops[0].ToList(), f.Reference));
                    continue;
                }
                foreach (var piece in Trapezoids(f)) pieces.Add(new PlaneLoop(f.FaceNormal, w, piece, f.Reference));
            }
            return pieces;
        }

        private static bool IsConvex(List<XYZ> loop, XYZ n)
        {
            for (int i = 0; i < loop.Count; i++)
            {
                XYZ a = loop[i], b = loop[(i + 1) % loop.Count], c = loop[(i + 2) % loop.Count];
                if ((b - a).CrossProduct(c - b).DotProduct(n) < -1e-12) return false;
            }
            return true;
        }

        /// <summary>
        /// Cuts a face with holes into trapezoids by lines along its V direction through every
        /// corner: within each slab the sides that cross it pair up, lower with upper.
        /// </summary>
        private static IEnumerable<List<XYZ>> Trapezoids(PlanarFace f)
        {
            var sides = new List<(XYZ p, XYZ q, UV a, UV b)>();
            foreach (var loop in f.Loops)
                for (int i = 0; i < loop.Count; i++)
                {
                    XYZ p = loop[i], q = loop[(i + 1) % loop.Count];
                    sides.Add((p, q, f.ToUV(p), f.ToUV(q)));
                }
            var us = new List<double>();
            foreach (double u in sides.Select(s => s.a.U).OrderBy(u => u))
                if (us.Count == 0 || u - us[us.Count - 1] > 1e-9) us.Add(u);
            for (int k = 0; k + 1 < us.Count; k++)
            {
                double u0 = us[k], u1 = us[k + 1], um = (u0 + u1) / 2;
                var crossing = sides
                    .Where(s => Math.Min(s.a.U, s.b.U) <= u0 + 1e-9 && Math.Max(s.a.U, s.b.U) >= u1 - 1e-9 && Math.Abs(s.b.U - s.a.U) > 1e-12)
                    .Select(s =>
                    {
                        XYZ At(double u) => s.p + (s.q - s.p) * ((u - s.a.U) / (s.b.U - s.a.U));
                        double vm = s.a.V + (s.b.V - s.a.V) * ((um - s.a.U) / (s.b.U - s.a.U));
                        return (vm, p0: At(u0), p1: At(u1));
                    })
                    .OrderBy(s => s.vm).ToList();
                for (int i = 0; i + 1 < crossing.Count; i += 2)
                {
                    var low = crossing[i];
                    var high = crossing[i + 1];
                    var corners = new List<XYZ>();
                    foreach (XYZ p in new[] { low.p0, low.p1, high.p1, high.p0 })
                        if (corners.Count == 0 || !corners[corners.Count - 1].IsAlmostEqualTo(p, Weld)) corners.Add(p);
                    if (corners.Count > 1 && corners[0].IsAlmostEqualTo(corners[corners.Count - 1], Weld)) corners.RemoveAt(corners.Count - 1);
                    if (corners.Count >= 3) yield return corners;
                }
            }
        }

        #endregion

        #region Boolean operations (binary space partitioning of convex polygons)

        /// <summary>
        /// Works only with solids made of planar faces; Revit's boolean operations also take solids
        /// with curved faces.
        /// </summary>
        public static Solid Boolean(Solid a, Solid b, BooleanOperationsType operation)
        {
            var boxA = a.GetBoundingBox();
            var boxB = b.GetBoundingBox();
            bool apart = boxA == null || boxB == null
                || boxA.Max.X < boxB.Min.X - Weld || boxB.Max.X < boxA.Min.X - Weld
                || boxA.Max.Y < boxB.Min.Y - Weld || boxB.Max.Y < boxA.Min.Y - Weld
                || boxA.Max.Z < boxB.Min.Z - Weld || boxB.Max.Z < boxA.Min.Z - Weld;
            if (apart)
            {
                switch (operation)
                {
                    case BooleanOperationsType.Intersect: return Solid.Empty;
                    case BooleanOperationsType.Difference: return a.Transformed(Transform.Identity);
                    default: return new Solid(a.PlanarFaces.Concat(b.PlanarFaces).Select(f => f.Transformed(Transform.Identity)));
                }
            }
            var na = new Node(ConvexPieces(a));
            var nb = new Node(ConvexPieces(b));
            switch (operation)
            {
                case BooleanOperationsType.Union:
                    na.ClipTo(nb); nb.ClipTo(na); nb.Invert(); nb.ClipTo(na); nb.Invert();
                    na.Build(nb.AllPolygons());
                    break;
                case BooleanOperationsType.Difference:
                    na.Invert(); na.ClipTo(nb); nb.ClipTo(na); nb.Invert(); nb.ClipTo(na); nb.Invert();
                    na.Build(nb.AllPolygons()); na.Invert();
                    break;
                default:
                    na.Invert(); nb.ClipTo(na); nb.Invert(); na.ClipTo(nb); nb.ClipTo(na);
                    na.Build(nb.AllPolygons()); na.Invert();
                    break;
            }
            return Build(na.AllPolygons());
        }

        private const int Coplanar = 0, Front = 1, Back = 2, Spanning = 3;

        private static void SplitPolygon(XYZ n, double w, PlaneLoop polygon,
            List<PlaneLoop> coplanarFront, List<PlaneLoop> coplanarBack, List<PlaneLoop> front, List<PlaneLoop> back)
        {
            int type = 0;
            var types = new int[polygon.Points.Count];
            for (int i = 0; i < types.Length; i++)
            {
                double t = n.DotProduct(polygon.Points[i]) - w;
                types[i] = t < -PlaneEps ? Back : t > PlaneEps ? Front : Coplanar;
                type |= types[i];
            }
            switch (type)
            {
                case Coplanar:
                    (n.DotProduct(polygon.Normal) > 0 ? coplanarFront : coplanarBack).Add(polygon);
                    break;
                case Front: front.Add(polygon); break;
                case Back: back.Add(polygon); break;
                default:
                    var f = new List<XYZ>();
                    var b = new List<XYZ>();
                    var pts = polygon.Points;
                    for (int i = 0; i < pts.Count; i++)
                    {
                        int j = (i + 1) % pts.Count;
                        int ti = types[i], tj = types[j];
                        XYZ vi = pts[i], vj = pts[j];
                        if (ti != Back) f.Add(vi);
                        if (ti != Front) b.Add(vi);
                        if ((ti | tj) == Spanning)
                        {
                            double t = (w - n.DotProduct(vi)) / n.DotProduct(vj - vi);
                            XYZ v = vi + (vj - vi) * t;
                            f.Add(v);
                            b.Add(v);
                        }
                    }
                    if (f.Count >= 3) front.Add(new PlaneLoop(polygon.Normal, polygon.W, f, polygon.Tag));
                    if (b.Count >= 3) back.Add(new PlaneLoop(polygon.Normal, polygon.W, b, polygon.Tag));
                    break;
            }
        }

        private sealed class Node
        {
            private XYZ _n;
            private double _w;
            private Node _front, _back;
            private List<PlaneLoop> _polygons = new List<PlaneLoop>();

            public Node(List<PlaneLoop> polygons) { Build(polygons); }
            private Node() { }

            public void Invert()
            {
                foreach (var p in _polygons) p.Flip();
                if (_n != null) { _n = _n.Negate(); _w = -_w; }
                _front?.Invert();
                _back?.Invert();
                (_front, _back) = (_back, _front);
            }

            public List<PlaneLoop> ClipPolygons(List<PlaneLoop> polygons)
            {
                if (_n == null) return polygons.ToList();
                var front = new List<PlaneLoop>();
                var back = new List<PlaneLoop>();
                foreach (var p in polygons) SplitPolygon(_n, _w, p, front, back, front, back);
                if (_front != null) front = _front.ClipPolygons(front);
                back = _back != null ? _back.ClipPolygons(back) : new List<PlaneLoop>();
                front.AddRange(back);
                return front;
            }

            public void ClipTo(Node bsp)
            {
                _polygons = bsp.ClipPolygons(_polygons);
                _front?.ClipTo(bsp);
                _back?.ClipTo(bsp);
            }

            public List<PlaneLoop> AllPolygons()
            {
                var all = _polygons.Select(p => p.Clone()).ToList();
                if (_front != null) all.AddRange(_front.AllPolygons());
                if (_back != null) all.AddRange(_back.AllPolygons());
                return all;
            }

            public void Build(List<PlaneLoop> polygons)
            {
                if (polygons.Count == 0) return;
                if (_n == null) { _n = polygons[0].Normal; _w = polygons[0].W; }
                var front = new List<PlaneLoop>();
                var back = new List<PlaneLoop>();
                foreach (var p in polygons) SplitPolygon(_n, _w, p, _polygons, _polygons, front, back);
                if (front.Count > 0) (_front ??= new Node()).Build(front);
                if (back.Count > 0) (_back ??= new Node()).Build(back);
            }
        }

        #endregion

        #region Half-space cut

        /// <summary>
        /// The part of the solid on the side of the plane that its normal points to; null when
        /// nothing of the solid is there.
        /// </summary>
        public static Solid CutWithHalfSpace(Solid solid, Plane plane)
        {
            XYZ n = plane.Normal;
            double w = n.DotProduct(plane.Origin);
            var points = solid.PlanarFaces.SelectMany(f => f.Loops.SelectMany(l => l)).ToList();
            if (points.Count == 0) return null;
            double lo = points.Min(p => n.DotProduct(p) - w), hi = points.Max(p => n.DotProduct(p) - w);
            if (hi <= PlaneEps) return null;
            if (lo >= -PlaneEps) return solid.Transformed(Transform.Identity);
            // Intersect with a box that has the plane as one face and reaches past the solid everywhere else.
            XYZ x = plane.XVec, y = plane.YVec;
            double margin = 1 + points.Max(p => p.DistanceTo(points[0]));
            double u0 = points.Min(p => (p - plane.Origin).DotProduct(x)) - margin, u1 = points.Max(p => (p - plane.Origin).DotProduct(x)) + margin;
            double v0 = points.Min(p => (p - plane.Origin).DotProduct(y)) - margin, v1 = points.Max(p => (p - plane.Origin).DotProduct(y)) + margin;
            XYZ corner = plane.Origin + x * u0 + y * v0;
            Solid box = Box(corner, x * (u1 - u0), y * (v1 - v0), n * (hi + margin));
            Solid result = Boolean(solid, box, BooleanOperationsType.Intersect);
            return result.Faces.Count == 0 ? null : result;
        }

        #endregion
    }
}
