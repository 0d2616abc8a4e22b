/*
 * Builds and post-processes Revit reinforcement curve geometry for walls and their openings. The
 * methods place bar seed lines and spacing values, make lines from points and directions, offset
 * and reverse them, and clip them against cutting curves or solids. Where a bar end meets a
 * boundary, the end is bent into a leg. GetBentOrStraightHalfCurveOnPlane or
 * GetBentOrStraightCurveOnPlane produce each bent end, GetBentOrStraightCurves joins the two ends
 * into one bar, and the length and intersection filters then prune the bars. The grouping helpers
 * split nested bar lists into runs by coordinate, plane, length or spacing, and GetCurvesGroupData
 * turns those runs into counts and steps. All methods are static and share no state, but several
 * of them reorder, replace or remove entries in the lists they are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using SybeMex.CollectionExtensions;
using SybeMex.CompoundStructureExtensions.Utilities;
using SybeMex.Geometry;
using SybeMex.Geometry.DataClasses;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.Services;
using SybeMex.Revit.UnitUtilities;
using SybeMex.Utilities;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;

public static class CurveShapeGenerator
{
    /// <summary>
    /// Converts the angle from degrees to radians, for example 90 to π/2. It rotates the curve
    /// about this vector as an axis through the origin and returns the direction of the rotated
    /// copy as VectorUtils.GetVectorOfCurve reports it. Because only a direction is returned, where
    /// the axis passes does not change the result.
    /// </summary>
    public static XYZ GetRotatedDirection(this XYZ vectorToRotateBy, Curve originalDirectionCurve, double degrees)
    {
        var rotationTransform =
            Transform.CreateRotation(vectorToRotateBy, degrees * Math.PI / 180);

        return VectorUtils.GetVectorOfCurve(originalDirectionCurve.CreateTransformed(rotationTransform));
    }

    /// <summary>
    /// Returns one inner list per processed opening, holding the single corner point chosen by side
    /// after it is moved offsetDistance along offsetDirection. Profiles that are null or have no
    /// curves are skipped and add no entry. Undefined and the plain edge sides (Bottom, Top, Left,
    /// Right) add an empty inner list.
    /// </summary>
    public static List<List<XYZ>> GetOpeningsCornerPointsOffsetByCurveSideAndDirection(
        List<ProfileCurveModel> openingsProfiles, double offsetDistance, XYZ offsetDirection, PositionName side)
    {
        //get openings corner points
        var openingsPoints = new List<List<XYZ>>();
        var rectangleProfiles = new List<ProfileCurveModel>();
        var arcProfiles = new List<ProfileCurveModel>();
        for (var i = 0; i < openingsProfiles.Count; i++)
        {
            // A profile with any arc is set apart, so only openings made of non-arc curves reach
            // the corner extraction below.
            if (openingsProfiles[i].AllCurves.Any(x => x is Arc))
                arcProfiles.Add(openingsProfiles[i]);
            else
                rectangleProfiles.Add(openingsProfiles[i]);
        }

        foreach (var rectangleProfile in rectangleProfiles)
        {
            if (rectangleProfile is null || !rectangleProfile.AllCurves.Any())
                continue;
            try
            {
                var points = new List<XYZ>();
                XYZ offsetPoint;
                // Each corner is one end of the first or last curve on one side: the start (end
                // point 0) of a first curve or the end (end point 1) of a last curve. For example,
                // BottomLeft uses the start of the first bottom curve and TopLeft uses the end of
                // the last top curve.
                switch (side)
                {
                    // These cases leave points empty, but the list is still added below, so the
                    // result keeps one entry per processed profile.
                    case PositionName.Undefined:
                        break;
                    case PositionName.BottomLeft:
                        offsetPoint =
                            PointUtils.OffsetPoint(rectangleProfile.BottomCurves.First().GetEndPoint(0), offsetDistance,
                                offsetDirection);
                        points.Add(offsetPoint);

                        break;
                    case PositionName.TopLeft:
                        offsetPoint =
                            PointUtils.OffsetPoint(rectangleProfile.TopCurves.Last().GetEndPoint(1), offsetDistance,
                                offsetDirection);
                        points.Add(offsetPoint);

                        break;
                    case PositionName.TopRight:
                        offsetPoint =
                            PointUtils.OffsetPoint(rectangleProfile.TopCurves.First().GetEndPoint(0), offsetDistance,
                                offsetDirection);
                        points.Add(offsetPoint);

                        break;
                    case PositionName.BottomRight:
                        offsetPoint =
                            PointUtils.OffsetPoint(rectangleProfile.BottomCurves.Last().GetEndPoint(1), offsetDistance,
                                offsetDirection);
                        points.Add(offsetPoint);

                        break;
                    case PositionName.LeftBottom:
                        offsetPoint =
                            PointUtils.OffsetPoint(rectangleProfile.LeftSideCurves.Last().GetEndPoint(1), offsetDistance,
                                offsetDirection);
                        points.Add(offsetPoint);

                        break;
                    case PositionName.LeftTop:
                        offsetPoint =
                            PointUtils.OffsetPoint(rectangleProfile.LeftSideCurves.First().GetEndPoint(0), offsetDistance,
                                offsetDirection);
                        points.Add(offsetPoint);

                        break;
                    case PositionName.RightBottom:
                        offsetPoint =
                            PointUtils.OffsetPoint(rectangleProfile.RightSideCurves.First().GetEndPoint(0), offsetDistance,
                                offsetDirection);
                        points.Add(offsetPoint);

                        break;
                    case PositionName.RightTop:
                        offsetPoint =
                            PointUtils.OffsetPoint(rectangleProfile.RightSideCurves.Last().GetEndPoint(1), offsetDistance,
                                offsetDirection);
                        points.Add(offsetPoint);

                        break;
                    case PositionName.Bottom:
                        break;
                    case PositionName.Top:
                        break;
                    case PositionName.Left:
                        break;
                    case PositionName.Right:
                        break;
                }

                // Every processed profile contributes exactly one list, even an empty one. Callers
                // can therefore pair result entries with the non-arc, non-empty profiles in input
                // order.
                openingsPoints.Add(points);
            }
            catch (InvalidOperationException)
            {
                // First or Last on an empty side-curve collection throws
                // InvalidOperationException. When that happens, every point gathered so far is
                // dropped and the loop stops, so the caller gets either all corners or an empty
                // list.
                openingsPoints = new List<List<XYZ>>();
                break;
            }
        }

        return openingsPoints;
    }

    /// <summary>
    /// Maps a nested list of points to a nested list of curves with the same shape. Each point
    /// becomes one curve from CurveUtils.GetCurveFromMidPointByDirection, using the same length and
    /// direction for all of them.
    /// </summary>
    public static List<List<Curve>> GetCurvesFromMidPointByDirection(List<List<XYZ>> curvesMidPoints, double curveLength,
        XYZ curveDirection)
    {
        var curvesLengthenedByDirection = new List<List<Curve>>();
        foreach (var barStartPoints in curvesMidPoints)
        {
            var barCurves = new List<Curve>();
            foreach (var barMidPoint in barStartPoints)
            {
                var curve = CurveUtils.GetCurveFromMidPointByDirection(barMidPoint, curveLength, curveDirection);
                barCurves.Add(curve);
            }

            curvesLengthenedByDirection.Add(barCurves);
        }

        return curvesLengthenedByDirection;
    }

    /// <summary>
    /// Same shape-preserving mapping as GetCurvesFromMidPointByDirection, but each curve is built
    /// by CurveUtils.GetCurveFromPointByDirection from the given point. Only the inner variable
    /// name still speaks of a midpoint.
    /// </summary>
    public static List<List<Curve>> GetCurvesFromPointByDirection(List<List<XYZ>> curvesPoints, double curveLength,
        XYZ curveDirection)
    {
        var curvesLengthenedByDirection = new List<List<Curve>>();
        foreach (var barStartPoints in curvesPoints)
        {
            var barCurves = new List<Curve>();
            foreach (var barMidPoint in barStartPoints)
            {
                var curve = CurveUtils.GetCurveFromPointByDirection(barMidPoint, curveLength, curveDirection);
                barCurves.Add(curve);
            }

            curvesLengthenedByDirection.Add(barCurves);
        }

        return curvesLengthenedByDirection;
    }

    /// <summary>
    /// Pairs startPoints[j][i] with endPoints[j][i] by index. endPoints must be at least as large
    /// as startPoints at every level, or the List indexer throws ArgumentOutOfRangeException.
    /// </summary>
    public static List<List<Curve>> GetLengthenedCurvesFromTwoPoints(List<List<XYZ>> startPoints,
        List<List<XYZ>> endPoints, double lengthenStart, double lengthenEnd)
    {
        var curvesLengthenedByDirection = new List<List<Curve>>();
        for (var j = 0; j < startPoints.Count; j++)
        {
            var barCurves = new List<Curve>();
            for (var i = 0; i < startPoints[j].Count; i++)
            {
                // The straight line between the pair is extended by lengthenStart at its start and
                // lengthenEnd at its end through CurveUtils.LenthenCurve.
                var curveLine = LineUtils.NewLine(startPoints[j][i], endPoints[j][i]);
                var curve = CurveUtils.LenthenCurve(curveLine, lengthenStart, lengthenEnd);
                barCurves.Add(curve);
            }

            curvesLengthenedByDirection.Add(barCurves);
        }

        return curvesLengthenedByDirection;
    }

    /// <summary>
    /// Translates the curve by direction multiplied by offsetDistance. The direction is not
    /// normalized here, so the distance moved scales with its length: direction (0,2,0) with
    /// distance 1.5 moves the curve 3 along Y.
    /// </summary>
    public static Curve OffsetCurveByDirection(this Curve curve, XYZ direction, double offsetDistance)
    {
        var offsetTransform = Transform.CreateTranslation(direction * offsetDistance);
        try
        {
            return curve.CreateTransformed(offsetTransform);
        }
        catch (Exception e)
        {
            // Any failure returns the input curve unchanged. Callers cannot tell a failed offset
            // from an offset of zero, and every offset helper below inherits this behavior.
            return curve;
        }
    }

    /// <summary>
    /// Keeps the outer and inner list shape and runs the single-list overload on each inner list.
    /// </summary>
    public static List<List<Curve>> OffsetReversedCurvesByDirection(List<List<Curve>> curves, XYZ direction,
        double offsetDistance)
    {
        var offsetCurves = new List<List<Curve>>();
        foreach (var curve in curves) offsetCurves.Add(OffsetReversedCurvesByDirection(curve, direction, offsetDistance));

        return offsetCurves;
    }

    /// <summary>
    /// Each curve is moved first and then reversed. The reversed copy starts where the moved curve
    /// ended, so bars built from it run the opposite way.
    /// </summary>
    public static List<Curve> OffsetReversedCurvesByDirection(List<Curve> curves, XYZ direction, double offsetDistance)
    {
        var offsetCurves = new List<Curve>();
        foreach (var curve in curves)
        {
            var newCurve = OffsetCurveByDirection(curve, direction, offsetDistance);
            offsetCurves.Add(newCurve.CreateReversed());
        }

        return offsetCurves;
    }

    /// <summary>
    /// Stops at the first curve that IntersectionUtils reports as intersecting. An empty
    /// checkCurves list gives false.
    /// </summary>
    public static bool CheckIfCurveIsIntersecting(Curve curve, List<Curve> checkCurves)
    {
        foreach (var checkCurve in checkCurves)
        {
            var isIntersecting = IntersectionUtils.IsCurvesIntersectingInAnyWay(curve, checkCurve);
            if (isIntersecting) return isIntersecting;
        }

        return false;
    }

    /// <summary>
    /// Only the first curve of each inner list is tested, so every inner list of originalCurves
    /// must hold at least one curve. Each result list holds the hit points in cuttingCurves order,
    /// and a cutting curve with no hit adds nothing.
    /// </summary>
    public static List<List<XYZ>> GetCurvesIntersectionPoints(List<List<Curve>> originalCurves,
        List<Curve> cuttingCurves)
    {
        var intersectPoints = new List<List<XYZ>>();
        foreach (var curves in originalCurves)
        {
            var intersectPointsOfOneCurve = new List<XYZ>();
            foreach (var curve in cuttingCurves)
            {
                var intersectPoint = IntersectionUtils.GetIntersectPointFirst(curves[0], curve);
                if (intersectPoint != null) intersectPointsOfOneCurve.Add(intersectPoint);
            }

            intersectPoints.Add(intersectPointsOfOneCurve);
        }

        return intersectPoints;
    }

    /// <summary>
    /// Tests only the half of the curve on the chosen side. The test line runs from the midpoint of
    /// the two endpoints out to the chosen end, so its start is the middle of the bar.
    /// </summary>
    public static Tuple<Dictionary<XYZ, Curve>, Curve> GetIntersectionPointsWithCurvesFromHalfCurve(
        Curve originalCurve, List<Curve> cuttingCurves, CurvePartName curveStartOrEnd)
    {
        var pointsCurves = new Dictionary<XYZ, Curve>();
        // Taken from the two endpoints, this is the chord midpoint, which is the curve midpoint
        // only for a straight line.
        var halfCurveEndPoint = PointUtils.GetMiddlePoint(originalCurve.GetEndPoint(0), originalCurve.GetEndPoint(1));
        var halfCurveStartPoint = curveStartOrEnd == CurvePartName.Start
            ? originalCurve.GetEndPoint(0)
            : originalCurve.GetEndPoint(1);
        // The half line starts at the middle point, so GetEndPoint(0) below is the middle and
        // GetEndPoint(1) is the bar end.
        var halfCurve = LineUtils.NewLine(halfCurveEndPoint, halfCurveStartPoint);
        foreach (var curve in cuttingCurves)
        {
            var intersectPoint = IntersectionUtils.GetIntersectPointFirst(halfCurve, curve);
            if (intersectPoint != null) pointsCurves.Add(intersectPoint, curve);
        }

        // Hits are rebuilt in order of distance from the middle of the bar. Callers take First()
        // as the hit nearest the middle, which is the first boundary the bar meets going outward.
        pointsCurves = pointsCurves.OrderBy(x => PointUtils.GetDistance(x.Key, halfCurve.GetEndPoint(0)))
            .ToDictionary(a => a.Key, b => b.Value);

        return new Tuple<Dictionary<XYZ, Curve>, Curve>(pointsCurves, halfCurve);
    }

    /// <summary>
    /// Unlike the half-curve version, the whole curve is tested. For End the curve is used as
    /// given. For Start it is reversed, so its GetEndPoint(0) is the original end and hits are
    /// measured from there.
    /// </summary>
    public static Tuple<Dictionary<XYZ, Curve>, Curve> GetIntersectionPointsWithCurves(Curve originalCurve,
        List<Curve> cuttingCurves, CurvePartName curveStartOrEnd)
    {
        var pointsCurves = new Dictionary<XYZ, Curve>();
        var checkCurve = curveStartOrEnd == CurvePartName.End ? originalCurve : originalCurve.CreateReversed();
        foreach (var curve in cuttingCurves)
        {
            var intersectPoint = IntersectionUtils.GetIntersectPointFirst(checkCurve, curve);
            if (intersectPoint is not null)
                try
                {
                    // The length is not used. Building the line is itself the test: a hit whose
                    // line from the check start cannot be built is skipped by the empty catch, as
                    // is any hit that Add rejects.
                    var checkLine = LineUtils.NewLine(checkCurve.GetEndPoint(0), intersectPoint).Length;
                    pointsCurves.Add(intersectPoint, curve);
                }
                catch (Exception e)
                {
                }
        }

        // Sorted by distance from the start of the check curve, so First() is the hit nearest that
        // start.
        pointsCurves = pointsCurves.OrderBy(x => PointUtils.GetDistance(x.Key, checkCurve.GetEndPoint(0)))
            .ToDictionary(a => a.Key, b => b.Value);

        return new Tuple<Dictionary<XYZ, Curve>, Curve>(pointsCurves, checkCurve);
    }

    /// <summary>
    /// Returns an empty list, one curve, or two curves: the straight half from the bar middle to
    /// the nearest boundary hit, then an optional bent leg starting at that hit. With no hit, the
    /// whole half line from the middle to the chosen end is returned. GetBentOrStraightCurves
    /// depends on curve [0] ending at the hit point and on any leg starting there.
    /// </summary>
    public static List<Curve> GetBentOrStraightHalfCurveOnPlane(Curve originalCurve, CurvePartName curveStartOrEnd,
        List<Curve> cuttingCurves, List<Curve> checkPerimeter, WallDataCollector elementData, RebarBarType rebarBarType,
        double planeDistance, bool bendCurve = true)
    {
        // The two diagonal directions are used only to tell whether the bar itself runs
        // diagonally, either way round.
        var wallNorthWestDirection = elementData.NorthWestDirection;
        var wallSouthWestDirection = elementData.SouthWestDirection;
        var wallNormal = elementData.WallNormal;

        // Closed perimeter and opening curves on the bar plane from elementData. They act as a
        // second obstacle set that a bent leg must not cross.
        var offsetClosedCurves = elementData.GetPerimeterAndOpeningsOffsetClosedCurvesOnPlane(0, planeDistance);
        var originalCurveMidPoint =
            PointUtils.GetMiddlePoint(originalCurve.GetEndPoint(0), originalCurve.GetEndPoint(1));

        //get intersecting points with left or right curves (half or full curve)
        var (pointsCurves, halfOrFullCurve) =
            GetIntersectionPointsWithCurvesFromHalfCurve(originalCurve, cuttingCurves, curveStartOrEnd);

        var curves = new List<Curve>();


        //if there's at least 1 intersection point => bend bar
        if (pointsCurves.Count != 0)
        {
            // The hit nearest the bar middle, because the dictionary is ordered by distance from
            // the half line's start.
            var intersectPoint = pointsCurves.First().Key;
            Curve startCurve;
            try
            {
                // If the hit lies on the middle point, the line cannot be built, the catch turns
                // startCurve into null, and only the tail below can be returned.
                startCurve = LineUtils.NewLine(originalCurveMidPoint, intersectPoint);
            }
            catch (ArgumentsInconsistentException e)
            {
                startCurve = null;
            }

            Curve stirrupSpecialEndCurve;
            try
            {
                // The tail runs from the hit out to the original bar end. Its length becomes the
                // leg length: on a half line of 2.0 with the hit 1.5 from the middle, both
                // candidate legs are 0.5 long.
                stirrupSpecialEndCurve = LineUtils.NewLine(intersectPoint, halfOrFullCurve.GetEndPoint(1));
                if (startCurve is null)
                {
                    curves.Add(stirrupSpecialEndCurve);
                    return curves;
                }
            }
            catch (ArgumentsInconsistentException e)
            {
                if (startCurve is not null)
                    curves.Add(startCurve);
                return curves;
            }

            //do not bend bar
            if (!bendCurve)
            {
                // With bending turned off, the bar simply stops at the first boundary hit.
                if (startCurve is not null)
                    curves.Add(startCurve);
                return curves;
            }

            // The two candidate legs leave the hit point along the hit boundary curve's direction
            // and along its opposite, so the bar turns to follow that boundary.
            var pointsCurveVector = VectorUtils.GetVectorOfCurve(pointsCurves.First().Value);
            var bendPoint = PointUtils.OffsetPoint(intersectPoint, stirrupSpecialEndCurve.Length, pointsCurveVector);
            var bendPointNegative =
                PointUtils.OffsetPoint(intersectPoint, stirrupSpecialEndCurve.Length, pointsCurveVector.Negate());
            var angleCurve1 = LineUtils.NewLine(intersectPoint, bendPoint);
            var angleCurve2 = LineUtils.NewLine(intersectPoint, bendPointNegative);

            var originalCurveVector = VectorUtils.GetVectorOfCurve(originalCurve);
            var startCurveVector = VectorUtils.GetVectorOfCurve(startCurve);
            var angleCurve1Vector = VectorUtils.GetVectorOfCurve(angleCurve1);

            //check bar angle
            var angle = startCurveVector.AngleOnPlaneTo(angleCurve1Vector, wallNormal);
            // True when the bar runs along either diagonal direction, in either sense.
            var isVectorsEqualAnySide = false;
            if (VectorUtils.IsVectorsEqualAnySide(originalCurveVector, wallNorthWestDirection) ||
                VectorUtils.IsVectorsEqualAnySide(originalCurveVector, wallSouthWestDirection))
                isVectorsEqualAnySide = true;
            var anglePositive = false;
            if (angle < Math.PI / 2 || 2 * Math.PI - angle < Math.PI / 2 || angle == Math.PI / 2)
                anglePositive = true;

            //check if bend curves are intersecting anywhere
            var isAngleCurveIntersecting = CheckIfCurveIsIntersecting(angleCurve1, checkPerimeter);
            var isAngleCurve2Intersecting = CheckIfCurveIsIntersecting(angleCurve2, checkPerimeter);
            var isOffsetCurveIntersecting = CheckIfCurveIsIntersecting(angleCurve1, offsetClosedCurves);
            var isOffset2CurveIntersecting = CheckIfCurveIsIntersecting(angleCurve2, offsetClosedCurves);

            // When the angle passes and the bar is diagonal or this is the start half, the first
            // leg is preferred. Otherwise the second leg is tried first. Either way the other leg
            // is the fallback.
            if (isVectorsEqualAnySide && anglePositive ||
                curveStartOrEnd == CurvePartName.Start && anglePositive)
            {
                // A leg must also be longer than 0.6 times the bar type's standard bend diameter.
                // With a bend diameter of 0.1, a leg of 0.05 is rejected and one of 0.07 is
                // accepted.
                if (!isAngleCurveIntersecting && !isOffsetCurveIntersecting &&
                    angleCurve1.Length > rebarBarType.StandardBendDiameter * 0.6)
                {
                    curves.Add(startCurve);
                    curves.Add(angleCurve1);
                }
                else if (!isAngleCurve2Intersecting && !isOffset2CurveIntersecting &&
                         angleCurve2.Length > rebarBarType.StandardBendDiameter * 0.6)
                {
                    curves.Add(startCurve);
                    curves.Add(angleCurve2);
                }
                else
                {
                    // Neither leg fits, so the bar keeps only its straight part up to the
                    // boundary.
                    curves.Add(startCurve);
                }
            }
            else
            {
                if (!isAngleCurve2Intersecting && !isOffset2CurveIntersecting &&
                    angleCurve2.Length > rebarBarType.StandardBendDiameter * 0.6)
                {
                    curves.Add(startCurve);
                    curves.Add(angleCurve2);
                }
                else if (!isAngleCurveIntersecting && !isOffsetCurveIntersecting &&
                         angleCurve1.Length > rebarBarType.StandardBendDiameter * 0.6)
                {
                    curves.Add(startCurve);
                    curves.Add(angleCurve1);
                }
                else
                {
                    curves.Add(startCurve);
                }
            }
        }
        else
        {
            // With no boundary hit, the unbent half line from the middle to the bar end is
            // returned.
            curves.Add(halfOrFullCurve);
        }

        return curves;
    }

    /// <summary>
    /// Whole-curve counterpart of GetBentOrStraightHalfCurveOnPlane. The straight part runs from
    /// the start of the check curve to the nearest hit, with the same leg candidates and the same
    /// leg rules. The leg preference differs: the first leg is preferred only for the End side when
    /// the angle check passes.
    /// </summary>
    public static List<Curve> GetBentOrStraightCurveOnPlane(Curve originalCurve, CurvePartName curveStartOrEnd,
        List<Curve> cuttingCurves, List<Curve> checkPerimeter, WallDataCollector elementData, RebarBarType rebarBarType,
        double planeDistance)
    {
        var wallNormal = elementData.WallNormal;

        var offsetClosedCurves = elementData.GetPerimeterAndOpeningsOffsetClosedCurvesOnPlane(0, planeDistance);

        //get intersecting points with properly left or right curves
        var (pointsCurves, properCurve) =
            GetIntersectionPointsWithCurves(originalCurve, cuttingCurves, curveStartOrEnd);

        var curves = new List<Curve>();

        //if there's at least 1 intersection point => bend bar
        if (pointsCurves.Count != 0)
        {
            var intersectPoint = pointsCurves.First().Key;
            Curve startCurve;
            try
            {
                // The check curve is reversed for Start, so for Start this straight part begins at
                // the original bar end and not at the original start.
                startCurve = LineUtils.NewLine(properCurve.GetEndPoint(0), intersectPoint);
            }
            catch (ArgumentsInconsistentException e)
            {
                startCurve = null;
            }

            Curve stirrupSpecialEndCurve;
            try
            {
                // The tail from the hit to the end of the check curve fixes the length of both
                // candidate legs, as in the half-curve version.
                stirrupSpecialEndCurve = LineUtils.NewLine(intersectPoint, properCurve.GetEndPoint(1));
                if (startCurve is null)
                {
                    curves.Add(stirrupSpecialEndCurve);
                    return curves;
                }
            }
            catch (ArgumentsInconsistentException e)
            {
                if (startCurve is not null)
                    curves.Add(startCurve);
                return curves;
            }

            var pointsCurveVector = VectorUtils.GetVectorOfCurve(pointsCurves.First().Value);

            var bendPoint = PointUtils.OffsetPoint(intersectPoint, stirrupSpecialEndCurve.Length, pointsCurveVector);
            var bendPointNegative =
                PointUtils.OffsetPoint(intersectPoint, stirrupSpecialEndCurve.Length, pointsCurveVector.Negate());
            var angleCurve1 = LineUtils.NewLine(intersectPoint, bendPoint);
            var angleCurve2 = LineUtils.NewLine(intersectPoint, bendPointNegative);

            //angle check
            var startCurveVector = VectorUtils.GetVectorOfCurve(startCurve);
            var angleCurveVector = VectorUtils.GetVectorOfCurve(angleCurve1);
            var angle = startCurveVector.AngleOnPlaneTo(angleCurveVector, wallNormal);
            var anglePositive = false;
            if (angle < Math.PI / 2 || 2 * Math.PI - angle < Math.PI / 2 || angle == Math.PI / 2)
                anglePositive = true;

            var isStirrupIntersecting = CheckIfCurveIsIntersecting(angleCurve1, checkPerimeter);
            var isStirrupSecondIntersecting = CheckIfCurveIsIntersecting(angleCurve2, checkPerimeter);
            var isStirrupDecreaseIntersecting = CheckIfCurveIsIntersecting(angleCurve1, offsetClosedCurves);
            var isStirrupDecreaseSecondIntersecting = CheckIfCurveIsIntersecting(angleCurve2, offsetClosedCurves);

            // Only this combination puts the first leg first. Every other case tries the second
            // leg before the first.
            if (curveStartOrEnd == CurvePartName.End && anglePositive)
            {
                if (!isStirrupIntersecting && !isStirrupDecreaseIntersecting &&
                    angleCurve1.Length > rebarBarType.StandardBendDiameter * 0.6)
                {
                    curves.Add(startCurve);
                    curves.Add(angleCurve1);
                }
                else if (!isStirrupSecondIntersecting && !isStirrupDecreaseSecondIntersecting &&
                         angleCurve2.Length > rebarBarType.StandardBendDiameter * 0.6)
                {
                    curves.Add(startCurve);
                    curves.Add(angleCurve2);
                }
                else
                {
                    curves.Add(startCurve);
                }
            }
            else
            {
                if (!isStirrupSecondIntersecting && !isStirrupDecreaseSecondIntersecting &&
                    angleCurve2.Length > rebarBarType.StandardBendDiameter * 0.6)
                {
                    curves.Add(startCurve);
                    curves.Add(angleCurve2);
                }
                else if (!isStirrupIntersecting && !isStirrupDecreaseIntersecting &&
                         angleCurve1.Length > rebarBarType.StandardBendDiameter * 0.6)
                {
                    curves.Add(startCurve);
                    curves.Add(angleCurve1);
                }
                else
                {
                    curves.Add(startCurve);
                }
            }
        }
        else
        {
            curves.Add(properCurve);
        }

        // Results that reach this point for Start were built on the reversed curve, so they are
        // turned back. Each curve is reversed and the pair swapped, so [hit→leg tip, start→hit]
        // style output becomes a chain running from the leg tip through the hit. The early returns
        // above hand back their curves in check-curve direction.
        if (curveStartOrEnd == CurvePartName.Start)
        {
            if (curves.Count > 1)
            {
                // Trace: with straight part P1→H and leg H→B, the output becomes [B→H, H→P1].
                var curve1 = curves[0].CreateReversed();
                var curve2 = curves[1].CreateReversed();
                curves.Clear();
                curves.Add(curve2);
                curves.Add(curve1);
            }
            else
            {
                curves[0] = curves[0].CreateReversed();
            }
        }

        return curves;
    }

    /// <summary>
    /// Joins per-bar start and end results from GetBentOrStraightHalfCurveOnPlane into one chain.
    /// The middle line runs from the end of the start result's curve [0] to the end of the end
    /// result's curve [0]. A start leg is rebuilt reversed so the chain runs leg tip → middle → end
    /// leg. Each inner list must hold one or two curves, and bentAtEndCurves needs an entry for
    /// every index of bentAtStartCurves.
    /// </summary>
    public static List<List<Curve>> GetBentOrStraightCurves(List<List<Curve>> bentAtStartCurves,
        List<List<Curve>> bentAtEndCurves)
    {
        List<List<Curve>> curves = new();
        for (var i = 0; i < bentAtStartCurves.Count; i++)
        {
            var curvesPerPoint = new List<Curve>();
            // Trace for two legs: start [M→Hs, Hs→Bs] and end [M→He, He→Be] give [Bs→Hs, Hs→He,
            // He→Be].
            if (bentAtStartCurves[i].Count == 2 && bentAtEndCurves[i].Count == 2)
            {
                var startCurve1 =
                    LineUtils.NewLine(bentAtStartCurves[i][1].GetEndPoint(1), bentAtStartCurves[i][1].GetEndPoint(0));
                var middleCurve =
                    LineUtils.NewLine(bentAtStartCurves[i][0].GetEndPoint(1), bentAtEndCurves[i][0].GetEndPoint(1));
                var endCurve = bentAtEndCurves[i][1];

                curvesPerPoint.Add(startCurve1);
                curvesPerPoint.Add(middleCurve);
                curvesPerPoint.Add(endCurve);
            }
            else if (bentAtStartCurves[i].Count == 1 && bentAtEndCurves[i].Count == 2)
            {
                // Only the end is bent: the chain is the middle line followed by the end leg as
                // given.
                var middleCurve =
                    LineUtils.NewLine(bentAtStartCurves[i][0].GetEndPoint(1), bentAtEndCurves[i][0].GetEndPoint(1));
                var endCurve = bentAtEndCurves[i][1];

                curvesPerPoint.Add(middleCurve);
                curvesPerPoint.Add(endCurve);
            }
            else if (bentAtStartCurves[i].Count == 2 && bentAtEndCurves[i].Count == 1)
            {
                var startCurve1 =
                    LineUtils.NewLine(bentAtStartCurves[i][1].GetEndPoint(1), bentAtStartCurves[i][1].GetEndPoint(0));
                var middleCurve =
                    LineUtils.NewLine(bentAtStartCurves[i][0].GetEndPoint(1), bentAtEndCurves[i][0].GetEndPoint(1));

                curvesPerPoint.Add(startCurve1);
                curvesPerPoint.Add(middleCurve);
            }
            else
            {
                // Neither end is bent (one curve each), so the bar is the single line between the
                // two half ends.
                var middleCurve =
                    LineUtils.NewLine(bentAtStartCurves[i][0].GetEndPoint(1), bentAtEndCurves[i][0].GetEndPoint(1));
                curvesPerPoint.Add(middleCurve);
            }

            curves.Add(curvesPerPoint);
        }

        return curves;
    }

    /// <summary>
    /// Same joining as GetBentOrStraightCurves, applied to every bar of every opening. The outer
    /// and inner list shape of openingsBentAtStartCurves is kept.
    /// </summary>
    public static List<List<List<Curve>>> GetOpeningsBentOrStraightCurves(
        List<List<List<Curve>>> openingsBentAtStartCurves, List<List<List<Curve>>> openingsBentAtEndCurves)
    {
        List<List<List<Curve>>> curves = new();
        for (var i = 0; i < openingsBentAtStartCurves.Count; i++)
        {
            var opCurves = new List<List<Curve>>();
            for (var j = 0; j < openingsBentAtStartCurves[i].Count; j++)
            {
                var curvesPerPoint = new List<Curve>();
                // Both ends are bent, so the start leg is rebuilt in reverse and the chain goes
                // start leg tip, middle, end leg.
                if (openingsBentAtStartCurves[i][j].Count == 2 && openingsBentAtEndCurves[i][j].Count == 2)
                {
                    var startCurve1 = LineUtils.NewLine(openingsBentAtStartCurves[i][j][1].GetEndPoint(1),
                        openingsBentAtStartCurves[i][j][1].GetEndPoint(0));
                    var middleCurve = LineUtils.NewLine(openingsBentAtStartCurves[i][j][0].GetEndPoint(1),
                        openingsBentAtEndCurves[i][j][0].GetEndPoint(1));
                    var endCurve = openingsBentAtEndCurves[i][j][1];

                    curvesPerPoint.Add(startCurve1);
                    curvesPerPoint.Add(middleCurve);
                    curvesPerPoint.Add(endCurve);
                }
                else if (openingsBentAtStartCurves[i][j].Count == 1 && openingsBentAtEndCurves[i][j].Count == 2)
                {
                    var middleCurve = LineUtils.NewLine(openingsBentAtStartCurves[i][j][0].GetEndPoint(1),
                        openingsBentAtEndCurves[i][j][0].GetEndPoint(1));
                    var endCurve =
                        openingsBentAtEndCurves[i][j][1];

                    curvesPerPoint.Add(middleCurve);
                    curvesPerPoint.Add(endCurve);
                }
                else if (openingsBentAtStartCurves[i][j].Count == 2 && openingsBentAtEndCurves[i][j].Count == 1)
                {
                    var startCurve1 = LineUtils.NewLine(openingsBentAtStartCurves[i][j][1].GetEndPoint(1),
                        openingsBentAtStartCurves[i][j][1].GetEndPoint(0));
                    var middleCurve = LineUtils.NewLine(openingsBentAtStartCurves[i][j][0].GetEndPoint(1),
                        openingsBentAtEndCurves[i][j][0].GetEndPoint(1));

                    curvesPerPoint.Add(startCurve1);
                    curvesPerPoint.Add(middleCurve);
                }
                else
                {
                    var middleCurve = LineUtils.NewLine(openingsBentAtStartCurves[i][j][0].GetEndPoint(1),
                        openingsBentAtEndCurves[i][j][0].GetEndPoint(1));
                    curvesPerPoint.Add(middleCurve);
                }

                opCurves.Add(curvesPerPoint);
            }

            curves.Add(opCurves);
        }


        return curves;
    }

    /// <summary>
    /// Offsets every curve by the same vector and returns a new list of the same length. A curve
    /// that fails to offset comes back unchanged, as in OffsetCurveByDirection.
    /// </summary>
    public static List<Curve> GetCurvesOffsetByDirection(this List<Curve> originalCurve, double offsetDistance, XYZ direction)
    {
        var offsetCurves = new List<Curve>();
        foreach (var curve in originalCurve)
        {
            var offsetCurve = OffsetCurveByDirection(curve, direction, offsetDistance);
            offsetCurves.Add(offsetCurve);
        }

        return offsetCurves;
    }

    /// <summary>
    /// Two-level version: each bar's curves move together, so the shape of each bar is kept.
    /// </summary>
    public static List<List<Curve>> GetCurvesOffsetByDirection(this List<List<Curve>> originalCurves, double offsetDistance,
        XYZ direction)
    {
        var offsetCurves = new List<List<Curve>>();
        foreach (var originalCurve in originalCurves)
        {
            var offsetCurve = new List<Curve>();
            foreach (var curve in originalCurve)
            {
                var offsetCurve1 = OffsetCurveByDirection(curve, direction, offsetDistance);
                offsetCurve.Add(offsetCurve1);
            }

            offsetCurves.Add(offsetCurve);
        }

        return offsetCurves;
    }

    /// <summary>
    /// Three-level version for per-opening groups of bars. Every curve moves by the same vector,
    /// and all three nesting levels are kept.
    /// </summary>
    public static List<List<List<Curve>>> GetCurvesOffsetByDirection(this List<List<List<Curve>>> originalCurves,
        double offsetDistance, XYZ direction)
    {
        var offsetCurves = new List<List<List<Curve>>>();
        foreach (var originalCurve in originalCurves)
        {
            var offsetCurvesPerBar = new List<List<Curve>>();
            foreach (var originalCurvePerBar in originalCurve)
            {
                var offsetCurvePerBar = new List<Curve>();
                foreach (var curve in originalCurvePerBar)
                {
                    var offsetCurve1 = OffsetCurveByDirection(curve, direction, offsetDistance);
                    offsetCurvePerBar.Add(offsetCurve1);
                }

                offsetCurvesPerBar.Add(offsetCurvePerBar);
            }

            offsetCurves.Add(offsetCurvesPerBar);
        }

        return offsetCurves;
    }

    /// <summary>
    /// Same operation as the two-level GetCurvesOffsetByDirection, applied to the U-shaped bars
    /// around openings.
    /// </summary>
    public static List<List<Curve>> GetOpeningsUOCurvesOffsetByDirection(this List<List<Curve>> uOCurves,
        double offsetDistance, XYZ direction)
    {
        var offsetCurves = new List<List<Curve>>();
        foreach (var originalCurve in uOCurves)
        {
            var offsetCurve = new List<Curve>();
            foreach (var curve in originalCurve)
            {
                var offsetCurve1 = OffsetCurveByDirection(curve, direction, offsetDistance);
                offsetCurve.Add(offsetCurve1);
            }

            offsetCurves.Add(offsetCurve);
        }

        return offsetCurves;
    }

    /// <summary>
    /// Turns each U bar around an opening into a four-curve closed shape, using the first
    /// intersection point found for that bar. Each U bar needs at least two curves. An entry with
    /// no intersection points adds an empty list. An entry that throws is skipped entirely, so the
    /// output can be shorter than the input for that opening. The first and last curves are
    /// extended by half the bar diameter: with a diameter of 0.04, each is extended by 0.02.
    /// </summary>
    public static List<List<List<Curve>>> GetOpeningMultipleOShapeCurves(List<List<List<Curve>>> openUCurves,
        List<List<List<XYZ>>> openUIntersectPoints,
        XYZ wallHorDirection, XYZ wallVerDirection, double barDiameter)
    {
        var openingsShapeCurves = new List<List<List<Curve>>>();
        for (var i = 0; i < openUCurves.Count; i++)
        {
            var openShape = new List<List<Curve>>();
            for (var j = 0; j < openUCurves[i].Count; j++)
                try
                {
                    var shapeCurve = new List<Curve>();
                    // Only the first intersection point of each U bar is used.
                    if (openUIntersectPoints[i][j].Count != 0)
                    {
                        var intersectPoint = openUIntersectPoints[i][j][0];
                        // The branch depends on which way the U bar's first curve points. Along
                        // the wall's negative vertical or positive horizontal direction, the shape
                        // is built from the end of that curve toward the hit. Otherwise it is
                        // built from the hit toward that end.
                        if (VectorUtils.IsVectorsEqual(VectorUtils.GetVectorOfCurve(openUCurves[i][j][0]),
                                wallVerDirection.Negate()) || VectorUtils.IsVectorsEqual(
                                VectorUtils.GetVectorOfCurve(openUCurves[i][j][0]), wallHorDirection))
                        {
                            //create first line
                            var line1 = LineUtils.NewLine(openUCurves[i][j][0].GetEndPoint(1), intersectPoint);

                            //create second line and reverse it
                            var shapeCurvesOffset = OffsetCurveByDirection(line1,
                                VectorUtils.GetVectorOfCurve(openUCurves[i][j][1]), openUCurves[i][j][1].Length);
                            // The copy of the first line is moved by the second U curve's full
                            // length along that curve's direction. This puts it on the far side of
                            // the shape, and reversing it keeps the chain running one way.
                            var reversedShapeCurvesOffset = shapeCurvesOffset.CreateReversed();

                            //create third curve
                            var line3 = LineUtils.NewLine(intersectPoint,
                                reversedShapeCurvesOffset.GetEndPoint(0));

                            //reverse the last curve
                            var reversedOpenUCurves = openUCurves[i][j][1].CreateReversed();

                            //lengthen first curve
                            var shape1Curve = CurveUtils.LenthenCurve(line1, barDiameter / 2, 0);

                            //lengthen the last curve
                            var shape2Curve =
                                CurveUtils.LenthenCurve(reversedOpenUCurves, 0, barDiameter / 2);


                            // Order: first line extended at its start, the connector from the hit,
                            // the moved copy, then the reversed second U curve extended at its
                            // end.
                            shapeCurve.Add(shape1Curve);
                            shapeCurve.Add(line3);
                            shapeCurve.Add(reversedShapeCurvesOffset);
                            shapeCurve.Add(shape2Curve);
                        }
                        else
                        {
                            //create first curve
                            var line1 = LineUtils.NewLine(intersectPoint, openUCurves[i][j][0].GetEndPoint(1));

                            //create second curve and reverse it
                            var shapeCurvesOffset = OffsetCurveByDirection(line1,
                                VectorUtils.GetVectorOfCurve(openUCurves[i][j][1]), openUCurves[i][j][1].Length);
                            var reversedShapeCurvesOffset = shapeCurvesOffset.CreateReversed();

                            //create third curve
                            var line3 = LineUtils.NewLine(reversedShapeCurvesOffset.GetEndPoint(1), intersectPoint);

                            //lengthen the first curve
                            var shape1Curve = CurveUtils.LenthenCurve(line1, barDiameter / 2, 0);

                            //lengthen the last curve
                            var shape2Curve =
                                CurveUtils.LenthenCurve(line3, 0, barDiameter / 2);

                            // In this branch the second U curve is kept as given, and the
                            // connector line3 is the curve extended at its end.
                            shapeCurve.Add(shape1Curve);
                            shapeCurve.Add(openUCurves[i][j][1]);
                            shapeCurve.Add(reversedShapeCurvesOffset);
                            shapeCurve.Add(shape2Curve);
                        }
                    }

                    // An entry without intersection points still adds an empty list here, which
                    // keeps its index.
                    openShape.Add(shapeCurve);
                }
                catch
                {
                }

            openingsShapeCurves.Add(openShape);
        }

        return openingsShapeCurves;
    }

    /// <summary>
    /// Yields 0, step, 2·step and so on while the value does not exceed max. After that it yields
    /// max itself if the last value fell short of max by at least minDistance. Example with max 1.0
    /// and step 0.3: the values are 0, 0.3, 0.6, about 0.9, then 1.0 if minDistance is 0.05, but
    /// not if minDistance is 0.15.
    /// </summary>
    public static IEnumerable<double> Range(double max, double step, double minDistance = 0)
    {
        var i = 0.0;
        while (i <= max)
        {
            yield return i;
            i += step;
        }

        // After the loop, i has already passed max, so i - step is the last value yielded. The
        // check i - step == max, within the tolerance, keeps max from being added a second time.
        if (!(i - step).IsDoublesEqual(max) && max - (i - step) >= minDistance)
            yield return max;
    }

    /// <summary>
    /// Spreads count values evenly from 0 to the absolute value of max, both ends included. With
    /// max 4 and count 5 the step is 1, giving 0, 1, 2, 3, 4. A count of 2 also gives 0 and max,
    /// because the step falls back to max.
    /// </summary>
    public static IEnumerable<double> RangeByCount(this double max, double count)
    {
        max = Math.Abs(max);
        // For count 0 or below, the step falls back to max, so this yields 0 and max. If max is 0
        // the step is 0, so only 0 is yielded.
        var step = count > 2 ? max / (count - 1) : max;
        // A count of 1 yields only 0.
        if (count == 1 || step == 0)
            yield return 0;
        else
            for (var i = 0.0; Math.Round(i, 8) <= Math.Round(max, 8); i += step)
                yield return i;
    }

    /// <summary>
    /// Removes, in place, every bar whose summed curve length is below minBarLength. It walks
    /// backwards so RemoveAt does not skip the next bar.
    /// </summary>
    public static void FilterCurvesByMinLength(List<List<Curve>> curvesList, double minBarLength)
    {
        for (var i = curvesList.Count - 1; i >= 0; --i)
        {
            // Both sides are rounded to 5 decimals, so a bar of 1.000000004 against a minimum of
            // 1.0 is kept. An empty bar sums to 0 and is removed whenever the minimum is positive.
            var barLength = Math.Round(curvesList[i].Sum(x => x.Length), 5);
            if (barLength < Math.Round(minBarLength, 5)) curvesList.RemoveAt(i);
        }
    }

    /// <summary>
    /// Per-opening version. It compares lengths without rounding and leaves an opening in place as
    /// an empty list even after all its bars are removed.
    /// </summary>
    public static void FilterCurvesByMinLength(List<List<List<Curve>>> curvesLists, double minBarLength)
    {
        for (var i = curvesLists.Count - 1; i >= 0; --i)
        {
            for (var j = curvesLists[i].Count - 1; j >= 0; --j)
            {
                var barLength = curvesLists[i][j].Sum(x => x.Length);
                if (barLength < minBarLength)
                    curvesLists[i].RemoveAt(j);
            }
        }
    }

    /// <summary>
    /// Builds a circle of the given radius from two half arcs in the plane normal to direction
    /// through centerPoint. It then extrudes the circle along direction by height. Any failure
    /// returns null, so callers must check the result.
    /// </summary>
    public static Solid CreateCylinder(XYZ centerPoint, XYZ direction, double height,
        double radius)
    {
        try
        {
            var curveLoop1 = new CurveLoop();
            var plane = Plane.CreateByNormalAndOrigin(direction, centerPoint);
            var arc1 = CurveUtils.NewArc(plane, radius, 0, Math.PI);
            var arc2 = CurveUtils.NewArc(plane, radius, Math.PI, 2 * Math.PI);
            curveLoop1.Append(arc1);
            curveLoop1.Append(arc2);

            return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { curveLoop1 },
                direction ?? XYZ.BasisZ, height);
        }
        catch (Exception e)
        {
        }

        return null;
    }

    /// <summary>
    /// Returns the part of the wall that belongs to the layer numbered by layerInfo, or the wall
    /// itself when it has no layers or no parts bind to its layers. Because CreateParts and
    /// Regenerate change the document, this must run inside an open transaction.
    /// </summary>
    public static Element GetPartByElement(Document doc, Element wall,
        HostObjectLayerConfigVM layerInfo)
    {
        var ids = new List<ElementId>() { wall.Id };
        List<Part> parts = new List<Part>();
        // Parts are created only if Revit allows it for this wall. Otherwise any parts that
        // already exist are still collected below.
        if (PartUtils.AreElementsValidForCreateParts(doc, ids))
        {
            try
            {
                PartUtils.CreateParts(doc, ids);
            }
            catch (Exception e)
            {
                throw;
            }

            // Regenerating makes the new parts visible to the PartUtils queries that follow.
            doc.Regenerate();
        }

        foreach (var id in ids)
            if (PartUtils.HasAssociatedParts(doc, id))
            {
                var associatedParts = PartUtils.GetAssociatedParts(doc, id, true, true);
                foreach (var associatedPart in associatedParts)
                {
                    var part = doc.GetElement(associatedPart) as Part;
                    parts.Add(part);
                }
            }

        Element partElement = null;

        // The warning dialog is prepared here but shown only when the layer and part matching
        // throws.
        var taskDialog = MessageGenerator.NoPartsWarning();

        try
        {
            var layers = wall.GetAllLayersOfElement();

            if (layers.Count == 0)
            {
                partElement = wall;
            }
            else
            {
                var partInfo = layers.BindLayersWithParts(parts, XYZ.BasisZ);

                if (partInfo.Count != 0)
                {
                    // Picks the first bound pair whose layer index equals the configured layer
                    // number, then takes the first part of that pair. If no layer matches, the
                    // resulting exception leads to the warning and the wall fallback.
                    partElement = partInfo.Find(x => x.Item1.LayerIndexByLayer == layerInfo.Number).Item2.First();
                }
                else
                {
                    partElement = wall;
                }
            }
        }
        catch (Exception e)
        {
            taskDialog.Show();

            partElement = wall;
        }

        return partElement;
    }

    /// <summary>
    /// Reverses bar i in place whenever the length of its first curve equals the length of the last
    /// curve of another bar j with the same curve count, and its own first and last curves differ
    /// in length (all rounded to 4 decimals). The list is changed in place and also returned.
    /// Because a flip changes what later comparisons see, the result depends on the order of the
    /// bars.
    /// </summary>
    public static List<List<Curve>> CheckForEqualReverseCurves(List<List<Curve>> curves)
    {
        for (var i = 0; i < curves.Count; ++i)
        for (var j = 0; j < curves.Count; ++j)
        {
            if (j == i)
                continue;

            var firstCurveLength = Math.Round(curves[i].First().Length, 4);
            var lastCurveLength = Math.Round(curves[i].Last().Length, 4);
            var firstCurveLength0 = Math.Round(curves[j].Last().Length, 4);
            // Example: bar i [0.3, 1.0, 0.5] and bar j [0.5, 1.0, 0.3]. Bar i's first length 0.3
            // equals bar j's last, and 0.3 differs from 0.5, so bar i becomes [0.5, 1.0, 0.3]
            // running the other way.
            if (firstCurveLength == firstCurveLength0 &&
                firstCurveLength != lastCurveLength && curves[i].Count == curves[j].Count)
            {
                // Each curve is reversed and the list order is reversed, so the bar is still a
                // connected chain, just walked from the other end.
                for (var k = 0; k < curves[i].Count; ++k) curves[i][k] = curves[i][k].CreateReversed();

                curves[i].Reverse();
            }
        }

        return curves;
    }

    /// <summary>
    /// Makes every bar point the same way. A bar is flipped unless its first curve's direction,
    /// crossed with normal, equals direction. A flipped bar keeps its index in stirrupCurves, and
    /// every bar must hold at least one curve.
    /// </summary>
    public static void GetUOCurvesByNormalDirection(List<List<Curve>> stirrupCurves, XYZ direction, XYZ normal)
    {
        for (var i = 0; i < stirrupCurves.Count; ++i)
        {
            var reversedCurve = new List<Curve>();
            if (!VectorUtils.IsVectorsEqual(
                    VectorUtils.GetVectorOfCurve(stirrupCurves[i][0]).CrossProduct(normal), direction))
            {
                foreach (var curve in stirrupCurves[i]) reversedCurve.Add(curve.CreateReversed());

                reversedCurve.Reverse();
                // The reversed bar takes the same slot, so indexes stay aligned with any parallel
                // lists.
                stirrupCurves.RemoveAt(i);
                stirrupCurves.Insert(i, reversedCurve);
            }
        }
    }

    /// <summary>
    /// Applies GetUOCurvesByNormalDirection to every group in place with the same direction and
    /// normal.
    /// </summary>
    public static void SortUOCurvesGroupByNormal(this List<List<List<Curve>>> curvesGroups, XYZ direction,
        XYZ normal)
    {
        curvesGroups.ForEach(x => { GetUOCurvesByNormalDirection(x, direction, normal); });
    }

    /// <summary>
    /// Collects the pieces of a solid and curve intersection and merges neighbours that
    /// IsLinesConnected reports as connected. Any exception returns whatever the list holds at that
    /// moment.
    /// </summary>
    public static List<Curve> GetConnectedCutCurves(SolidCurveIntersection solidIntersections)
    {
        var curves = new List<Curve>();
        try
        {
            solidIntersections.ForEachExt(x => curves.Add(x));
            // Walking backwards, each connected pair is replaced by one line from the first
            // piece's start to the second's end, appended at the end. Trace: [a, b, c] with all
            // three connected gives [a, bc] and then [abc].
            for (var i = curves.Count - 1; i > 0; --i)
                if (LineUtils.IsLinesConnected(curves[i - 1] as Line, curves[i] as Line))
                {
                    var mergedCurve = LineUtils.NewLine(curves[i - 1].GetEndPoint(0),
                        curves[i].GetEndPoint(1));
                    curves.RemoveRange(i - 1, 2);
                    curves.Add(mergedCurve);
                }
        }
        catch (Exception e)
        {
        }

        return curves;
    }

    /// <summary>
    /// Same merging without a catch. It returns only the first remaining curve, so an intersection
    /// with no pieces throws InvalidOperationException from First().
    /// </summary>
    public static Curve GetConnectedCutCurveOnly(this SolidCurveIntersection solidIntersections)
    {
        var curves = new List<Curve>();
        solidIntersections.ForEachExt(x => curves.Add(x));
        for (var i = curves.Count - 1; i > 0; --i)
            if (LineUtils.IsLinesConnected(curves[i - 1] as Line, curves[i] as Line))
            {
                var mergedCurve = LineUtils.NewLine(curves[i - 1].GetEndPoint(0),
                    curves[i].GetEndPoint(1));
                curves.RemoveRange(i - 1, 2);
                curves.Add(mergedCurve);
            }

        return curves.First();
    }

    /// <summary>
    /// Cuts the curve by the solid and merges connected pieces. Any failure gives an empty list
    /// instead of an exception.
    /// </summary>
    public static List<Curve> GetCutCurvesBySolid(this Curve originalCurve, Solid cutSolid)
    {
        try
        {
            return GetConnectedCutCurves(cutSolid.IntersectWithCurve(originalCurve, null));
        }
        catch (Exception e)
        {
        }

        return new List<Curve>();
    }

    /// <summary>
    /// Every piece left after cutting becomes its own single-curve bar. One input curve can produce
    /// several bars or none.
    /// </summary>
    public static List<List<Curve>> GetCutCurvesBySolid(this List<Curve> originalMultipleCurves, Solid cutSolid)
    {
        var multipleCutCurves = new List<List<Curve>>();
        foreach (var curve in originalMultipleCurves)
            GetCutCurvesBySolid(curve, cutSolid)
                .ForEach(x => { multipleCutCurves.Add(new List<Curve> { x }); });

        return multipleCutCurves;
    }

    /// <summary>
    /// Flattens all bars, cuts each curve by the solid, and keeps each piece longer than
    /// 0.0820209974 as its own single-curve bar. The original grouping into bars is not kept.
    /// </summary>
    public static List<List<Curve>> GetCutCurves(List<List<Curve>> originalMultipleCurves, Solid cutSolid)
    {
        List<List<Curve>> curves = new();
        foreach (var originalCurves in originalMultipleCurves)
        foreach (var originalCurve in originalCurves)
        foreach (var curve in GetCutCurvesBySolid(originalCurve, cutSolid))
            if (!(curve.Length <= 0.0820209974))
                curves.Add(new List<Curve> { curve });

        return curves;
    }

    /// <summary>
    /// Builds the two seed lines for wall main bars. Item1 is a line from the wall bottom to the
    /// wall top (or to the bottom Z when the wall's vertical direction is not +Z) at one end of the
    /// layer. Item2 is the layer line along the wall. Each is moved in from its edge by the
    /// requested distance.
    /// </summary>
    private static Tuple<Curve, Curve> GetWallMainBarOriginalCurves(Element element,
        WallDataCollector elementData, double cover, XYZ normal,
        DistanceOption verDistOption, DistanceOption horDistOption, double verDistFromEdge, double horDistFromEdge)
    {
        var wallHorDirection = elementData.HorizontalDirection;
        var wallVerDirection = elementData.VerticalDirection;
        // The layer center curve is oriented to run along the wall's horizontal direction.
        var curve = elementData.GetLayerCenterCurve();
        var curveLength = elementData.GetLayerLength();
        var wallBottomPoint = elementData.GetWallLowestPointValue();
        var wallTopPoint = elementData.GetWallHighestPointValue();
        Curve endCurveStartPoint;

        var curveReversed = curve;
        if (!VectorUtils.IsVectorsEqual(VectorUtils.GetVectorOfCurve(curve), wallHorDirection))
            curveReversed = curve.CreateReversed();

        Solid wallSolid = null;
        // If the geometry holds more than one solid, the last one is used.
        foreach (var geoObject in element.get_Geometry(new Options()))
            if (geoObject is Solid solid)
                wallSolid = solid;
        var curvesSections = new List<Curve>();
        SolidCurveIntersection curveIntersections = null;
        // Exact comparison: if either end differs at all from the wall's lowest Z, both ends are
        // moved to that Z so the curve lies along the wall base.
        if (curveReversed.GetEndPoint(0).Z != wallBottomPoint ||
            curveReversed.GetEndPoint(1).Z != wallBottomPoint)
        {
            var curveStart = new XYZ(curveReversed.GetEndPoint(0).X,
                curveReversed.GetEndPoint(0).Y, wallBottomPoint);
            var curveEnd = new XYZ(curveReversed.GetEndPoint(1).X,
                curveReversed.GetEndPoint(1).Y, wallBottomPoint);
            curveReversed = LineUtils.NewLine(curveStart, curveEnd);
        }

        // A cut that Revit rejects with InternalException leaves the curve as it is.
        try
        {
            curveIntersections = wallSolid.IntersectWithCurve(curveReversed, null);
        }
        catch (InternalException e)
        {
        }

        if (curveIntersections != null)
            foreach (var curveSection in curveIntersections) curvesSections.Add(curveSection);

        Curve curveConnectedCutCurve = null;
        if (curvesSections.Count != 0)
            curveConnectedCutCurve = LineUtils.NewLine(curvesSections.First().GetEndPoint(0),
                curvesSections.Last().GetEndPoint(1));

        // The cut span replaces the curve only when its length equals the layer length exactly.
        // Otherwise the flattened layer curve is kept.
        if (curveConnectedCutCurve is not null && curveConnectedCutCurve.Length == curveLength)
            curveReversed = curveConnectedCutCurve;


        // Moves the line onto the bar plane through elementData, using cover and normal.
        curveReversed = elementData.GetLocationCurveOnPlaneByPart(curveReversed, cover, normal);

        // DistanceLast puts the cross line at the far end of the wall line and measures from
        // there. Any other option uses the near end.
        if (VectorUtils.IsVectorsEqual(wallVerDirection, XYZ.BasisZ))
        {
            if (verDistOption == DistanceOption.DistanceLast)
            {
                var endPoint = new XYZ(curveReversed.GetEndPoint(1).X,
                    curveReversed.GetEndPoint(1).Y, wallTopPoint);
                endCurveStartPoint = LineUtils.NewLine(curveReversed.GetEndPoint(1), endPoint);
            }
            else
            {
                var endPoint = new XYZ(curveReversed.GetEndPoint(0).X,
                    curveReversed.GetEndPoint(0).Y, wallTopPoint);
                endCurveStartPoint = LineUtils.NewLine(curveReversed.GetEndPoint(0), endPoint);
            }
        }
        else
        {
            if (verDistOption == DistanceOption.DistanceLast)
            {
                var endPoint = new XYZ(curveReversed.GetEndPoint(1).X,
                    curveReversed.GetEndPoint(1).Y, wallBottomPoint);
                endCurveStartPoint = LineUtils.NewLine(curveReversed.GetEndPoint(1), endPoint);
            }
            else
            {
                var endPoint = new XYZ(curveReversed.GetEndPoint(0).X,
                    curveReversed.GetEndPoint(0).Y, wallBottomPoint);
                endCurveStartPoint = LineUtils.NewLine(curveReversed.GetEndPoint(0), endPoint);
            }
        }

        Curve endCurveOffset;
        // The end line is moved verDistFromEdge inward: backwards along the horizontal direction
        // from the far end for DistanceLast, forwards from the near end otherwise.
        if (verDistOption == DistanceOption.DistanceLast)
            endCurveOffset = OffsetCurveByDirection(endCurveStartPoint, wallHorDirection.Negate(),
                verDistFromEdge);
        else
            endCurveOffset = OffsetCurveByDirection(endCurveStartPoint, wallHorDirection, verDistFromEdge);

        Curve startCurveOffset;
        // For DistanceLast the wall line is lifted to the wall top and moved down by
        // horDistFromEdge. Otherwise it is moved up from the base.
        if (horDistOption == DistanceOption.DistanceLast)
        {
            curveReversed = LineUtils.NewLine(
                new XYZ(curveReversed.GetEndPoint(0).X, curveReversed.GetEndPoint(0).Y, wallTopPoint),
                new XYZ(curveReversed.GetEndPoint(1).X, curveReversed.GetEndPoint(1).Y, wallTopPoint));
            startCurveOffset = OffsetCurveByDirection(curveReversed, wallVerDirection.Negate(), horDistFromEdge);
        }
        else
        {
            startCurveOffset = OffsetCurveByDirection(curveReversed, wallVerDirection, horDistFromEdge);
        }


        return Tuple.Create(endCurveOffset, startCurveOffset);
    }

    /// <summary>
    /// Returns the placed bar lines: Item1 holds copies of the first seed line spread along the
    /// wall, and Item2 holds copies of the second seed line spread up the wall. Spacing uses Range
    /// with the given steps and minDistance.
    /// </summary>
    public static Tuple<List<Curve>, List<Curve>> GetWallMainBarMultipleOriginalCurves(Element element,
        WallDataCollector elementData, double cover, XYZ normal,
        DistanceOption verDistOption, DistanceOption horDistOption, double verDistFromEdge, double horDistFromEdge,
        double verStep,
        double horStep, double minDistance, double verRebarDiam, double horRebarDiam)
    {
        // Item1 is the line across the wall at one end and Item2 is the line along the wall.
        var originalCurves = GetWallMainBarOriginalCurves(element, elementData, cover, normal, verDistOption,
            horDistOption, verDistFromEdge, horDistFromEdge);
        var wallHorDirection = elementData.HorizontalDirection;
        var wallVerDirection = elementData.VerticalDirection;
        var endCurveOffset = originalCurves.Item1;
        var startCurveOffset = originalCurves.Item2;
        // The span for bars spread along the wall comes from the length of the line along the
        // wall. Example for DistanceBoth with length 5.0, edge 0.25 and step 0.5: the span is 4.5,
        // giving offsets 0, 0.5, …, 4.5, which is 10 lines.
        IEnumerable<double> verDistance;
        if (verDistOption == DistanceOption.DistanceBoth)
        {
            verDistance = Range(startCurveOffset.Length - 2 * verDistFromEdge, verStep, minDistance);
        }
        else if (verDistOption == DistanceOption.DistanceEqual)
        {
            // Example with length 5.0, edge 0.25 and step 0.4: the span is 4.5, which is 11.25
            // steps, so it is not a whole number of steps and the remainder is split between both
            // edges.
            var verDistBoth = startCurveOffset.Length - 2 * verDistFromEdge;
            // A length within the host's short curve tolerance of a whole number of steps counts
            // as one and skips this branch.
            if (Math.Abs(verDistBoth - Math.Round(verDistBoth / verStep) * verStep) > elementData.Doc.Application.ShortCurveTolerance)
            {
                // Continuing the example: 11 whole steps give 4.4, the new edge distance is (5.0 −
                // 4.4) / 2 = 0.3, and the seed moves by 0.05. The span then becomes 4.4, giving 12
                // lines.
                var roundUpDistBoth = Math.Floor(verDistBoth / verStep) * verStep;
                var distForEqual = (startCurveOffset.Length - roundUpDistBoth) / 2;
                var offsetDist = distForEqual - verDistFromEdge;
                verDistFromEdge = distForEqual;
                endCurveOffset = OffsetCurveByDirection(endCurveOffset, wallHorDirection, offsetDist);
                verDistance = Range(startCurveOffset.Length - 2 * verDistFromEdge, verStep, minDistance);
            }
            else
            {
                verDistance = Range(startCurveOffset.Length - 2 * verDistFromEdge, verStep, minDistance);
            }
        }
        else
        {
            // The span is the length minus the edge distance at the start and minus cover plus
            // half the bar diameter at the other end. With 5.0, 0.25, cover 0.1 and diameter 0.04,
            // that is 4.63.
            verDistance = Range(startCurveOffset.Length - verDistFromEdge - (cover + verRebarDiam / 2), verStep,
                minDistance);
        }

        var curvesEndPoints = new List<Curve>();
        foreach (var r in verDistance)
        {
            // With DistanceLast the seed sits at the far end, so the copies step back toward the
            // start.
            if (verDistOption == DistanceOption.DistanceLast)
            {
                var curveOffset = OffsetCurveByDirection(endCurveOffset, wallHorDirection.Negate(), r);
                curvesEndPoints.Add(curveOffset);
            }
            else
            {
                var curveOffset = OffsetCurveByDirection(endCurveOffset, wallHorDirection, r);
                curvesEndPoints.Add(curveOffset);
            }
        }

        IEnumerable<double> horDistance;
        if (horDistOption == DistanceOption.DistanceBoth)
        {
            // Same rules as above, now using the length of the cross line and the step between
            // bars placed up the wall.
            horDistance = Range(endCurveOffset.Length - 2 * horDistFromEdge, horStep, minDistance);
        }
        else if (horDistOption == DistanceOption.DistanceEqual)
        {
            var horDistBoth = endCurveOffset.Length - 2 * horDistFromEdge;
            if (Math.Abs(horDistBoth - Math.Round(horDistBoth / horStep) * horStep) > elementData.Doc.Application.ShortCurveTolerance)
            {
                // As with the bars along the wall, the remainder of a span that is not a whole
                // number of steps is shared by both edges. The second seed line moves up by the
                // difference.
                var roundUpDistBoth = Math.Floor(horDistBoth / horStep) * horStep;
                var distForEqual = (endCurveOffset.Length - roundUpDistBoth) / 2;
                var offsetDist = distForEqual - horDistFromEdge;
                horDistFromEdge = distForEqual;
                startCurveOffset = OffsetCurveByDirection(startCurveOffset, wallVerDirection, offsetDist);
                horDistance = Range(endCurveOffset.Length - 2 * horDistFromEdge, horStep, minDistance);
            }
            else
            {
                horDistance = Range(endCurveOffset.Length - 2 * horDistFromEdge, horStep, minDistance);
            }
        }
        else
        {
            horDistance = Range(endCurveOffset.Length - horDistFromEdge - (cover + horRebarDiam / 2), horStep,
                minDistance);
        }

        var curvesStartPoints = new List<Curve>();
        foreach (var r in horDistance)
        {
            if (horDistOption == DistanceOption.DistanceLast)
            {
                var curveOffset = OffsetCurveByDirection(startCurveOffset, wallVerDirection.Negate(), r);
                curvesStartPoints.Add(curveOffset);
            }
            else
            {
                var curveOffset = OffsetCurveByDirection(startCurveOffset, wallVerDirection, r);
                curvesStartPoints.Add(curveOffset);
            }
        }

        return Tuple.Create(curvesEndPoints, curvesStartPoints);
    }

    /// <summary>
    /// Groups bars into lists that share the same start of their first curve: the same X and Y to 7
    /// decimals when hor is true, or the same Z to 4 decimals otherwise. Grouping happens inside
    /// each outer list, and a coordinate already held by any existing group is not grouped again.
    /// Every bar needs at least one curve.
    /// </summary>
    public static List<List<List<Curve>>> GetCurvesGroupByCoord(this List<List<List<Curve>>> curvesList, bool hor = true)
    {
        var curvesGroupByCoord = new List<List<List<Curve>>>();
        var xValue = 0.0;
        var yValue = 0.0;
        var zValue = 0.0;
        // The stored values skip neighbouring bars with the same coordinate before the slower
        // search through existing groups.
        for (var i = 0; i < curvesList.Count; ++i)
            if (curvesList[i].Count != 0)
                for (var j = 0; j < curvesList[i].Count; ++j)
                    if (hor)
                    {
                        if (xValue != Math.Round(curvesList[i][j][0].GetEndPoint(0).X, 7) ||
                            yValue != Math.Round(curvesList[i][j][0].GetEndPoint(0).Y, 7))
                        {
                            xValue = Math.Round(curvesList[i][j][0].GetEndPoint(0).X, 7);
                            yValue = Math.Round(curvesList[i][j][0].GetEndPoint(0).Y, 7);
                            if (!curvesGroupByCoord.Exists(x =>
                                    x.Exists(y => Math.Round(y[0].GetEndPoint(0).X, 7) == xValue &&
                                                  Math.Round(y[0].GetEndPoint(0).Y, 7) == yValue)))
                            {
                                var attachedCurves = curvesList[i]
                                    .FindAll(x => Math.Round(x[0].GetEndPoint(0).X, 7) == xValue &&
                                                  Math.Round(x[0].GetEndPoint(0).Y, 7) == yValue).ToList();
                                curvesGroupByCoord.Add(attachedCurves);
                            }
                        }
                    }
                    else
                    {
                        // Because zValue starts at 0, a rounded Z of 0 is always checked against
                        // the existing groups instead of being skipped.
                        if (zValue != Math.Round(curvesList[i][j][0].GetEndPoint(0).Z, 4) ||
                            Math.Round(curvesList[i][j][0].GetEndPoint(0).Z, 4) == 0)
                        {
                            zValue = Math.Round(curvesList[i][j][0].GetEndPoint(0).Z, 4);
                            if (!curvesGroupByCoord.Exists(x => x.Exists(y => Math.Round(y[0].GetEndPoint(0).Z, 4) == zValue)))
                            {
                                var attachedCurves = curvesList[i].FindAll(x =>
                                    Math.Round(x[0].GetEndPoint(0).Z, 4) == zValue).ToList();
                                curvesGroupByCoord.Add(attachedCurves);
                            }
                        }
                    }

        return curvesGroupByCoord;
    }


    /// <summary>
    /// Flat-list version of GetCurvesGroupByCoord: the same rounding and the same skipping of
    /// coordinates already grouped, applied across the whole list.
    /// </summary>
    public static List<List<List<Curve>>> GetCurvesGroupByCoord(this List<List<Curve>> curves, bool hor = true)
    {
        var curvesGroupByCoord = new List<List<List<Curve>>>();
        var xValue = 0.0;
        var yValue = 0.0;
        var zValue = 0.0;
        foreach (var t in curves)
            if (hor)
            {
                if (xValue != Math.Round(t[0].GetEndPoint(0).X, 7) ||
                    yValue != Math.Round(t[0].GetEndPoint(0).Y, 7))
                {
                    xValue = Math.Round(t[0].GetEndPoint(0).X, 7);
                    yValue = Math.Round(t[0].GetEndPoint(0).Y, 7);
                    if (!curvesGroupByCoord.Exists(x =>
                            x.Exists(y => Math.Round(y[0].GetEndPoint(0).X, 7) == xValue &&
                                          Math.Round(y[0].GetEndPoint(0).Y, 7) == yValue)))
                    {
                        var attachedCurves = curves
                            .FindAll(x => Math.Round(x[0].GetEndPoint(0).X, 7) == xValue &&
                                          Math.Round(x[0].GetEndPoint(0).Y, 7) == yValue).ToList();
                        curvesGroupByCoord.Add(attachedCurves);
                    }
                }
            }
            else
            {
                // A rounded Z of 0 is always checked against existing groups, because zValue
                // starts at 0.
                if (zValue != Math.Round(t[0].GetEndPoint(0).Z, 4) ||
                    Math.Round(t[0].GetEndPoint(0).Z, 4) == 0)
                {
                    zValue = Math.Round(t[0].GetEndPoint(0).Z, 4);
                    if (!curvesGroupByCoord.Exists(x => x.Exists(y => Math.Round(y[0].GetEndPoint(0).Z, 4) == zValue)))
                    {
                        var attachedCurves = curves.FindAll(x => Math.Round(x[0].GetEndPoint(0).Z, 4) == zValue).ToList();
                        curvesGroupByCoord.Add(attachedCurves);
                    }
                }
            }

        return curvesGroupByCoord;
    }

    /// <summary>
    /// Splits each group into runs of neighbouring bars whose curve loops have equal plane normals.
    /// It empties the input groups as it goes. Trace: [A, B, C, D], where only C's normal differs
    /// from B's, gives [[A, B], [C, D]].
    /// </summary>
    public static List<List<List<Curve>>> GetCurvesGroupByCurvesPlane(List<List<List<Curve>>> curvesGroupByCoord)
    {
        var curvesByPlane = new List<List<List<Curve>>>();
        for (var i = 0; i < curvesGroupByCoord.Count; ++i)
            if (curvesGroupByCoord[i].Count != 0)
            {
                for (var j = 0; j < curvesGroupByCoord[i].Count - 1; ++j)
                {
                    var isSamePlane = false;

                    // Two single-curve bars always count as one plane. A single curve gives no
                    // loop plane to compare.
                    if (curvesGroupByCoord[i][j].Count == 1 && curvesGroupByCoord[i][j + 1].Count == 1)
                    {
                        isSamePlane = true;
                    }
                    else
                    {
                        // Bars with different curve counts always start a new run. Bars whose
                        // loops have no plane also split, because the flag stays false.
                        if (curvesGroupByCoord[i][j].Count != curvesGroupByCoord[i][j + 1].Count)
                        {
                            isSamePlane = false;
                        }
                        else
                        {
                            var curveLoop1 = new CurveLoop();
                            curvesGroupByCoord[i][j].ForEach(x => curveLoop1.Append(x));
                            var curveLoop2 = new CurveLoop();
                            curvesGroupByCoord[i][j + 1].ForEach(x => curveLoop2.Append(x));

                            if (curveLoop1.HasPlane() && curveLoop2.HasPlane())
                            {
                                XYZ normal1 = curveLoop1.GetPlane().Normal;
                                XYZ normal2 = curveLoop2.GetPlane().Normal;
                                isSamePlane = VectorUtils.IsVectorsEqual(normal1, normal2);
                            }
                        }
                    }

                    // On a split, the bars before the break are emitted and removed, and j is set
                    // to -1 so the scan restarts at the new first bar.
                    if (!isSamePlane || j == curvesGroupByCoord[i].Count - 1)
                    {
                        curvesByPlane.Add(curvesGroupByCoord[i].Take(j + 1).ToList());
                        curvesGroupByCoord[i].RemoveRange(0, j + 1);
                        j = -1;
                    }
                }

                // Whatever is left after the last break becomes the final run of the group.
                if (curvesGroupByCoord[i].Count == 1)
                    curvesByPlane.Add(new List<List<Curve>> { curvesGroupByCoord[i][0] });
                else if (curvesGroupByCoord[i].Count != 0)
                    curvesByPlane.Add(curvesGroupByCoord[i]);
            }

        return curvesByPlane;
    }

    /// <summary>
    /// Splits each group into runs of neighbouring bars with equal total length, summing each
    /// curve's length rounded to 4 decimals. It empties the input groups. Trace with lengths [2, 2,
    /// 3]: [[2, 2], [3]].
    /// </summary>
    public static List<List<List<Curve>>> GetCurvesGroupByLength(this List<List<List<Curve>>> curvesGroupByCoord)
    {
        var curvesByLength = new List<List<List<Curve>>>();
        for (var i = 0; i < curvesGroupByCoord.Count; ++i)
            if (curvesGroupByCoord[i].Count != 0)
            {
                for (var j = 0; j < curvesGroupByCoord[i].Count - 1; ++j)
                {
                    var barLength1 = 0.0;
                    var barLength2 = 0.0;
                    curvesGroupByCoord[i][j].ForEach(x => barLength1 += Math.Round(x.Length, 4));
                    curvesGroupByCoord[i][j + 1].ForEach(x => barLength2 += Math.Round(x.Length, 4));
                    // On a length change the bars up to and including j form a run and the scan
                    // restarts from the next bar.
                    if (barLength1 != barLength2 || j == curvesGroupByCoord[i].Count - 1)
                    {
                        curvesByLength.Add(curvesGroupByCoord[i].Take(j + 1).ToList());
                        curvesGroupByCoord[i].RemoveRange(0, j + 1);
                        j = -1;
                    }
                    else if (barLength1 != barLength2 && j == 0)
                    {
                        curvesByLength.Add(new List<List<Curve>> { curvesGroupByCoord[i][j] });
                        curvesGroupByCoord[i].RemoveAt(j);
                        j = -1;
                    }
                }

                if (curvesGroupByCoord[i].Count == 1)
                    curvesByLength.Add(new List<List<Curve>> { curvesGroupByCoord[i][0] });
                else if (curvesGroupByCoord[i].Count != 0)
                    curvesByLength.Add(curvesGroupByCoord[i]);
            }

        return curvesByLength;
    }

    /// <summary>
    /// Collects every bar from all groups and regroups them by total length (each curve rounded to
    /// 6 decimals and summed), with groups in first-seen order. Bars are keyed by list reference,
    /// so the same bar list appearing twice throws on Add.
    /// </summary>
    public static List<List<List<Curve>>> GetColumnCurvesGroupByLength(
        this List<List<List<Curve>>> stirrupCurves, bool orderByZ = true)
    {
        var curvesLength = new Dictionary<List<Curve>, double>();
        var curvesByLength = new List<List<List<Curve>>>();
        foreach (var curves in stirrupCurves)
            if (curves.Count != 0)
                foreach (var curve in curves)
                {
                    var length = 0.0;
                    curve.ForEach(x => length += Math.Round(x.Length, 6));
                    curvesLength.Add(curve, length);
                }

        var checkedLength = new List<double>();
        var checkLength = 0.0;
        // A length equal to the one just seen is skipped at once, and a length already grouped is
        // skipped by the Exists check.
        foreach (var curveLength in curvesLength)
            if (checkLength != curveLength.Value)
            {
                checkLength = curveLength.Value;
                if (!checkedLength.Exists(x => x == checkLength))
                {
                    checkedLength.Add(checkLength);
                    var sameLength = new List<List<Curve>>();
                    // Gathers every bar with exactly this summed length. With orderByZ, they are
                    // sorted by the Z of their first curve's start.
                    curvesLength.FindAllExt(x => x.Value == checkLength)
                        .ToList().ForEach(x => sameLength.Add(x.Key));
                    if (orderByZ)
                        sameLength = sameLength.OrderBy(x => x[0].GetEndPoint(0).Z).ToList();

                    curvesByLength.Add(sameLength);
                }
            }

        return curvesByLength;
    }

    /// <summary>
    /// Splits each group into runs with equal spacing between neighbouring bars, measured between
    /// their first curves and rounded to 3 decimals. Groups with fewer than three bars are emitted
    /// whole. Trace with gaps 0.2, 0.2, 0.3 over bars A to D: [[A, B, C], [D]].
    /// </summary>
    public static List<List<List<Curve>>> GetCurvesGroupByDistance(this List<List<List<Curve>>> curvesGroupByCoord,
        double checkByStep = 0)
    {
        var curvesByDistance = new List<List<List<Curve>>>();
        for (var i = 0; i < curvesGroupByCoord.Count; ++i)
            if (curvesGroupByCoord[i].Count != 0)
            {
                for (var j = 0; j < curvesGroupByCoord[i].Count - 2; ++j)
                {
                    var d1 = Math.Round(CurveUtils.GetDistanceBetweenParallelLines(
                        curvesGroupByCoord[i][j][0], curvesGroupByCoord[i][j + 1][0]), 3);
                    var d0 = Math.Round(CurveUtils.GetDistanceBetweenParallelLines(
                        curvesGroupByCoord[i][j + 1][0], curvesGroupByCoord[i][j + 2][0]), 3);
                    // Gap j→j+1 is compared with gap j+1→j+2. On a change the shared bar j+1 stays
                    // with the earlier run, because j+2 bars are taken.
                    if (d1 != d0 || j == curvesGroupByCoord[i].Count - 2)
                    {
                        if (checkByStep != 0)
                        {
                            // With a step limit set, a gap wider than the limit emits bar j alone
                            // and removes it from the group, and the scan restarts.
                            if (d1 > checkByStep)
                            {
                                curvesByDistance.Add(new List<List<Curve>> { curvesGroupByCoord[i][j] });
                                curvesGroupByCoord[i].RemoveAt(j);
                                j = -1;
                            }
                            else
                            {
                                curvesByDistance.Add(curvesGroupByCoord[i].Take(j + 2).ToList());
                                curvesGroupByCoord[i].RemoveRange(0, j + 2);
                                j = -1;
                            }
                        }
                        else
                        {
                            curvesByDistance.Add(curvesGroupByCoord[i].Take(j + 2).ToList());
                            curvesGroupByCoord[i].RemoveRange(0, j + 2);
                            j = -1;
                        }
                    }
                }

                // Whatever remains after the last split is emitted as one run.
                if (curvesGroupByCoord[i].Count == 1)
                    curvesByDistance.Add(new List<List<Curve>> { curvesGroupByCoord[i][0] });
                else if (curvesGroupByCoord[i].Count != 0)
                    curvesByDistance.Add(curvesGroupByCoord[i]);
            }

        return curvesByDistance;
    }

    /// <summary>
    /// For each group, reports the bar count and the spacing between its first two bars (the
    /// distance between their first curves, to 7 decimals). A single-bar group reports a step of 0,
    /// and every group must hold at least one bar.
    /// </summary>
    public static (List<int>, List<double>) GetCurvesGroupData(
        List<List<List<Curve>>> curvesGroups)
    {
        var barCounts = new List<int>();
        var barSteps = new List<double>();
        foreach (var curves in curvesGroups)
        {
            barCounts.Add(curves.Count);
            if (curves.Count == 1)
                barSteps.Add(0);
            else
            {
                var distance = Math.Round(CurveUtils.GetDistanceBetweenParallelLines(
                    curves[0][0], curves[1][0]), 7);
                barSteps.Add(distance);
            }
        }

        return (barCounts, barSteps);
    }

    /// <summary>
    /// Makes two diagonal lines of length barLength for every selected opening edge, one centred on
    /// each end of the edge. Bottom edges use the negated northwest and southwest directions, and
    /// all other sides use them as given. The result is flat, two curves per edge.
    /// </summary>
    public static List<Curve> GetDiagonalOriginalCurves(this List<List<RebarCurve>> rebarCurves, PositionName side,
        double barLength, XYZ northWestDirection, XYZ southWestDirection)
    {
        var diagonalOffsetCurves = new List<Curve>();
        foreach (var rebarCurve in rebarCurves)
        {
            List<RebarCurve> selectedCurve;
            // TopAndBottom selects both Bottom and Top edges. Any other side selects only edges
            // with that exact side.
            if (side == PositionName.TopAndBottom)
            {
                selectedCurve = rebarCurve.FindAll(x => x.Side == PositionName.Bottom || x.Side == PositionName.Top);
            }
            else
            {
                selectedCurve = rebarCurve.FindAll(x => x.Side == side);
            }

            foreach (var rebarCurveItem in selectedCurve)
            {
                Curve curve1;
                Curve curve2;
                if (rebarCurveItem.Side == PositionName.Bottom)
                {
                    var curveEndPoint0 = rebarCurveItem.Curve.GetEndPoint(0);
                    var curveEndPoint1 = rebarCurveItem.Curve.GetEndPoint(1);
                    curve1 = CurveUtils.GetCurveFromMidPointByDirection(curveEndPoint0, barLength,
                        northWestDirection.Negate());
                    curve2 = CurveUtils.GetCurveFromMidPointByDirection(curveEndPoint1, barLength,
                        southWestDirection.Negate());
                }
                else
                {
                    var curveEndPoint1 = rebarCurveItem.Curve.GetEndPoint(1);
                    var curveEndPoint0 = rebarCurveItem.Curve.GetEndPoint(0);
                    curve1 = CurveUtils.GetCurveFromMidPointByDirection(curveEndPoint1, barLength,
                        southWestDirection);
                    curve2 = CurveUtils.GetCurveFromMidPointByDirection(curveEndPoint0, barLength,
                        northWestDirection);
                }

                diagonalOffsetCurves.Add(curve1);
                diagonalOffsetCurves.Add(curve2);
            }
        }

        return diagonalOffsetCurves;
    }

    /// <summary>
    /// Moves each diagonal sideways by distance, along the cross product of its direction and the
    /// wall normal. That direction lies in the wall plane, at right angles to the bar.
    /// </summary>
    private static List<Curve> GetDiagonalOffsetCurves(List<Curve> originalDiagonalCurves,
        XYZ wallNormal, double distance)
    {
        var diagonalOffsetCurves = new List<Curve>();
        foreach (var curve in originalDiagonalCurves)
        {
            var curveDirection = VectorUtils.GetVectorOfCurve(curve);
            // The sign of the cross product depends on the bar's direction, so bars pointing the
            // opposite way move to the opposite side.
            var perpendicularDirection = curveDirection.CrossProduct(wallNormal);
            var diagonalOffsetCurve = OffsetCurveByDirection(curve, perpendicularDirection, distance);
            diagonalOffsetCurves.Add(diagonalOffsetCurve);
        }

        return diagonalOffsetCurves;
    }

    /// <summary>
    /// Turns the original diagonals into finished bars. It shifts them by edgeCover, bends or stops
    /// each half at the nearest boundary, and joins the halves. It then drops every bar that
    /// crosses the closed offset curves and every bar shorter than minBarLength.
    /// </summary>
    public static List<List<Curve>> GetDiagonalBarCurves(this List<Curve> originalDiagonalCurves, double edgeCover,
        double endCover, double planeDist, double minBarLength, WallDataCollector elementData,
        RebarBarType rebarBarType, bool bendBarAtEdge = true)
    {
        var wallNormal = elementData.WallNormal;

        var diagonalOffsetCurve = GetDiagonalOffsetCurves(originalDiagonalCurves, wallNormal, edgeCover);
        var startBentCurves = new List<List<Curve>>();
        var endBentCurves = new List<List<Curve>>();
        for (var i = 0; i < diagonalOffsetCurve.Count; i++)
        {
            var originalMidPoint = CurveUtils.GetMiddlePointOfCurve(originalDiagonalCurves[i]);
            // The cutting curves are built at endCover. The leg-check perimeter is built slightly
            // tighter, at 90 percent of endCover (0.09 for 0.1), around the original bar's
            // midpoint.
            var invertedCurves = elementData.GetAllCuttingCurvesForDiagonalOrUBar(endCover, planeDist, originalMidPoint);
            var invertedPerimeter =
                elementData.GetAllCuttingCurvesForDiagonalOrUBar(endCover * 0.9, planeDist, originalMidPoint);

            var startBentCurve = GetBentOrStraightHalfCurveOnPlane(diagonalOffsetCurve[i], CurvePartName.Start,
                invertedCurves, invertedPerimeter, elementData, rebarBarType, planeDist, bendBarAtEdge);
            var endBentCurve = GetBentOrStraightHalfCurveOnPlane(diagonalOffsetCurve[i], CurvePartName.End,
                invertedCurves, invertedPerimeter, elementData, rebarBarType, planeDist, bendBarAtEdge);
            startBentCurves.Add(startBentCurve);
            endBentCurves.Add(endBentCurve);
        }

        //final rectangle curves to output
        var offsetClosedCurves = elementData.GetPerimeterAndOpeningsOffsetClosedCurvesOnPlane(0, planeDist);
        // Each bar becomes one chain: start leg, middle, end leg, as present.
        var diagonalCurves = GetBentOrStraightCurves(startBentCurves, endBentCurves);
        // Setting j to 0 lets the decrement end the inner loop, so a bar that was just removed is
        // not read again.
        for (var i = diagonalCurves.Count - 1; i >= 0; --i)
        for (var j = diagonalCurves[i].Count - 1; j >= 0; --j)
            if (CheckIfCurveIsIntersecting(diagonalCurves[i][j], offsetClosedCurves))
            {
                diagonalCurves.RemoveAt(i);
                j = 0;
            }

        FilterCurvesByMinLength(diagonalCurves, minBarLength);

        return diagonalCurves;
    }

    /// <summary>
    /// Keeps only openings whose width lies between minWidth and maxWidth. The width is the larger
    /// of the summed Bottom edge lengths and the summed Top edge lengths, rounded to 4 decimals.
    /// Every opening must have a Bottom or Top edge, or Max() throws on the empty list.
    /// </summary>
    public static void FilterDoorOrWindowCurvesByWidth(this List<List<RebarCurve>> rebCurves, double minWidth,
        double maxWidth)
    {
        for (var i = rebCurves.Count - 1; i >= 0; --i)
        {
            var widths = new List<double>();
            if (rebCurves[i].Exists(x => x.Side == PositionName.Bottom))
            {
                var width = 0.0;
                rebCurves[i].FindAll(x => x.Side == PositionName.Bottom).ForEach(x => width += x.Curve.Length);
                widths.Add(width);
            }

            if (rebCurves[i].Exists(x => x.Side == PositionName.Top))
            {
                var width = 0.0;
                rebCurves[i].FindAll(x => x.Side == PositionName.Top).ForEach(x => width += x.Curve.Length);
                widths.Add(width);
            }

            if (!Math.Round(widths.Max(), 4).IsBetween(minWidth, maxWidth))
                rebCurves.RemoveAt(i);
        }
    }

    /// <summary>
    /// Keeps only profiles whose horizontal extent, rounded to 4 decimals, lies between minWidth
    /// and maxWidth. The extent is the largest distance between curve start points after they are
    /// projected onto a line along horDir. Each profile needs at least two curves, or Max() throws
    /// on the empty list.
    /// </summary>
    public static void FilterProfileCurveModelsByWidth(List<ProfileCurveModel> proModels, XYZ horDir,
        double minWidth,
        double maxWidth)
    {
        for (var i = proModels.Count - 1; i >= 0; --i)
        {
            List<XYZ> startPts = new();
            proModels[i].AllCurves.ForEach(x => { startPts.Add(x.GetEndPoint(0)); });

            // The line is unbounded, so every start point has a projection whatever its position.
            Curve horCurve = Line.CreateUnbound(startPts[0], horDir);
            List<XYZ> projectedPts = new();
            startPts.ForEach(x => { projectedPts.Add(ProjectionUtils.GetPointProjected(horCurve, x)); });

            List<double> widths = new();
            // Every pair of projected points is measured, including a point with itself. Only the
            // maximum is used, so the zero-length pairs do not matter.
            for (var j = 0; j < projectedPts.Count - 1; j++)
            for (var k = 1; k < projectedPts.Count; k++)
            {
                var width = PointUtils.GetDistance(projectedPts[j], projectedPts[k]);

                widths.Add(width);
            }

            if (!Math.Round(widths.Max(), 4).IsBetween(minWidth, maxWidth))
                proModels.RemoveAt(i);
        }
    }

    /// <summary>
    /// Evaluates the face at the middle of its UV bounding box. The point lies on the face's
    /// underlying surface. For a trimmed face with holes or an irregular outline, it can fall
    /// outside the face's own boundary.
    /// </summary>
    public static XYZ GetMidPointOfFaceBoundBox(Face face)
    {
        var boundBox2 = face.GetBoundingBox();
        var min1 = boundBox2.Min;
        var max1 = boundBox2.Max;
        var midPoint = (min1 + max1) / 2;

        return face.Evaluate(midPoint);
    }

    /// <summary>
    /// Moves curves across the wall thickness to the requested cover side. Nothing moves when
    /// coverSide is Default or already matches the item position (single layer) or layer position
    /// (several layers). The base direction is the wall normal for an internal layer and its
    /// negation otherwise.
    /// </summary>
    public static List<List<Curve>> GetOffsetCurvesByCoverSideInWall(List<List<Curve>> originCurves, int count,
        LayerSideName coverSide,
        LayerSideName itemPosition, LayerSideName layerPosition, XYZ wallNormal, double layerWidth,
        double exteriorCover, double interiorCover, double originPlaneDist, double planeDist)
    {
        if (count == 1)
        {
            // With one layer, the item's own position is compared with the cover side.
            if (itemPosition != coverSide && coverSide != LayerSideName.Default)
            {
                var direction = layerPosition == LayerSideName.Internal ? wallNormal : wallNormal.Negate();
                // Toward the centre the curves move half the layer width less their current plane
                // distance: with a width of 0.6 and originPlaneDist 0.1, that is 0.2.
                if (coverSide == LayerSideName.Center)
                {
                    originCurves = GetCurvesOffsetByDirection(originCurves,
                        layerWidth / 2 - originPlaneDist, direction.Negate());
                }
                else
                {
                    // From the centre toward a face the curves move half the layer width less that
                    // face's cover: with a width of 0.6 and exteriorCover 0.05, that is 0.25
                    // toward the external side.
                    if (itemPosition == LayerSideName.Center)
                    {
                        direction = coverSide == LayerSideName.External ? direction : direction.Negate();
                        var cover = coverSide == LayerSideName.External ? exteriorCover : interiorCover;
                        originCurves = GetCurvesOffsetByDirection(originCurves,
                            layerWidth / 2 - cover, direction);
                    }
                    else
                    {
                        // Between faces the curves move by the difference between the target and
                        // current plane distances.
                        originCurves = GetCurvesOffsetByDirection(originCurves,
                            planeDist - originPlaneDist, direction.Negate());
                    }
                }
            }
        }
        else if (layerPosition != coverSide && coverSide != LayerSideName.Default)
        {
            // With several layers the layer position is compared with the cover side. The same
            // centre and plane-distance moves apply, but there is no centre-item case.
            var direction = layerPosition == LayerSideName.Internal ? wallNormal : wallNormal.Negate();
            if (coverSide == LayerSideName.Center)
            {
                originCurves = GetCurvesOffsetByDirection(originCurves,
                    layerWidth / 2 - originPlaneDist, direction.Negate());
            }
            else
            {
                originCurves = GetCurvesOffsetByDirection(originCurves,
                    planeDist - originPlaneDist, direction.Negate());
            }
        }

        return originCurves;
    }
}
