// Stand-in for the host's geometry of structural framing and column instances: their type's section swept along them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FamilySymbol
    {
        /// <summary>
        /// The section the type carries: Rectangle ("Width" by "Height"), L or InvertedT ("Width"
        /// and "Height" overall, "Web Width", "Flange Height"), Round ("Diameter"); null for none.
        /// </summary>
        internal string Section { get; set; }

        private double Length(string name) => LookupParameter(name)?.AsDouble() ?? 0;

        /// <summary>
        /// The section's outline in its own (u, v) plane, counterclockwise: u across, v up. A
        /// framing section hangs below its line (v from -Height to 0), centred across it; a column
        /// section is centred on its point, u along the hand and v along the facing. The L has its
        /// web on the +u side and its flange at the bottom.
        /// </summary>
        internal IList<Curve> SectionCurves(Func<double, double, XYZ> at)
        {
            double w = Length("Width"), h = Length("Height"), ww = Length("Web Width"), fh = Length("Flange Height");
            double top = Category?.BuiltInCategory == BuiltInCategory.OST_StructuralColumns ? h / 2 : 0, bottom = top - h;
            var uv = new List<(double u, double v)>();
            switch (Section)
            {
                case "Rectangle":
                    uv.AddRange(new[] { (-w / 2, bottom), (w / 2, bottom), (w / 2, top), (-w / 2, top) });
                    break;
                case "L":
                    uv.AddRange(new[] { (-w / 2, bottom), (w / 2, bottom), (w / 2, top), (w / 2 - ww, top), (w / 2 - ww, bottom + fh), (-w / 2, bottom + fh) });
                    break;
                case "InvertedT":
                    uv.AddRange(new[] { (-w / 2, bottom), (w / 2, bottom), (w / 2, bottom + fh), (ww / 2, bottom + fh), (ww / 2, top), (-ww / 2, top), (-ww / 2, bottom + fh), (-w / 2, bottom + fh) });
                    break;
                case "Round":
                    double r = Length("Diameter") / 2;
                    return new List<Curve> { Arc.Create(at(r, 0), at(-r, 0), at(0, r)), Arc.Create(at(-r, 0), at(r, 0), at(0, -r)) };
                default:
                    throw new FormatException($"Unknown section '{Section}' of the type '{Name}'.");
            }
            return uv.Select((p, i) => (Curve)Line.CreateBound(at(p.u, p.v), at(uv[(i + 1) % uv.Count].u, uv[(i + 1) % uv.Count].v))).ToList();
        }
    }

    public partial class FamilyInstance
    {
        /// <summary>
        /// For an instance whose type has a section: one geometry instance, whose symbol geometry
        /// is the section swept in the type's own coordinates (framing along x from its section in
        /// the y-z plane, columns along z from theirs in the x-y plane) for the instance's length,
        /// and whose transform places it: origin at the start of the line (framing) or at the
        /// point on the base level (columns), x along the hand, y along the facing.
        /// </summary>
        internal override IEnumerable<GeometryObject> BuildGeometry(Options options)
        {
            FamilySymbol symbol = Symbol;
            if (symbol?.Section == null) yield break;
            bool column = Category?.BuiltInCategory == BuiltInCategory.OST_StructuralColumns;
            double length;
            XYZ origin;
            if (column)
            {
                length = get_Parameter(BuiltInParameter.INSTANCE_LENGTH_PARAM)?.AsDouble() ?? 0;
                origin = ((LocationPoint)Location).Point;
            }
            else
            {
                Curve line = ((LocationCurve)Location).Curve;
                length = line.Length;
                origin = line.GetEndPoint(0);
            }

            var loop = CurveLoop.Create(symbol.SectionCurves((u, v) => column ? new XYZ(u, v, 0) : new XYZ(0, u, v)));
            Solid solid = GeometryCreationUtilities.CreateExtrusionGeometry(new[] { loop }, column ? XYZ.BasisZ : XYZ.BasisX, length);
            Transform transform = Transform.CreateTranslation(origin);
            transform.BasisX = HandOrientation;
            transform.BasisY = FacingOrientation;
            transform.BasisZ = HandOrientation.CrossProduct(FacingOrientation);
            yield return new GeometryInstance(symbol, new GeometryElement(new GeometryObject[] { solid }), transform);
        }
    }
}
