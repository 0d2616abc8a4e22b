// Stand-in for the host's wall geometry: the wall body with its inserts' openings cut through it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Wall
    {
        /// <summary>
        /// A box centred on the location line, Width thick, from the line's elevation up by the
        /// unconnected height. Each hosted insert with a "Width" and a "Height" (its own or its
        /// type's) cuts a rectangular opening through the whole thickness: centred along the wall
        /// on its location point, from the wall's base plus its "Sill Height" (0 when it has none)
        /// up by its height. Every face refers to the wall.
        /// </summary>
        internal override IEnumerable<GeometryObject> BuildGeometry(Options options)
        {
            if (!(Location is LocationCurve lc) || !(lc.Curve is Line line) || !line.IsBound) yield break;
            double thickness = Width;
            double height = get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM)?.AsDouble() ?? 0;
            if (thickness <= 0 || height <= 0) yield break;

            XYZ start = line.GetEndPoint(0);
            XYZ along = new XYZ(line.Direction.X, line.Direction.Y, 0).Normalize();
            if (along.IsZeroLength()) yield break;
            double length = (line.GetEndPoint(1) - start).DotProduct(along);
            XYZ across = XYZ.BasisZ.CrossProduct(along);
            XYZ up = XYZ.BasisZ;
            double baseZ = start.Z;

            Solid body = Polyhedron.Box(start - across * (thickness / 2), along * length, across * thickness, up * height);
            // Openings that reach an end, the base or the top run on past it, so that no face of the cut lies on a face of the wall.
            const double tol = 1e-6, beyond = 1;
            foreach (FamilyInstance insert in FindInserts(true, false, false, false).Select(Document.GetElement).OfType<FamilyInstance>())
            {
                if (!(insert.Location is LocationPoint lp)) continue;
                double width = Length(insert, "Width"), openingHeight = Length(insert, "Height"), sill = Length(insert, "Sill Height");
                if (width <= 0 || openingHeight <= 0) continue;
                double middle = (lp.Point - start).DotProduct(along);
                double a0 = middle - width / 2, a1 = middle + width / 2, z0 = sill, z1 = sill + openingHeight;
                if (a1 <= tol || a0 >= length - tol || z1 <= tol || z0 >= height - tol) continue;
                if (a0 <= tol) a0 = -beyond;
                if (a1 >= length - tol) a1 = length + beyond;
                if (z0 <= tol) z0 = -beyond;
                if (z1 >= height - tol) z1 = height + beyond;
                Solid cutter = Polyhedron.Box(start + along * a0 - across * (thickness / 2 + beyond) + up * z0,
                    along * (a1 - a0), across * (thickness + 2 * beyond), up * (z1 - z0));
                body = Polyhedron.Boolean(body, cutter, BooleanOperationsType.Difference);
            }
            foreach (PlanarFace face in body.PlanarFaces)
                face.Reference = new Reference(Id) { ElementReferenceType = ReferenceType.REFERENCE_TYPE_SURFACE, Point = face.Origin, Geometry = face };
            yield return body;
        }

        private static double Length(FamilyInstance insert, string name) =>
            (insert.LookupParameter(name) ?? insert.Symbol?.LookupParameter(name))?.AsDouble() ?? 0;
    }
}
