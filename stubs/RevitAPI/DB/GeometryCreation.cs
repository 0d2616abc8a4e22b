// Stand-in for the host's solid creation and boolean utilities (GeometryCreationUtilities, BooleanOperationsUtils).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum BooleanOperationsType { Union = 0, Difference = 1, Intersect = 2 }

    public static class GeometryCreationUtilities
    {
        /// <summary>
        /// The prism swept by closed loops of one plane along a direction. Loops inside an odd
        /// number of other loops are holes through the prism; the others are outer boundaries.
        /// Arcs are replaced by chords (5 degrees of turn each) in the solid.
        /// </summary>
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
        {
            if (profileLoops == null || profileLoops.Count == 0) throw new Exceptions.ArgumentException("The profile has no loops.");
            if (extrusionDir == null || extrusionDir.IsZeroLength()) throw new Exceptions.ArgumentException("The extrusion direction is zero.");
            if (Math.Abs(extrusionDist) < Line.ShortCurveTolerance) throw new Exceptions.ArgumentException("The extrusion distance is too small.");
            foreach (CurveLoop loop in profileLoops)
                if (loop == null || loop.Count == 0 || !loop.IsClosed) throw new Exceptions.ArgumentException("The profile loops must be closed.");
            if (!profileLoops[0].HasPlane()) throw new Exceptions.ArgumentException("The profile loops must be planar.");
            Plane plane = profileLoops[0].GetPlane();
            XYZ n = plane.Normal;
            var polygons = profileLoops.Select(l => l.Polygon()).ToList();
            if (polygons.Any(poly => poly.Any(p => Math.Abs((p - plane.Origin).DotProduct(n)) > CurveLoop.JoinTolerance)))
                throw new Exceptions.ArgumentException("The profile loops must lie in one plane.");
            XYZ v = extrusionDir.Normalize() * extrusionDist;
            if (Math.Abs(v.Normalize().DotProduct(n)) < 1e-9) throw new Exceptions.ArgumentException("The extrusion direction lies in the plane of the profile.");
            if (v.DotProduct(n) < 0) n = n.Negate();

            // Nesting depth decides outer boundary or hole; outer loops run counterclockwise about n, holes clockwise.
            List<UV> Flat(List<XYZ> poly) => poly.Select(p => new UV((p - plane.Origin).DotProduct(plane.XVec), (p - plane.Origin).DotProduct(plane.YVec))).ToList();
            var flats = polygons.Select(Flat).ToList();
            var oriented = new List<List<XYZ>>();
            for (int i = 0; i < polygons.Count; i++)
            {
                int depth = Enumerable.Range(0, polygons.Count).Count(j => j != i && Inside(flats[i][0], flats[j]));
                bool ccw = CurveLoop.AreaVector(polygons[i]).DotProduct(n) > 0;
                var poly = polygons[i].ToList();
                if (ccw != (depth % 2 == 0)) poly.Reverse();
                oriented.Add(poly);
            }
            return Polyhedron.Prism(oriented, n, v);
        }

        private static bool Inside(UV p, List<UV> loop)
        {
            bool inside = false;
            for (int i = 0; i < loop.Count; i++)
            {
                UV a = loop[i], b = loop[(i + 1) % loop.Count];
                if ((a.V > p.V) != (b.V > p.V) && a.U + (p.V - a.V) / (b.V - a.V) * (b.U - a.U) > p.U) inside = !inside;
            }
            return inside;
        }
    }

    public static class BooleanOperationsUtils
    {
        /// <summary>The union, intersection or difference (solid0 less solid1); a solid with no faces and Volume 0 when nothing is left.</summary>
        public static Solid ExecuteBooleanOperation(Solid solid0, Solid solid1, BooleanOperationsType booleanType)
        {
            if (solid0 == null) throw new Exceptions.ArgumentNullException("solid0");
            if (solid1 == null) throw new Exceptions.ArgumentNullException("solid1");
            return Polyhedron.Boolean(solid0, solid1, booleanType);
        }

        /// <summary>
        /// The part of the solid on the side of the plane that the plane's normal points to (the
        /// section face then faces against the normal); null when no part of the solid is there.
        /// </summary>
        public static Solid CutWithHalfSpace(Solid solid, Plane plane)
        {
            if (solid == null) throw new Exceptions.ArgumentNullException("solid");
            if (plane == null) throw new Exceptions.ArgumentNullException("plane");
            return Polyhedron.CutWithHalfSpace(solid, plane);
        }
    }
}
