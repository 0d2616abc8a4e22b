/*
 * Creates Revit rebar and fabric areas from prepared curve data, removes candidate curves that
 * duplicate bars already in a host, and adjusts bars after they are made. Each rebar creation
 * method sends its curves to GetSingleRebar, which passes the style, bar type, hooks and host held
 * in a RebarCreatorData to Rebar.CreateFromCurves. These methods catch exceptions and return
 * whatever was built up to that point. The CheckForExisting methods read the centerlines of every
 * bar in a host and remove matching candidates from the caller's lists in place, keeping parallel
 * count, spacing and side lists aligned by index. The remaining helpers set layouts, view display,
 * preferred constraints and couplers, delete hosted reinforcement, and resolve saved type choices
 * to document elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters;
using SybeMex.Geometry;
using SybeMex.ElementUtils;
using SybeMex.CollectionExtensions;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools
{
    /// <summary>
    /// Stateless helper class; every member is static and works only on the arguments and document
    /// it is given.
    /// </summary>
    public class RebarCreator
    {
        /// <summary>
        /// Builds one bar from rebarData.Curve, the single curve list, not from the Curves
        /// collection. Any exception from the API is caught and null is returned, so callers must
        /// check for null before using the result.
        /// </summary>
        public static Rebar CreateSingleRebar(Document doc, RebarCreatorData rebarData, XYZ normal)
        {
            try
            {
                return GetSingleRebar(doc, rebarData, normal, rebarData.Curve);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds one bar per curve list in rebarData.Curves, all using the same normal. If a
        /// creation throws, the loop stops and the bars made before the failure are returned; the
        /// remaining lists are skipped.
        /// </summary>
        public static List<Rebar> CreateRebar(Document doc, RebarCreatorData rebarData, XYZ normal)
        {
            var rebars = new List<Rebar>();

            try
            {
                foreach (var curve in rebarData.Curves)
                {
                    var rebar = GetSingleRebar(doc, rebarData, normal, curve);
                    rebars.Add(rebar);
                }
            }
            catch (Exception)
            {
                return rebars;
            }
            return rebars;
        }

        /// <summary>
        /// Same as CreateRebar but walks the two-level CurvesList, so bars from every group end up
        /// in one flat list. A failure in any group stops the whole walk, not just that group.
        /// </summary>
        public static List<Rebar> CreateOpenRebar(Document doc, RebarCreatorData rebarData, XYZ normal)
        {
            var rebars = new List<Rebar>();

            try
            {
                foreach (var curGroup in rebarData.CurvesList)
                {
                    foreach (var curves in curGroup)
                    {
                        var rebar = GetSingleRebar(doc, rebarData, normal, curves);
                        rebars.Add(rebar);
                    }
                }
            }
            catch (Exception)
            {
                return rebars;
            }
            return rebars;
        }

        /// <summary>
        /// Used for U-shaped perimeter bars. The bar plane normal is not the argument itself: it is
        /// recomputed for each bar from the first curve of that bar's list.
        /// </summary>
        public static List<Rebar> CreatePerimURebar(Document doc, RebarCreatorData rebarData, XYZ normal)
        {
            var rebars = new List<Rebar>();

            try
            {
                foreach (var curves in rebarData.Curves)
                {
                    // The cross product is perpendicular both to the first segment's vector and to
                    // the passed normal. The bar's plane therefore contains the first segment and
                    // the passed normal direction, which lets each U-bar turn with its own edge.
                    var newNormal = curves[0].GetVectorOfCurve().CrossProduct(normal);
                    var rebar = GetSingleRebar(doc, rebarData, newNormal, curves);

                    rebars.Add(rebar);
                }
            }
            catch (Exception)
            {
                return rebars;
            }
            return rebars;
        }

        /// <summary>
        /// Variant of CreatePerimURebar over the grouped CurvesList, where faceNormal is crossed
        /// with each bar's first segment to get that bar's plane normal.
        /// </summary>
        public static List<Rebar> CreateOpenURebar(Document doc, RebarCreatorData rebarData, XYZ faceNormal)
        {
            var rebars = new List<Rebar>();

            try
            {
                foreach (var curGroup in rebarData.CurvesList)
                {
                    foreach (var curves in curGroup)
                    {
                        // Empty curve lists are skipped here because curves[0] on the next line
                        // would otherwise throw and end the whole loop through the catch.
                        if (curves.Count == 0) continue;

                        var normal = curves[0].GetVectorOfCurve().CrossProduct(faceNormal);
                        var rebar = GetSingleRebar(doc, rebarData, normal, curves);
                        rebars.Add(rebar);
                    }
                }
            }
            catch (Exception)
            {
                return rebars;
            }

            return rebars;
        }

        /// <summary>
        /// Common path for the rebar creation methods above. It uses the CreateFromCurves overload
        /// that takes hook rotations and end treatment ids.
        /// </summary>
        private static Rebar GetSingleRebar(Document doc, RebarCreatorData rebarData, XYZ normal, List<Curve> curves)
        {
            // InvalidElementId is passed as both end treatment ids, so bars made here get no end
            // treatment. The two trues ask the API to reuse a matching existing shape if possible,
            // or else to create a new one.
            var emptyId = ElementId.InvalidElementId;

            return Rebar.CreateFromCurves(
                doc,
                rebarData.RebarStyle,
                rebarData.RebarBarType,
                rebarData.StartHook,
                rebarData.EndHook,
                rebarData.Host,
                normal,
                curves,
                rebarData.StartHookOrientation,
                rebarData.EndHookOrientation,
                rebarData.HookRotationAtStart,
                rebarData.HookRotationAtEnd,
                emptyId,
                emptyId,
                true,
                true);
        }

        /// <summary>
        /// Wraps FabricArea.Create for a host element and its boundary loops; any exception is
        /// caught and null is returned.
        /// </summary>
        public static FabricArea CreateFabricSheetArea(
            Document doc, Element element, List<CurveLoop> curves,
            XYZ majorDir, XYZ origin, ElementId fabricAreaType, ElementId fabricSheetType)
        {
            try
            {
                return FabricArea.Create(doc, element, curves, majorDir, origin, fabricAreaType, fabricSheetType);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Only acts when the view is 3D, because SetSolidInView takes a View3D. Null entries,
        /// which the creation methods can return, are skipped by the null-conditional call.
        /// </summary>
        public static void SetSolidIn3DViewRebar(Autodesk.Revit.DB.View view, List<List<Rebar>> rebars)
        {
            foreach (var rebarList in rebars)
            foreach (var rebar in rebarList)
            {
                if (view.ViewType == ViewType.ThreeD)
                {
                    rebar?.SetSolidInView(view as View3D, true);
                }
            }
        }

        /// <summary>
        /// Unlike the solid setting, this is applied in any view type; null bars are skipped.
        /// </summary>
        public static void SetUnobscuredInViewRebar(Autodesk.Revit.DB.View view, List<List<Rebar>> rebars)
        {
            foreach (var rebarList in rebars)
            foreach (var rebar in rebarList)
            {
                rebar?.SetUnobscuredInView(view, true);
            }
        }

        /// <summary>
        /// From the candidates of type ToHostFaceOrCover, this picks the one closest to its host
        /// face and makes it the handle's preferred constraint. With candidate distances 0.08 and
        /// 0.03, myNumbers is {0.08, 0.03} and its minimum is 0.03. The first candidate whose
        /// distance is 0.03 or less is the second one.
        /// </summary>
        private static void SetPrefferedConstraintToHostFace(RebarConstraintsManager constraintManager, RebarConstrainedHandle constraintHandle)
        {
            var myConstraints = constraintManager.GetConstraintCandidatesForHandle(constraintHandle).ToList().FindAll(x => x.GetConstraintType() == RebarConstraintType.ToHostFaceOrCover);
            var myNumbers = myConstraints.Select(constr => Math.Abs(constr.GetDistanceToTargetHostFace())).ToList();

            // When there are no candidates, FirstOrDefault never runs the predicate, so Min is not
            // called on the empty list and myConstraint is null.
            var myConstraint = myConstraints.FirstOrDefault(x => x.GetDistanceToTargetHostFace() <= myNumbers.Min());
            // A constraint the API refuses is ignored, so the handle keeps its current constraint.
            try
            {
                if (myConstraint != null)
                {
                    constraintManager.SetPreferredConstraintForHandle(constraintHandle, myConstraint);
                }
            }
            catch
            {
                //ignored
            }
        }

        /// <summary>
        /// Applies the nearest-host-face rule to every handle of every bar. Null bars and bars
        /// whose constraints cannot be edited are passed over.
        /// </summary>
        public static void SetPrefferedConstraintToHostFaceAll(List<List<Rebar>> rebars)
        {
            foreach (var rebarList in rebars)
                foreach (var rebar in rebarList)
            {
                if (rebar?.ConstraintsCanBeEdited() ?? false)
                {
                    var constraintManager = rebar.GetRebarConstraintsManager();

                    foreach (var constraintHandle in constraintManager.GetAllHandles())
                    {
                        SetPrefferedConstraintToHostFace(constraintManager, constraintHandle);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards each inner list to the single-list overload below.
        /// </summary>
        public static void SetPrefferedConstraintToHostFacePlaneEdge(List<List<Rebar>> rebars)
        {
            foreach (var rebarList in rebars)
            {
                SetPrefferedConstraintToHostFacePlaneEdge(rebarList);
            }
        }

        /// <summary>
        /// Restricts the nearest-host-face rule to plane, edge and custom handles. Other handle
        /// types keep their constraints. Unlike the All variant, entries are not null-checked here.
        /// </summary>
        public static void SetPrefferedConstraintToHostFacePlaneEdge(List<Rebar> rebars)
        {
            foreach (var rebar in rebars)
            {
                if (rebar.ConstraintsCanBeEdited())
                {
                    var constraintManager = rebar.GetRebarConstraintsManager();

                    foreach (var constraintHandle in constraintManager.GetAllHandles())
                    {
                        var type = constraintHandle.GetHandleType();
                        if (type == RebarHandleType.RebarPlane || type == RebarHandleType.Edge || type == RebarHandleType.Custom)
                        {
                            SetPrefferedConstraintToHostFace(constraintManager, constraintHandle);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes all rebar and fabric areas hosted by the element. A Part is first swapped for
        /// its parent host object, because the reinforcement is hosted there and not on the part.
        /// </summary>
        public static void DeleteRebarsInHost(Document doc, Element host)
        {
            if (host is Part) host = host.GetParentHostObject();

            var myRebarHostData = RebarHostData.GetRebarHostData(host);
            var rebars = myRebarHostData.GetRebarsInHost().ToList();
            var fabrics = myRebarHostData.GetFabricAreasInHost().ToList();

            rebars.Delete(doc);
            fabrics.Delete(doc);
        }

        /// <summary>
        /// Deletes only hosted reinforcement whose integer id is in rebarIds. Each id is looked up
        /// among both bars and fabric areas because the list may hold either kind.
        /// </summary>
        public static void DeleteRebarsInHostById(Document doc, Element host, List<int> rebarIds)
        {
            if (host is Part) host = host.GetParentHostObject();

            var myRebarHostData = RebarHostData.GetRebarHostData(host);
            var rebarList = myRebarHostData.GetRebarsInHost().ToList();
            var areaList = myRebarHostData.GetFabricAreasInHost().ToList();

            var rebars = new List<Rebar>();
            var fabrics = new List<FabricArea>();

            foreach (var rebarId in rebarIds)
            {
                // List.Find returns null when no element has the id. Each id therefore adds one
                // entry to both lists, and at least one of the two entries is null.
                rebars.Add(rebarList.Find(x => x.Id.IntegerValue == rebarId));
                fabrics.Add(areaList.Find(x => x.Id.IntegerValue == rebarId));
            }

            rebars.Delete(doc);
            fabrics.Delete(doc);
        }

        /// <summary>
        /// Returns true as soon as any centerline segment of any bar already in the host matches
        /// the new curve list, as judged by IsCurvesEqualAnyDirection.
        /// </summary>
        public static bool IsRebarInElement(Element host, List<Curve> newRebarCurves)
        {
            var myRebarHostData = RebarHostData.GetRebarHostData(host);
            // ToList on the host's IList<Rebar> already yields a List<Rebar>, so the cast
            // succeeds.
            var rebars = myRebarHostData.GetRebarsInHost().ToList() as List<Rebar>;
            // Centerlines are taken without hooks, with bends included as arcs. Only planar curves
            // are kept, for bar position 0, so a set of bars is compared through its first bar
            // alone.
            var rebarCurvesList = rebars?
                .Select(rebar => rebar.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0))
                .ToList();

            if (rebarCurvesList != null)
                foreach (var curves in rebarCurvesList)
                {
                    foreach (var curve in curves)
                    {
                        if (curve.IsCurvesEqualAnyDirection(newRebarCurves)) return true;
                    }
                }

            return false;
        }

        /// <summary>
        /// Removes from newRebarCurves each candidate bar for which any curve matches a segment
        /// already in the host within 0.0001. The list passed in is changed in place.
        /// </summary>
        public static void CheckForExistingRebarInElement(Element host, List<List<Curve>> newRebarCurves)
        {
            var myRebarHostData = RebarHostData.GetRebarHostData(host);
            var rebars = myRebarHostData.GetRebarsInHost().ToList() as List<Rebar>;
            var rebarCurvesList = rebars?
                .Select(rebar => rebar.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0))
                .ToList();

            if (rebarCurvesList != null)
                foreach (var curves in rebarCurvesList)
                {
                    foreach (var curve in curves)
                    {
                        // Walking i and j backwards keeps the remaining indices valid after
                        // RemoveAt. After a removal, the break leaves the j loop and i moves on to
                        // the next lower group.
                        for (var i = newRebarCurves.Count - 1; i >= 0; i--)
                        {
                            if (newRebarCurves.Count == 0) continue;
                            for (var j = newRebarCurves[i].Count - 1; j >= 0; j--)
                            {
                                if (curve.IsCurvesEqualAnyDirection(newRebarCurves[i][j], .0001))
                                {
                                    newRebarCurves.RemoveAt(i);
                                    break;
                                }
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Three-level form where each newRebarCurves[i] is a group of bars. A bar's whole curve
        /// list is removed from its group when it matches an existing segment; the group itself
        /// stays, even if it becomes empty.
        /// </summary>
        public static void CheckForExistingRebarInElement(Element host, List<List<List<Curve>>> newRebarCurves)
        {
            var myRebarHostData = RebarHostData.GetRebarHostData(host);
            var rebars = myRebarHostData.GetRebarsInHost().ToList() as List<Rebar>;
            var rebarCurvesList = rebars?
                .Select(rebar => rebar.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0))
                .ToList();

            if (rebarCurvesList != null)
                foreach (var curves in rebarCurvesList)
                {
                    foreach (var curve in curves)
                    {
                        for (var i = newRebarCurves.Count - 1; i >= 0; i--)
                        {
                            if (newRebarCurves.Count == 0) continue;
                            for (var j = newRebarCurves[i].Count - 1; j >= 0; j--)
                            {
                                if (curve.IsCurvesEqualAnyDirection(newRebarCurves[i][j]))
                                {
                                    newRebarCurves[i].RemoveAt(j);
                                    break;
                                }
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Removes a candidate group only when three things hold: an existing segment matches one
        /// of its bars, the existing bar's position count equals counts[i], and the rounded total
        /// lengths are equal. newRebarCurves, counts and spacings are parallel lists and are shrunk
        /// together at the same index.
        /// </summary>
        public static void CheckForExistingRebarGroupInElement(Element host, List<List<List<Curve>>> newRebarCurves, List<int> counts, List<double> spacings)
        {
            var myRebarHostData = RebarHostData.GetRebarHostData(host);
            var rebars = myRebarHostData.GetRebarsInHost().ToList() as List<Rebar>;
            var rebarCurvesList = rebars?
                .Select(rebar => rebar.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0))
                .ToList();

            if (rebarCurvesList != null)
                foreach (var curves in rebarCurvesList)
                {
                    foreach (var curve in curves)
                    {
                        for (var i = newRebarCurves.Count - 1; i >= 0; i--)
                        {
                            if (newRebarCurves.Count == 0) continue;
                            for (var j = newRebarCurves[i].Count - 1; j >= 0; j--)
                            {
                                // rebarCurvesList was built from rebars in the same order, so the
                                // index of curves in it points back to the bar that owns those
                                // curves.
                                var count = rebars[rebarCurvesList.IndexOf(curves)].NumberOfBarPositions;
                                // Lengths are summed after rounding each segment to four decimals,
                                // so tiny numeric differences do not stop a match. For example,
                                // segments of 1.23456 and 2.0 sum to 1.2346 + 2.0 = 3.2346.
                                double length1 = 0, length2 = 0;
                                curves.ForEachExt(x => length1 += Math.Round(x.Length, 4));
                                newRebarCurves[i][j].ForEach(x => length2 += Math.Round(x.Length, 4));

                                if (curve.IsCurvesEqualAnyDirection(newRebarCurves[i][j]) && count == counts[i] && length1 == length2)
                                {
                                    newRebarCurves.RemoveAt(i);
                                    counts.RemoveAt(i);
                                    // An empty spacings list means the caller does not track
                                    // spacings, so only newRebarCurves and counts are shortened.
                                    if (spacings.Count == 0) break;
                                    spacings.RemoveAt(i);
                                    break;
                                }
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Flat-list form where each newRebarCurves[i] is one candidate bar. newRebarCurves,
        /// counts, spacings and sides are index-aligned, and a match removes the entry at i from
        /// all of them. Spacings are skipped when that list is empty.
        /// </summary>
        public static void CheckForExistingRebarInElement(Element host, List<List<Curve>> newRebarCurves, List<int> counts, List<double> spacings, List<bool> sides)
        {
            var myRebarHostData = RebarHostData.GetRebarHostData(host);
            var rebars = myRebarHostData.GetRebarsInHost().ToList() as List<Rebar>;
            var rebarCurvesList = rebars?
                .Select(rebar => rebar.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0))
                .ToList();

            if (rebarCurvesList != null)
                foreach (var curves in rebarCurvesList)
                {
                    foreach (var curve in curves)
                    {
                        for (var i = newRebarCurves.Count - 1; i >= 0; i--)
                        {
                            var count = rebars[rebarCurvesList.IndexOf(curves)].NumberOfBarPositions;
                            double length1 = 0, length2 = 0;
                            curves.ForEachExt(x => length1 += Math.Round(x.Length, 4));
                            newRebarCurves[i].ForEach(x => length2 += Math.Round(x.Length, 4));

                            // A match needs all three: a segment match, an equal number of bar
                            // positions and an equal rounded total length. There is no break, so
                            // the backward i loop simply continues below the removed entry.
                            if (curve.IsCurvesEqualAnyDirection(newRebarCurves[i]) && count == counts[i] && length1 == length2)
                            {
                                newRebarCurves.RemoveAt(i);
                                counts.RemoveAt(i);
                                if (spacings.Count != 0) spacings.RemoveAt(i);
                                sides.RemoveAt(i);
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Same duplicate filter without counts or sides: a candidate is dropped when a segment
        /// matches and the rounded total lengths agree. The bar position count does not take part
        /// in the test, and spacings stays aligned with newRebarCurves.
        /// </summary>
        public static void CheckForExistingRebarInElement(Element host, List<List<Curve>> newRebarCurves, List<double> spacings)
        {
            var myRebarHostData = RebarHostData.GetRebarHostData(host);
            var rebars = myRebarHostData.GetRebarsInHost().ToList() as List<Rebar>;
            var rebarCurvesList = rebars?
                .Select(rebar => rebar.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0))
                .ToList();

            if (rebarCurvesList != null)
                foreach (var curves in rebarCurvesList)
                {
                    foreach (var curve in curves)
                    {
                        for (var i = newRebarCurves.Count - 1; i >= 0; i--)
                        {
                            long count = rebars[rebarCurvesList.IndexOf(curves)].NumberOfBarPositions;
                            double length1 = 0, length2 = 0;
                            curves.ForEachExt(x => length1 += Math.Round(x.Length, 4));
                            newRebarCurves[i].ForEach(x => length2 += Math.Round(x.Length, 4));

                            if (curve.IsCurvesEqualAnyDirection(newRebarCurves[i]) && length1 == length2)
                            {
                                newRebarCurves.RemoveAt(i);
                                if (spacings.Count != 0) spacings.RemoveAt(i);
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Three-level filter where newRebarCurves[i][j] is one bar's curve list. The bar is
        /// removed from its group when any of its curves matches an existing segment within 0.0001.
        /// </summary>
        public static void CheckForExistingRebarsInElement(Element host, List<List<List<Curve>>> newRebarCurves)
        {
            var myRebarHostData = RebarHostData.GetRebarHostData(host);
            var rebars = myRebarHostData.GetRebarsInHost().ToList() as List<Rebar>;
            var rebarCurvesList = rebars?
                .Select(rebar => rebar.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0))
                .ToList();

            if (rebarCurvesList != null)
                foreach (var curves in rebarCurvesList)
                {
                    foreach (var curve in curves)
                    {
                        for (var i = newRebarCurves.Count - 1; i >= 0; i--)
                        {
                            if (newRebarCurves.Count == 0) continue;
                            for (var j = newRebarCurves[i].Count - 1; j >= 0; j--)
                            {
                                if (newRebarCurves[i].Count != 0)
                                    for (var k = newRebarCurves[i][j].Count - 1; k >= 0; k--)
                                    {
                                        if (curve.IsCurvesEqualAnyDirection(newRebarCurves[i][j][k], .0001))
                                        {
                                            newRebarCurves[i].RemoveAt(j);
                                            break;
                                        }
                                    }
                            }
                        }
                    }
                }
        }
        /// <summary>
        /// Finds bars whose segments overlap other bars and, for any such bar running along
        /// diagonalDirect, rebuilds it shifted sideways by the sum of the two radii. It replaces it
        /// in both rebars and the local curve lists. The caller's rebars list is changed in place,
        /// and each replaced bar is deleted from the document.
        /// </summary>
        public static void MoveDiagonalRebarByDiameterIfIntersects(
            Document doc, List<List<Rebar>> rebars,
            XYZ diagonalDirect, XYZ wallNormal, Curve locationCurve,
            Element host, NumberingSchema rebarNrSchema)
        {
            if (host is Part) host = host.GetParentHostObject();

            // rebarCurvesList mirrors rebars index for index (group, bar, segment), so every i/j
            // pair below refers to the same bar in both structures.
            var rebarCurvesList = rebars
                .Select(x => x.Select(y => y.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0).ToList()).ToList())
                .ToList();
            for (var i = 0; i < rebarCurvesList.Count; i++)
            {
                for (var j = 0; j < rebarCurvesList[i].Count; j++)
                {
                    // The cylinder radius is half the bar type's model diameter. It falls back to
                    // 0 when the type element is not a RebarBarType.
                    var diameter = doc.GetElement(rebars[i][j].GetTypeId()) is RebarBarType type ? type.BarModelDiameter : 0;

                    for (var k = 0; k < rebarCurvesList[i][j].Count; k++)
                    {
                        var startPoint1 = rebarCurvesList[i][j][k].GetEndPoint(0);
                        var vector1 = rebarCurvesList[i][j][k].GetVectorOfCurve();
                        var length1 = rebarCurvesList[i][j][k].Length;

                        // Each segment becomes a solid cylinder from its start point along its
                        // vector. Overlap is then measured as the volume of the Boolean
                        // intersection with each segment of every other bar.
                        var cyl1 = CurveShapeGenerator.CreateCylinder(startPoint1, vector1, length1, diameter / 2);

                        for (var l = 0; l < rebarCurvesList.Count; l++)
                        {
                            for (var n = 0; n < rebarCurvesList[l].Count; n++)
                            {
                                var diameter2 = doc.GetElement(rebars[l][n].GetTypeId()) is RebarBarType type2 
                                    ? type2.BarModelDiameter 
                                    : 0;

                                for (var m = 0; m < rebarCurvesList[l][n].Count; m++)
                                {
                                    // Skips every segment of the bar being tested, so a bar is
                                    // never compared with itself.
                                    if (i == l && i == l && n == j) continue;

                                    var startPoint2 = rebarCurvesList[l][n][m].GetEndPoint(0);
                                    var vector2 = rebarCurvesList[l][n][m].GetVectorOfCurve();
                                    var length2 = rebarCurvesList[l][n][m].Length;

                                    var cyl2 = CurveShapeGenerator.CreateCylinder(startPoint2, vector2, length2, diameter2 / 2);
                                    double volume;
                                    try
                                    {
                                        // A failed Boolean operation counts as zero volume, so
                                        // bars whose solids cannot be intersected are treated as
                                        // not touching.
                                        volume = Math.Abs(
                                            BooleanOperationsUtils
                                                .ExecuteBooleanOperation(
                                                    cyl1,
                                                    cyl2,
                                                    BooleanOperationsType.Intersect)
                                                .Volume);
                                    }
                                    catch { volume = 0; }
                                    if (volume == 0) continue;

                                    // Only a bar that has at least one segment parallel to
                                    // diagonalDirect, in either sense, is moved. If it has none,
                                    // the scan continues and nothing is changed.
                                    var isSameVector = rebarCurvesList[i][j]
                                        .Exists(x => x.GetVectorOfCurve()
                                            .IsVectorsEqualAnySide(diagonalDirect));

                                    // Selects the offset side from the vector between the
                                    // segment's start and the midpoint of locationCurve, tested
                                    // against wallNormal. A positive result shifts along
                                    // wallNormal, otherwise along its negation.
                                    var directToOut = VectorUtils
                                        .GetVector(rebarCurvesList[i][j][k].GetEndPoint(0), locationCurve.GetMiddlePointOfCurve())
                                        .IsVectorPointingToSide(wallNormal, 0);


                                    if (isSameVector)
                                    {
                                        // The shift separates the two bars by their radii. For
                                        // diameters 0.04 and 0.03, the bar moves 0.02 + 0.015 =
                                        // 0.035.
                                        var offset = diameter / 2 + diameter2 / 2;
                                        var newCurves = directToOut
                                            ? CurveShapeGenerator.GetCurvesOffsetByDirection(rebarCurvesList[i][j], offset, wallNormal)
                                            : CurveShapeGenerator.GetCurvesOffsetByDirection(rebarCurvesList[i][j], offset, wallNormal.Negate());
                                        // Style, bar type, hooks, hook orientations and the bar
                                        // number are copied from the old bar before it is deleted,
                                        // so the new bar keeps its appearance and numbering. A
                                        // shape element that is not a RebarShape falls back to the
                                        // standard style.
                                        var rebarStyle = doc.GetElement(rebars[i][j].GetShapeId()) is RebarShape shape ? shape.RebarStyle : RebarStyle.Standard;
                                        var barType = doc.GetElement(rebars[i][j].GetTypeId()) is RebarBarType rebarType ? rebarType : null;
                                        var startHook = doc.GetElement(rebars[i][j].GetHookTypeId(0)) is RebarHookType hookType1 ? hookType1 : null;
                                        var endHook = doc.GetElement(rebars[i][j].GetHookTypeId(1)) is RebarHookType hookType2 ? hookType2 : null;
                                        var startHookOrient = rebars[i][j].GetHookOrientation(0);
                                        var endHookOrient = rebars[i][j].GetHookOrientation(1);
                                        var number = rebars[i][j].get_Parameter(BuiltInParameter.REBAR_NUMBER_FROM).AsString();

                                        var rebar =
                                        Rebar.CreateFromCurves(
                                            doc,
                                            rebarStyle,
                                            barType,
                                            startHook,
                                            endHook,
                                            host,
                                            wallNormal,
                                            newCurves,
                                            startHookOrient, endHookOrient,
                                            true, true);


                                        // For a number-with-spacing set, the count is kept and the
                                        // spacing passed on is MaxSpacing less twice the offset.
                                        // With MaxSpacing 0.5 and offset 0.035, that is 0.43.
                                        if (rebars[i][j].LayoutRule == RebarLayoutRule.NumberWithSpacing)
                                        {
                                            var count = rebars[i][j].NumberOfBarPositions;
                                            var length = rebars[i][j].MaxSpacing - 2 * offset;

                                            SetLayoutNumberWithSpacing(rebar, count, length, false);
                                        }

                                        // The old bar is deleted and its slot in rebars is filled
                                        // by the new bar, keeping the indices used by the loops
                                        // valid.
                                        new List<Rebar> { rebars[i][j] }.Delete(doc);
                                        rebars[i].RemoveAt(j);
                                        rebars[i].Insert(j, rebar);

                                        // The new bar joins the numbering sequence of the old
                                        // bar's number, but only if the old bar had a non-blank
                                        // number.
                                        if (!string.IsNullOrWhiteSpace(number))
                                        {
                                            rebarNrSchema.AssignElementsToSequence(new HashSet<ElementId>{ rebar.Id }, number);
                                        }
                                        rebarCurvesList[i].RemoveAt(j);
                                        rebarCurvesList[i].Insert(j, newCurves);

                                        // Setting the outer indices to their last values, then
                                        // breaking, ends the l, n and m loops. Scanning then moves
                                        // on to the next bar in the j loop with the replaced
                                        // curves. n is set from the last group, the one l now
                                        // names.
                                        l = rebarCurvesList.Count - 1;
                                        n = rebarCurvesList[l].Count - 1;
                                        k = rebarCurvesList[i][j].Count - 1;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets a fixed-number layout with bars at both ends. Any API failure is swallowed, which
        /// leaves the bar's previous layout in place.
        /// </summary>
        public static void SetLayoutFixedNumber(Rebar rebar, int count, double arrayLength, bool normalSide)
        {
            try
            {
                rebar.GetShapeDrivenAccessor().SetLayoutAsFixedNumber(count, arrayLength, normalSide, true, true);
            }
            catch (Exception)
            {
                //ignore
            }
        }

        /// <summary>
        /// Zero spacing or zero array length skips the call, so the existing layout is kept. Errors
        /// are swallowed in the same way.
        /// </summary>
        public static void SetLayoutMaximumSpacing(Rebar rebar, double spacing, double arrayLength, bool normalSide, bool first, bool last)
        {
            try
            {
                var accessor = rebar.GetShapeDrivenAccessor();
                if (arrayLength != 0 && spacing != 0)
                    accessor.SetLayoutAsMaximumSpacing(spacing, arrayLength, normalSide, first, last);
            }
            catch (Exception)
            {
                //ignore
            }
        }

        /// <summary>
        /// A count or spacing of zero skips the call, and API failures leave the layout unchanged.
        /// Both end bars are always included.
        /// </summary>
        public static void SetLayoutNumberWithSpacing(Rebar rebar, int count, double spacing, bool normalSide)
        {
            try
            {
                var accessor = rebar.GetShapeDrivenAccessor();
                if (count != 0 && spacing != 0)
                    accessor.SetLayoutAsNumberWithSpacing(count, spacing, normalSide, true, true);
            }
            catch (Exception)
            {
                //ignore
            }
        }

        /// <summary>
        /// Turns every number-with-spacing set into a fixed-number set that has the same count and
        /// spans the same length.
        /// </summary>
        public static void ChangeLayoutNrWithSpToFixedNumber(List<List<Rebar>> rebarList)
        {
            try
            {
                foreach (var rebars in rebarList)
                {
                    foreach (var rebar in rebars)
                    {
                        if (rebar.LayoutRule == RebarLayoutRule.NumberWithSpacing)
                        {
                            var count = rebar.NumberOfBarPositions;
                            // The span of the new layout is the spacing times the number of gaps.
                            // For example, 5 bars at 0.2 span 0.2 × 4 = 0.8.
                            var length = rebar.MaxSpacing * (count - 1);

                            // Mended: the set keeps its side; a fixed false turned sets laid out
                            // along the normal (main bars from the right) out of the beam.
                            SetLayoutFixedNumber(rebar, count, length, rebar.GetShapeDrivenAccessor().BarsOnNormalSide);
                        }
                    }
                }
            }
            catch (Exception)
            {
                //ignore
            }
        }

        /// <summary>
        /// Creates a coupler at the given end of the bar, using side as the end index. Nothing is
        /// created when coupler is null.
        /// </summary>
        public static void CreateRebarCoupler(Document doc, Rebar rebar, ElementId coupler, int side)
        {
            var couplerData = RebarReinforcementData.Create(rebar.Id, side);
            var couplerError = RebarCouplerError.ValidationSuccessfuly;

            if (coupler != null)
                RebarCoupler.Create(
                    doc, 
                    coupler,
                    couplerData,
                    null, 
                    out couplerError);
        }

        /// <summary>
        /// Resolves the saved bar type in up to three steps. It first uses the stored Id. If that
        /// does not give a RebarBarType, it looks for an option with the stored name. Failing that,
        /// it takes the first option from OptionProvider. The result is null only if all of these
        /// fail.
        /// </summary>
        public static RebarBarType GetRebarBarType(Document doc, PersistModel configRebarType)
        {
            var rebarType = doc.GetElement(configRebarType?.Id)
                            as RebarBarType;
            if (rebarType == null)
            {
                var rebarTypes = new OptionProvider().RebarBarTypes;
                var item =rebarTypes.FirstOrDefault(x => x.Name == configRebarType?.Name)
                          ??rebarTypes.FirstOrDefault();
                rebarType = doc.GetElement(item?.Id)
                            as RebarBarType;
            }

            return rebarType;
        }

        /// <summary>
        /// Same lookup order as GetRebarBarType, but the fallback list is the stirrup hook types.
        /// </summary>
        public static RebarHookType GetRebarStirrupHookType(Document doc, PersistModel configHookType)
        {
            var hookType = doc.GetElement(configHookType?.Id)
                           as RebarHookType;
            if (hookType == null)
            {
                var types = new OptionProvider().RebarStirrupHookTypes;
                var item =types.FirstOrDefault(x => x.Name == configHookType?.Name)
                          ??types.FirstOrDefault();
                hookType = doc.GetElement(item?.Id)
                            as RebarHookType;
            }

            return hookType;
        }

        /// <summary>
        /// Same lookup order, with the standard hook types as the fallback list.
        /// </summary>
        public static RebarHookType GetRebarStandartHookType(Document doc, PersistModel configHookType)
        {
            var hookType = doc.GetElement(configHookType?.Id)
                           as RebarHookType;
            if (hookType == null)
            {
                var types = new OptionProvider().RebarStandardHookTypes;
                var item =types.FirstOrDefault(x => x.Name == configHookType?.Name)
                          ??types.FirstOrDefault();
                hookType = doc.GetElement(item?.Id)
                            as RebarHookType;
            }

            return hookType;
        }

        /// <summary>
        /// Same lookup order, for cover types.
        /// </summary>
        public static RebarCoverType GetRebarCoverType(Document doc, PersistModel configType)
        {
            var coverType = doc.GetElement(configType?.Id)
                            as RebarCoverType;
            if (coverType == null)
            {
                var types = new OptionProvider().RebarCovers;
                var item =types.FirstOrDefault(x => x.Name == configType?.Name)
                          ??types.FirstOrDefault();
                coverType = doc.GetElement(item?.Id)
                            as RebarCoverType;
            }

            return coverType;
        }

        /// <summary>
        /// Same lookup order, for end treatment types.
        /// </summary>
        public static EndTreatmentType GetRebarEndTreatmentType(Document doc, PersistModel configType)
        {
            var etType = doc.GetElement(configType?.Id)
                        as EndTreatmentType;
            if (etType == null)
            {
                var types = new OptionProvider().RebarEndTreatments;
                var item = types.FirstOrDefault(x => x.Name == configType?.Name)
                           ?? types.FirstOrDefault();
                etType = doc.GetElement(item?.Id)
                         as EndTreatmentType;
            }

            return etType;
        }

        /// <summary>
        /// Same lookup order, for fabric sheet types.
        /// </summary>
        public static FabricSheetType GetFabricSheetType(Document doc, PersistModel configType)
        {
            var fabricType = doc.GetElement(configType?.Id)
                             as FabricSheetType;
            if (fabricType == null)
            {
                var types = new OptionProvider().FabricSheetTypes;
                var item = types.FirstOrDefault(x => x.Name == configType?.Name)
                           ?? types.FirstOrDefault();
                fabricType = doc.GetElement(item?.Id)
                             as FabricSheetType;
            }

            return fabricType;
        }

        /// <summary>
        /// Has no saved choice to look up: it returns the first fabric area type offered, or null
        /// if there is none.
        /// </summary>
        public static FabricAreaType GetFabricAreaType(Document doc)
        {
            var areaTypes = new OptionProvider().FabricAreaTypes;
            var item = areaTypes.FirstOrDefault();
            return doc.GetElement(item?.Id) as FabricAreaType;
        }

        /// <summary>
        /// Builds a nested list with the same shape as rebarLists, where every entry is owner. The
        /// bars themselves are not modified.
        /// </summary>
        public static List<List<Enums.OwnerProperty>> SetRebarOwner(List<List<Rebar>> rebarLists, Enums.OwnerProperty owner)
        {
            var rebarOwners = new List<List<Enums.OwnerProperty>>();

            rebarLists.ForEach(x => { rebarOwners.Add(SetRebarOwner(x, owner)); });

            return rebarOwners;
        }

        /// <summary>
        /// Returns one copy of owner for each bar in the list, so the result has the same count as
        /// rebarList.
        /// </summary>
        public static List<Enums.OwnerProperty> SetRebarOwner(List<Rebar> rebarList, Enums.OwnerProperty owner)
        {
            var owners = new List<Enums.OwnerProperty>();

            rebarList.ForEach(x => { owners.Add(owner); });

            return owners;
        }

        /// <summary>
        /// Pairs exterior perimeter curve groups with matching interior groups. A pair must have
        /// the same segment count, the same rounded total length and the same rounded start Z, and
        /// the line between their first start points must run along normal. Matched interior groups
        /// are removed from perimInteEdgeCurves, and that same list, holding what is left, is
        /// returned as resultPlaneCurves.
        /// </summary>
        public static (
            List<List<Curve>> correctExtPlaneCurves,
            List<List<Curve>> extPlaneCurves,
            List<List<Curve>> resultPlaneCurves,
            List<double> spacingForPlaneCurves
        ) GetCurvesGroupData(List<List<Curve>> perimExteEdgeCurves, List<List<Curve>> perimInteEdgeCurves, XYZ normal)
        {
            var correctExtPlaneCurves = new List<List<Curve>>();
            var extPlaneCurves = new List<List<Curve>>();
            var spacingForPlaneCurves = new List<double>();

            var extCount = perimExteEdgeCurves.Count;

            for (var i = 0; i < extCount; i++)
            {
                var isCorrect = false;

                double latteralLength1 = 0;
                perimExteEdgeCurves[i].ForEach(x => { latteralLength1 += Math.Round(x.Length, 4); });

                // Start heights are rounded to four decimals so groups at the same level compare
                // equal despite floating-point noise.
                var zExt = Math.Round(perimExteEdgeCurves[i].FirstOrDefault().GetEndPoint(0).Z, 4);

                // The interior list is walked backwards because matched groups are removed from it
                // during the loop.
                for (var j = perimInteEdgeCurves.Count - 1; j >= 0; j--)
                {
                    double latteralLength2 = 0;
                    perimInteEdgeCurves[j].ForEach(x => { latteralLength2 += Math.Round(x.Length, 4); });

                    var zInt = Math.Round(perimInteEdgeCurves[j].FirstOrDefault().GetEndPoint(0).Z, 4);



                    var vect = VectorUtils.GetVector(
                        perimExteEdgeCurves[i].FirstOrDefault().GetEndPoint(0), 
                        perimInteEdgeCurves[j].FirstOrDefault().GetEndPoint(0));

                    if (perimExteEdgeCurves[i].Count == perimInteEdgeCurves[j].Count 
                        && latteralLength1 == latteralLength2 
                        && zExt == zInt
                        && vect.IsVectorsEqualAnySide(normal))
                    {
                        // The spacing recorded for a pair is the distance between the first curves
                        // of the two groups. It stays index-aligned with correctExtPlaneCurves.
                        var spacingForPlaneCurve = CurveUtils.GetDistanceBetweenParallelLines(
                            perimExteEdgeCurves[i].FirstOrDefault(),
                            perimInteEdgeCurves[j].FirstOrDefault());

                        correctExtPlaneCurves.Add(perimExteEdgeCurves[i]);
                        spacingForPlaneCurves.Add(spacingForPlaneCurve);
                        isCorrect = true;
                        // The loop does not stop at the first match. If several interior groups
                        // match one exterior group, that group and a spacing are added once for
                        // each match.
                        perimInteEdgeCurves.RemoveAt(j);
                    }
                }

                // Exterior groups with no interior partner are returned separately in
                // extPlaneCurves.
                if (!isCorrect) extPlaneCurves.Add(perimExteEdgeCurves[i]);
            }

            return (correctExtPlaneCurves, extPlaneCurves, perimInteEdgeCurves, spacingForPlaneCurves);
        }

        /// <summary>
        /// Compares the given curves with the bar's centerline segments in order, by approximate
        /// length rounded to four decimals. It returns false at the first difference. The loop runs
        /// for curves.Count, so the bar needs at least that many segments.
        /// </summary>
        private static bool CheckIfCurvesAndRebarLengthsAreEqual(Rebar rebar, List<Curve> curves)
        {
            var rebarCurvesList = rebar.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0).ToList();

            for (var i = 0; i < curves.Count; i++)
            {
                var curvLength = Math.Round(curves[i].ApproximateLength, 4);
                var rebarLength = Math.Round(rebarCurvesList[i].ApproximateLength, 4);

                if (curvLength != rebarLength)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
