// Stand-in for the host's curve–curve intersection (Curve.Intersect).
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    internal static class CurveIntersection
    {
        public static SetComparisonResult Intersect(Curve a, Curve b, out IntersectionResultArray results)
        {
            results = new IntersectionResultArray();
            if (a is Line la && b is Line lb) return LineLine(la, lb, results);
            throw new NotSupportedException("The stand-in intersects lines only.");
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
            if (!pa.IsAlmostEqualTo(pb, 1e-6) || !a.IsInside(ta) || !b.IsInside(tb)) return SetComparisonResult.Disjoint;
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
            const double tol = 1e-6;
            if (lo > hi + tol) return SetComparisonResult.Disjoint;
            if (Math.Abs(lo - hi) <= tol)
            {
                results.Add(new IntersectionResult { XYZPoint = a.Origin + a.Direction * lo, Parameter = lo });
                return SetComparisonResult.Overlap;
            }
            bool aInB = a0 >= b0 - tol && a1 <= b1 + tol, bInA = b0 >= a0 - tol && b1 <= a1 + tol;
            if (aInB && bInA) return SetComparisonResult.Equal;
            if (aInB) return SetComparisonResult.Subset;
            if (bInA) return SetComparisonResult.Superset;
            return SetComparisonResult.Overlap;
        }
    }
}
