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
        /// up by its height. Every face refers to the wall. At an end that meets the end of another
        /// wall at an angle, the walls are joined: the later wall of the model runs on through the
        /// corner by half the earlier one's width, and the earlier one stops short by half the later
        /// one's width, at its face.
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
            double extension0 = JoinExtension(line.GetEndPoint(0), along), extension1 = JoinExtension(line.GetEndPoint(1), along);
            start -= along * extension0;
            double length = (line.GetEndPoint(1) - start).DotProduct(along) + extension1;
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
            int index = 0;
            foreach (PlanarFace face in body.PlanarFaces)
                face.Reference = new Reference(Id) { Point = face.Origin, Geometry = face, FaceIndex = index++ };
            yield return body;
        }

        /// <summary>
        /// How far the body runs past the end: back by half the width of a later wall whose end meets
        /// this one at an angle, else on by half the width of such an earlier wall, else 0.
        /// </summary>
        private double JoinExtension(XYZ end, XYZ along)
        {
            var joined = Document.AllElements.OfType<Wall>().Where(w => w.Id != Id && w.Location is LocationCurve c && c.Curve is Line l
                    && (l.GetEndPoint(0).IsAlmostEqualTo(end, 1e-3) || l.GetEndPoint(1).IsAlmostEqualTo(end, 1e-3))
                    && !l.Direction.CrossProduct(along).IsZeroLength()).ToList();
            var later = joined.Where(w => w.Id.IntegerValue > Id.IntegerValue).ToList();
            return later.Count > 0 ? -later.Max(w => w.Width) / 2 : joined.Select(w => w.Width / 2).DefaultIfEmpty(0).Max();
        }

        private static double Length(FamilyInstance insert, string name) =>
            (insert.LookupParameter(name) ?? insert.Symbol?.LookupParameter(name))?.AsDouble() ?? 0;
    }
}
