using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace SybeMex.Geometry
{
    /// <summary>
    /// Solids: an element's solids, and prisms swept from closed curve loops.
    /// </summary>
    public static class SolidUtilities
    {
        /// <summary>
        /// The prism swept from closed loops of one plane along the direction by the depth. With
        /// lastLoopIsOuter the last loop is the outer boundary and the others are holes through
        /// it; the loops are turned so that the outer one runs counterclockwise about the direction
        /// and the holes clockwise. Without it the loops go to the host as they are. Null when the
        /// loops do not make a valid prism (not closed, not planar, crossing ...).
        /// </summary>
        public static Solid GetInflatedSolid(this List<List<Curve>> loops, XYZ direction, double depth, bool lastLoopIsOuter)
        {
            try
            {
                List<List<Curve>> given = loops.Where(loop => loop != null && loop.Count > 0).ToList();
                if (given.Count == 0)
                    return null;

                var curveLoops = new List<CurveLoop>();
                if (lastLoopIsOuter)
                {
                    // The host wants the outer boundary first, then the holes, wound against it.
                    curveLoops.Add(LoopWoundAbout(given[given.Count - 1], direction, true));
                    for (int i = 0; i < given.Count - 1; i++)
                        curveLoops.Add(LoopWoundAbout(given[i], direction, false));
                }
                else
                {
                    curveLoops.AddRange(given.Select(CurveLoop.Create));
                }

                return GeometryCreationUtilities.CreateExtrusionGeometry(curveLoops, direction, depth);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The prism swept from one closed loop along the direction by the depth; null when the
        /// loop does not make a valid prism.
        /// </summary>
        public static Solid GetInflatedSolid(this List<Curve> loop, XYZ direction, double depth)
        {
            return new List<List<Curve>> { loop }.GetInflatedSolid(direction, depth, true);
        }

        /// <summary>
        /// The loop as a curve loop running counterclockwise (or clockwise) about the axis.
        /// </summary>
        private static CurveLoop LoopWoundAbout(List<Curve> curves, XYZ axis, bool counterclockwise)
        {
            CurveLoop loop = CurveLoop.Create(curves);
            if (AreaVector(curves).DotProduct(axis) > 0 != counterclockwise)
                loop.Flip();
            return loop;
        }

        /// <summary>
        /// Twice the area of the loop as a vector square to its plane, pointing to the side from
        /// which the loop runs counterclockwise.
        /// </summary>
        public static XYZ AreaVector(IEnumerable<Curve> curves)
        {
            var points = new List<XYZ>();
            foreach (Curve curve in curves)
            {
                IList<XYZ> tessellated = curve.Tessellate();
                for (int i = 0; i < tessellated.Count - 1; i++)
                    points.Add(tessellated[i]);
            }

            XYZ sum = XYZ.Zero;
            for (int i = 0; i < points.Count; i++)
                sum += points[i].CrossProduct(points[(i + 1) % points.Count]);
            return sum;
        }

        /// <summary>
        /// The solids of the element's geometry that have volume, in model coordinates; with
        /// includeInstances also those inside its geometry instances (family geometry). Empty for
        /// a null element or one without solids.
        /// </summary>
        public static List<Solid> GetSolids(this Element element, bool includeInstances = true)
        {
            var solids = new List<Solid>();
            GeometryElement geometry = element?.get_Geometry(new Options());
            if (geometry != null)
                CollectSolids(geometry, includeInstances, solids);
            return solids;
        }

        private static void CollectSolids(GeometryElement geometry, bool includeInstances, List<Solid> solids)
        {
            foreach (GeometryObject geometryObject in geometry)
            {
                if (geometryObject is Solid solid)
                {
                    if (solid.Faces.Size > 0 && solid.Volume > 0)
                        solids.Add(solid);
                }
                else if (geometryObject is GeometryInstance instance)
                {
                    if (includeInstances)
                        CollectSolids(instance.GetInstanceGeometry(), true, solids);
                }
                else if (geometryObject is GeometryElement nested)
                {
                    CollectSolids(nested, includeInstances, solids);
                }
            }
        }
    }
}
