using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using SybeMex.Geometry;
using SybeMex.Geometry.DataClasses;
using SybeMex.Utilities;

namespace SybeMex.GeometryAnalyzer.Analyzers
{
    /// <summary>
    /// Reads the profile of a face (its outer loop and its openings), splits a loop into sides,
    /// and lists what is inserted in a host.
    /// </summary>
    public static class BaseProfileManager
    {
        /// <summary>
        /// Distance under which two points are one point, in feet.
        /// </summary>
        private const double Tolerance = DoubleUtilities.Tolerance;

        /// <summary>
        /// The outer loop of the face as a chain of curves, each starting where the one before it
        /// ends; straight edges that continue one another are joined into one line. Empty for no
        /// face.
        /// </summary>
        public static CurveArray CalculateProfileFromFace(Face face)
        {
            List<List<Curve>> loops = GetLoops(face);
            return loops.Count == 0 ? new CurveArray() : loops[0].GetCurveArray();
        }

        /// <summary>
        /// The inner loops of the face (its openings), each a chain of curves as the face runs it,
        /// with straight edges that continue one another joined into one line. Empty for no face or
        /// a face without openings.
        /// </summary>
        public static List<List<Curve>> CalculateInnerLoopsFromFace(Face face)
        {
            return GetLoops(face).Skip(1).ToList();
        }

        /// <summary>
        /// The ids of the elements inserted in the host: doors, windows, openings and embedded
        /// elements; none for an element that is not a host object.
        /// </summary>
        public static IEnumerable<ElementId> GetHostObjectInserts(Element hostObject)
        {
            return (hostObject as HostObject)?.FindInserts(true, false, true, true).ToList() ?? new List<ElementId>();
        }

        /// <summary>
        /// The closed loop split into sides by the frame (see ProfileCurveModel). A loop of
        /// straight lines is turned, if need be, to run counterclockwise in the frame and starts
        /// at its bottom left; a loop with any other curve keeps only AllCurves, as given.
        /// </summary>
        public static ProfileCurveModel GetProfileCurveModel(CurveArray curveArray, XYZ leftToRight, XYZ bottomToTop)
        {
            var model = new ProfileCurveModel();
            List<Curve> curves = curveArray.Cast<Curve>().ToList();
            if (curves.Count == 0)
                return model;

            if (curves.Any(curve => !(curve is Line)))
            {
                model.AllCurves.AddRange(curves);
                return model;
            }

            XYZ right = leftToRight.Normalize();
            XYZ up = bottomToTop.Normalize();
            UV Flat(XYZ point) => new UV(point.DotProduct(right), point.DotProduct(up));

            if (SignedArea(curves.Select(curve => Flat(curve.GetEndPoint(0))).ToList()) < 0)
                curves = Reversed(curves);

            List<Side> sides = curves.Select(curve => SideOf(curve, right, up)).ToList();

            // Start at the lowest, then leftmost, bottom curve that follows a curve of another side.
            int count = curves.Count;
            int start = Enumerable.Range(0, count)
                .Where(i => sides[i] == Side.Bottom && sides[(i + count - 1) % count] != Side.Bottom)
                .OrderBy(i => Math.Round(Flat(curves[i].GetEndPoint(0)).V / Tolerance))
                .ThenBy(i => Flat(curves[i].GetEndPoint(0)).U)
                .DefaultIfEmpty(0)
                .First();

            for (int k = 0; k < count; k++)
            {
                int i = (start + k) % count;
                model.AllCurves.Add(curves[i]);
                switch (sides[i])
                {
                    case Side.Bottom:
                        model.BottomCurves.Add(curves[i]);
                        break;
                    case Side.Top:
                        model.TopCurves.Add(curves[i]);
                        break;
                    case Side.Left:
                        model.LeftSideCurves.Add(curves[i]);
                        break;
                    default:
                        model.RightSideCurves.Add(curves[i]);
                        break;
                }
            }

            return model;
        }

        /// <summary>
        /// The sides a line of a counterclockwise loop can be on.
        /// </summary>
        private enum Side
        {
            Bottom,
            Top,
            Left,
            Right
        }

        /// <summary>
        /// The side of a line of a loop that runs counterclockwise in the frame: a level line is
        /// at the bottom when it runs left to right (the inside is above it) and at the top when it
        /// runs back; any other line is on the left when it runs down (the inside is on its right)
        /// and on the right when it runs up.
        /// </summary>
        private static Side SideOf(Curve line, XYZ right, XYZ up)
        {
            XYZ direction = line.GetEndPoint(1) - line.GetEndPoint(0);
            double along = direction.DotProduct(right);
            double rise = direction.DotProduct(up);

            if (Math.Abs(rise) <= Tolerance * Math.Max(1, Math.Abs(along)))
                return along > 0 ? Side.Bottom : Side.Top;

            return rise < 0 ? Side.Left : Side.Right;
        }

        /// <summary>
        /// Twice the signed area of the polygon: positive when it runs counterclockwise.
        /// </summary>
        private static double SignedArea(List<UV> points)
        {
            double area = 0;
            for (int i = 0; i < points.Count; i++)
            {
                UV p = points[i], q = points[(i + 1) % points.Count];
                area += p.U * q.V - q.U * p.V;
            }
            return area;
        }

        /// <summary>
        /// The loop run the other way: the curves in reverse order, each reversed.
        /// </summary>
        private static List<Curve> Reversed(List<Curve> curves)
        {
            var reversed = curves.Select(curve => curve.CreateReversed()).ToList();
            reversed.Reverse();
            return reversed;
        }

        /// <summary>
        /// The face's edge loops with the outer loop (the one that encloses the largest area)
        /// first, each with its continuing straight edges joined.
        /// </summary>
        private static List<List<Curve>> GetLoops(Face face)
        {
            if (face == null)
                return new List<List<Curve>>();

            return face.GetEdgesAsCurveLoops()
                .Select(loop => JoinContinuingLines(loop.ToList()))
                .OrderByDescending(loop => EnclosedArea(loop))
                .ToList();
        }

        /// <summary>
        /// The area that the loop encloses.
        /// </summary>
        private static double EnclosedArea(List<Curve> loop)
        {
            return SolidUtilities.AreaVector(loop).GetLength() / 2;
        }

        /// <summary>
        /// The closed loop with each run of straight lines that continue one another (same
        /// direction, end to start) joined into one line.
        /// </summary>
        private static List<Curve> JoinContinuingLines(List<Curve> loop)
        {
            var curves = new List<Curve>(loop);
            bool joined = true;
            while (joined && curves.Count > 1)
            {
                joined = false;
                for (int i = 0; i < curves.Count && curves.Count > 1; i++)
                {
                    int next = (i + 1) % curves.Count;
                    if (curves[i] is Line first && curves[next] is Line second
                        && LineUtils.IsLinesConnected(first, second))
                    {
                        Line line = Line.CreateBound(first.GetEndPoint(0), second.GetEndPoint(1));
                        curves[i] = line;
                        curves.RemoveAt(next);
                        // Joining the last line with the first removed the first, so the joined
                        // line moved one place down; the chain still runs end to start.
                        if (next < i)
                            i--;
                        joined = true;
                    }
                }
            }

            return curves;
        }
    }
}
