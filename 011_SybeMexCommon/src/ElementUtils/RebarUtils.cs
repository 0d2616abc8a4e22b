using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace SybeMex.ElementUtils
{
    /// <summary>
    /// The run of a bar: up and down, or across.
    /// </summary>
    public enum RebarOrientation
    {
        Vertical,
        Horizontal
    }

    public static class RebarUtils
    {
        /// <summary>
        /// Vertical when the bar's longest curve runs more up than across.
        /// </summary>
        public static RebarOrientation GetRebarOrientation(Rebar rebar)
        {
            Curve longest = Centerline(rebar).OrderByDescending(x => x.Length).First();
            XYZ direction = (longest.GetEndPoint(1) - longest.GetEndPoint(0)).Normalize();
            return Math.Abs(direction.Z) > Math.Sqrt(0.5) ? RebarOrientation.Vertical : RebarOrientation.Horizontal;
        }

        /// <summary>
        /// The bars that share the bar's number: same partition, bar type, shape and bar length.
        /// </summary>
        public static IEnumerable<Element> GetRebarNumber(Document doc, Rebar rebar)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(Rebar)).Cast<Rebar>()
                .Where(x => x.LookupParameter("Partition")?.AsString() == rebar.LookupParameter("Partition")?.AsString()
                            && x.GetTypeId() == rebar.GetTypeId() && x.GetShapeId() == rebar.GetShapeId()
                            && Math.Abs(BarLength(x) - BarLength(rebar)) < 1e-6)
                .ToList();
        }

        private static IList<Curve> Centerline(Rebar rebar) =>
            rebar.GetCenterlineCurves(false, false, false, MultiplanarOption.IncludeOnlyPlanarCurves, 0);

        private static double BarLength(Rebar rebar) => Centerline(rebar).Sum(x => x.Length);
    }
}
