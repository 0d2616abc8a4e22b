/*
 * Builds a column's longitudinal rebar in the active Revit document from a column reinforcement
 * configuration. CreateMainRebar reads section data and row curves inside sub-transactions that
 * are always rolled back, so only the values read from them survive. For each configured row it
 * creates bars through GetRebar (round configurations, one bar per curve set) or GetRebarGrouped
 * (one fixed-number layout per group), adding couplers and a numbering partition to each bar. Both
 * static fields are reset at the start of every CreateMainRebar call, and the row data recorded
 * there is what GetMainBarDataByRowPos later reads, so that method only sees rows from the most
 * recent column processed.
 */
namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnMainReinforcement
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Structure;
    using Autodesk.Revit.UI;
    using SybeMex.Geometry;
    using Ac.Mui;
    using SybeMex.Revit.ReinforcementTools.Enums;
    using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
    using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
    using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnStirrupReinforcement;
    using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model;
    using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
    using SybeMex.Revit.ReinforcementTools.Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Automatic creation of column’s longitudinal reinforcement.
    /// </summary>
    public class ColumnMainReinforcementTool
    {
        /// <summary>
        /// Current document.
        /// </summary>
        private static Document _doc;

        /// <summary>
        /// Main rebar data by row position.
        /// </summary>
        private static List<(RowPosition RowPos, int Count, double ArrayLength, bool ShouldBeExcluded,
                      HorizontalPosition HorPos, VerticalPosition VerPos, double VerDist, RebarBarType MainBarType)>
                      _mainBarDataByRowPos;

        #region Main rebar

        /// <summary>
        /// Create main rebar.
        /// </summary>
        /// <param name="uiDoc"> User interface document.</param>
        /// <param name="column"> Current element.</param>
        /// <param name="rebarConfig"> Column rebar configuration.</param>
        /// <returns> Created rebar.</returns>
        public static List<List<Rebar>> CreateMainRebar(UIDocument uiDoc, Element column, ColumnReinforcementConfig rebarConfig)
        {
            // Both static fields are reassigned here, so rows recorded for a previous column are
            // discarded; GetMainBarDataByRowPos must run after this call for the same column.
            _doc = uiDoc.Document;
            _mainBarDataByRowPos =
                new List<(RowPosition RowPos, int Count, double ArrayLength, bool ShouldBeExcluded,
                          HorizontalPosition HorPos, VerticalPosition VerPos, double VerDist, RebarBarType MainBarType)>();
            // Each inner list will hold the bars of one configured row; when the configuration has
            // no items this stays empty and still goes through the constraint and view steps at
            // the end.
            var rebar = new List<List<Rebar>>();
            if (rebarConfig.MainBarConfig.Items.Count != 0)
            {
                var isArrayLength = true;

                List<List<List<Curve>>> groupedCurvesBySecShape;
                XYZ handDirect;

                // Get section type.
                SectionShape sectionType;
                ColumnDataCollector elementData;
                // The collector is built inside a sub-transaction that is always rolled back, so
                // any model changes made while measuring the column are undone and only the
                // section type and hand direction read from it are kept.
                using (SubTransaction subTransaction = new SubTransaction(_doc))
                {
                    subTransaction.Start();
                    elementData = new ColumnDataCollector(column, isArrayLength);
                    sectionType = elementData.SectionType;
                    handDirect = elementData.HandleDirect;
                    // A column without a location curve produces no rebar; the empty list is
                    // returned before any constraint or view settings are applied.
                    if (elementData.GetLocationCurve() == null)
                    {
                        subTransaction.RollBack();
                        return rebar;
                    }
                    subTransaction.RollBack();
                }

                // An undefined section skips all row processing but still falls through to the
                // final steps with an empty list.
                if (sectionType != SectionShape.Undefined)
                {
                    // The largest stirrup bar type is looked up once and passed to every row's
                    // curves creator along with the covers.
                    RebarBarType maxRebarType = ColumnStirrupReinforcementTool.GetMaxStirrupRebarType(_doc, rebarConfig);
                    RebarStyle rebarStyle = RebarStyle.Standard;
                    // Hooks stay null and the style stays standard for every row; these values are
                    // passed unchanged to GetRebar or GetRebarGrouped.
                    RebarHookType hookTypeStart = null;
                    RebarHookType hookTypeEnd = null;
                    RebarHookOrientation hookOrientStart = RebarHookOrientation.Right;
                    RebarHookOrientation hookOrientEnd = RebarHookOrientation.Right;

                    var schema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
                    var partition = rebarConfig.MainBarConfig.CommonSettings.Partition;
                    // The protrusion flags are computed over all items before the loop, so each
                    // row's curves creator knows whether the configuration also has bottom or top
                    // protrusion rows.
                    bool isColumnBotProtrusion = rebarConfig.MainBarConfig.Items.Exists(x => x.RowPos == RowPosition.BotProtrusion);
                    bool isColumnTopProtrusion = rebarConfig.MainBarConfig.Items.Exists(x => x.RowPos == RowPosition.TopProtrusion);

                    GlobalToolHelper.CheckPts = new List<ColumnCheckPoint>();
                    foreach (var mainBarItem in rebarConfig.MainBarConfig.Items)
                    {
                        // Items with no row position are skipped entirely: they create no bars and
                        // record no row data.
                        if (mainBarItem.RowPos != RowPosition.None)
                        {
                            var idStartCoupler = "-1";
                            var idEndCoupler = "-1";
                            // Reading the bar type's Id serves as a probe; if it throws, the
                            // warning count is raised and the bars built for earlier rows are
                            // returned at once, without the host-face constraint or view settings
                            // applied at the end.
                            try
                            {
                                var id = mainBarItem.RebarBarType.Id;
                            }
                            catch (Exception)
                            {
                                MessageGenerator.WarningCount++;
                                return rebar;
                            }

                            // A configured type that cannot be resolved to a document bar type
                            // returns null, which is handled by the else branch below.
                            var rebarBarType = RebarCreator.GetRebarBarType(_doc, mainBarItem.RebarBarType);

                            // Couplers are optional; when either is absent the ids stay "-1", the
                            // element lookup returns null and no coupler is created at that end.
                            // Each coupler is read on its own, so a missing one does not skip the other.
                            try
                            {
                                idStartCoupler = mainBarItem.StartCoupler.Id;
                            }
                            catch (Exception)
                            {
                            }
                            try
                            {
                                idEndCoupler = mainBarItem.EndCoupler.Id;
                            }
                            catch (Exception)
                            {
                            }

                            var startCouplerId = _doc.GetElement(idStartCoupler)?.Id;
                            var endCouplerId = _doc.GetElement(idEndCoupler)?.Id;

                            if (rebarBarType != null)
                            {
                                // Get rebar curves.
                                double arrayLength;

                                // Curves are computed in a second rolled-back sub-transaction,
                                // with the collector rebuilt for each row. ArrayLength is read
                                // before the rollback so its value survives.
                                using (SubTransaction subTransaction = new SubTransaction(_doc))
                                {
                                    subTransaction.Start();
                                    elementData = new ColumnDataCollector(column, isArrayLength);
                                    ColumnMainRebarCurvesCreator mainBarCurvesCreator =
                                        new ColumnMainRebarCurvesCreator(column, elementData, rebarConfig.MainBarConfig, mainBarItem,
                                                                         rebarConfig.Covers, rebarBarType, maxRebarType,
                                                                         isColumnBotProtrusion, isColumnTopProtrusion);
                                    groupedCurvesBySecShape = mainBarCurvesCreator.GetGroupedCurvesBySectionShape();
                                    arrayLength = mainBarCurvesCreator.ArrayLength;
                                    subTransaction.RollBack();
                                }
                                var shouldBeExcluded = false;
                                // The branch depends on the configuration's BType, not on the
                                // section type read from the column: round configurations get one
                                // bar per curve set, and all others get one bar per group with a
                                // fixed-number layout.
                                if (rebarConfig.BType == SectionShape.Round)
                                {
                                    // Create rebar without group.
                                    var rebarCreated = GetRebar(column, groupedCurvesBySecShape, mainBarItem.HorPos,
                                                                  rebarStyle, rebarBarType, hookTypeStart, hookTypeEnd, hookOrientStart, hookOrientEnd,
                                                                  handDirect, schema, partition, startCouplerId, endCouplerId);
                                    rebar.Add(rebarCreated);
                                }
                                else
                                {
                                    // Create rebar with group.
                                    var rebarCreated = GetRebarGrouped(column, groupedCurvesBySecShape, mainBarItem.HorPos,
                                                                    rebarStyle, rebarBarType, hookTypeStart, hookTypeEnd, hookOrientStart, hookOrientEnd,
                                                                    handDirect, schema, partition, startCouplerId, endCouplerId);
                                    rebar.Add(rebarCreated);
                                }

                                if (mainBarItem.RowPos != RowPosition.None)
                                {
                                    // Only rows whose bar type resolved are recorded; this tuple
                                    // is the data GetMainBarDataByRowPos filters and turns into
                                    // offsets.
                                    _mainBarDataByRowPos.Add((mainBarItem.RowPos, mainBarItem.Count, arrayLength, shouldBeExcluded,
                                                              mainBarItem.HorPos, mainBarItem.VerPos, mainBarItem.VerDist, rebarBarType));
                                }
                            }
                            else
                            {
                                // An unresolved bar type ends the whole call with an empty list,
                                // even if earlier rows already created bars.
                                var message = Localization.GetString("labelMainRebar", "Main rebar");
                                MessageGenerator.ShowRebarTypeWarning($"{rebarConfig.ConfigurationName} -> {message}");
                                MessageGenerator.WarningCount++;
                                // !!! - Stop here because the configuration is broken!
                                return new List<List<Rebar>>();
                            }
                        }
                    }
                }
            }

            // The host-face constraint is applied to every created bar before the view settings,
            // and only on paths that reach this point.
            RebarCreator.SetPrefferedConstraintToHostFaceAll(rebar);
            // Both view options act only on the UI document's active view.
            if (rebarConfig.MainBarConfig.CommonSettings.IsSolidInView)
            {
                RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, rebar);
            }
            if (rebarConfig.MainBarConfig.CommonSettings.IsUnobscured)
            {
                RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, rebar);
            }
            return rebar;
        }

        #endregion
        //_____________________________________________________________________

        #region Common methods

        /// <summary>
        /// Get main bar data by row position.
        /// </summary>
        /// <param name="rowPos"> Row position.</param>
        /// <param name="elementData"> Column data collector.</param>
        /// <param name="rebarConfig"> Column rebar configuration.</param>
        /// <returns> Main bar data (distance list, vertical step distance, rebar diameter, section shape).</returns>
        public static (List<double> distList, double ArayStep, double rebarDiameter, SectionShape sectionShape)
            GetMainBarDataByRowPos(RowPosition rowPos,
                                ColumnDataCollector elementData, ColumnReinforcementConfig rebarConfig)
        {
            // Returns the horizontal offsets of the bars in the requested row, measured about the
            // section centre and sorted in descending order, together with the vertical step and
            // bar diameter of the last matching recorded row and the column's section shape.
            SectionShape sectionShape = elementData.SectionType;
            // Half the difference between full width and web width; for example, width 0.8 and web
            // width 0.4 give 0.2, which shifts the offsets of L-shaped sections.
            var protrusionCenter = (elementData.Width - elementData.WebWidth) / 2;
            // Half the difference between left and right cover; for example, left 0.05 and right
            // 0.03 give 0.01, which is subtracted from every offset when the covers differ.
            var dCover = (rebarConfig.Covers.Left - rebarConfig.Covers.Right) / 2;
            // Only rows with the requested position and a vertical position of the enum's zero
            // value, SeatTopStirrup, TopStirrup or Center are used; rows at any other vertical
            // position are ignored.
            var rowList = _mainBarDataByRowPos.FindAll(x => x.RowPos == rowPos
                                                         && (x.VerPos == 0 ||
                                                             x.VerPos == VerticalPosition.SeatTopStirrup || x.VerPos == VerticalPosition.TopStirrup ||
                                                             x.VerPos == VerticalPosition.Center));

            List<double> distList = new List<double>();
            var step = 0.0;
            var rebarDiameter = 0.0;
            foreach (var row in rowList)
            {
                // A single bar placed from the right gets one offset at minus half the array
                // length minus the protrusion centre. For example, array length 0.6 and protrusion
                // centre 0.2 give -0.5, and an LLeft section gives -0.1. A FromRight row with more
                // than one bar falls through to the shape branches.
                if (row.HorPos == HorizontalPosition.FromRight && row.Count == 1 && !row.ShouldBeExcluded)
                {
                    var dist = -row.ArrayLength / 2 - protrusionCenter;
                    if (sectionShape == SectionShape.LLeft)
                    {
                        dist = -row.ArrayLength / 2 + protrusionCenter;
                    }
                    distList.Add(Math.Round(dist, 4));
                }
                else if (sectionShape == SectionShape.LRight && !row.ShouldBeExcluded)
                {
                    // For an LRight section, the offsets start at half the array length minus the
                    // protrusion centre and step down by ArrayLength/(Count-1). For example,
                    // length 0.6, count 4 and protrusion centre 0.2 give 0.1, -0.1, -0.3 and -0.5.
                    var dist = row.ArrayLength / 2 - protrusionCenter;
                    distList.Add(Math.Round(dist, 4));
                    // With Count 1 this division gives infinity, but the loop below does not run,
                    // so only the first offset is added.
                    var d = row.ArrayLength / (row.Count - 1);
                    for (int i = 1; i < row.Count; i++)
                    {
                        var distL = dist - d * i;
                        distList.Add(Math.Round(distL, 4));
                    }
                }
                else if (sectionShape == SectionShape.LLeft && !row.ShouldBeExcluded)
                {
                    // An LLeft section uses the same stepping, shifted the other way by the
                    // protrusion centre; for example, length 0.6, count 4 and protrusion centre
                    // 0.2 give 0.5, 0.3, 0.1 and -0.1.
                    var dist = row.ArrayLength / 2 + protrusionCenter;
                    distList.Add(Math.Round(dist, 4));
                    var d = row.ArrayLength / (row.Count - 1);
                    for (int i = 1; i < row.Count; i++)
                    {
                        var distL = dist - d * i;
                        distList.Add(Math.Round(distL, 4));
                    }
                }
                else
                {
                    // Undefined and Straight.
                    var dist = row.ArrayLength / 2;
                    // Every shape not matched above is centred: for example, length 0.6 and count
                    // 3 give 0.3, 0 and -0.3.
                    distList.Add(Math.Round(dist, 4));
                    var d = row.ArrayLength / (row.Count - 1);
                    for (int i = 1; i < row.Count; i++)
                    {
                        var distL = dist - d * i;
                        distList.Add(Math.Round(distL, 4));
                    }
                }

                // Step and diameter are overwritten on each row, so the last matching row wins;
                // with no matching rows, both stay 0 and the list is empty.
                step = row.VerDist;
                rebarDiameter = row.MainBarType is null ? 0 : row.MainBarType.BarModelDiameter;
            }
            // Every offset is shifted by the cover difference; for example, 0.3 becomes 0.29 with
            // the 0.01 from above.
            if (rebarConfig.Covers.Left != rebarConfig.Covers.Right)
            {
                for (int i = 0; i < distList.Count; i++)
                {
                    distList[i] -= dCover;
                }
            }

            // Sorting puts the largest offset first regardless of which row produced it; equal
            // offsets from different rows are both kept.
            distList = distList.OrderByDescending(x => x).ToList();
            return (distList, step, rebarDiameter, sectionShape);
        }

        /// <summary>
        /// Get rebar grouped.
        /// </summary>
        /// <param name="column"> Element.</param>
        /// <param name="curvesList"> Curves list.</param>
        /// <param name="horPos"> Horizontal position.</param>
        /// <param name="rebarStyle"> Rebar style.</param>
        /// <param name="rebarType"> Rebar type.</param>
        /// <param name="startHookType"> Start hook type.</param>
        /// <param name="endHookType"> End hook type.</param>
        /// <param name="startHookOrient"> Start hook orientation.</param>
        /// <param name="endHookOrient"> End hook orientation.</param>
        /// <param name="layoutDirect"> Layout direction.</param>
        /// <param name="rebarNrSchema"> Rebar numbering schema.</param>
        /// <param name="partitionName"> Partition name.</param>
        /// <param name="startCoupler"> Start coupler type id.</param>
        /// <param name="endCoupler"> End coupler type id.</param>
        /// <returns> Grouped rebar.</returns>
        private static List<Rebar> GetRebarGrouped(Element column, List<List<List<Curve>>> curvesList,
                                                   HorizontalPosition horPos,
                                                   RebarStyle rebarStyle, RebarBarType rebarType, RebarHookType startHookType,
                                                   RebarHookType endHookType, RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient,
                                                   XYZ layoutDirect, NumberingSchema rebarNrSchema, string partitionName,
                                                   ElementId startCoupler, ElementId endCoupler)
        {
            string message = Localization.GetString("labelInvalidName", "Invalid name");
            var rebarList = new List<Rebar>();
            (List<int> Nums, List<double> Spacings) groupData = CurveShapeGenerator.GetCurvesGroupData(curvesList); // mended: the callee's elements have no names
            // Runs before any new bar is created, using the same curves and group data that drive
            // the layouts below.
            RebarCreator.CheckForExistingRebarGroupInElement(column, curvesList, groupData.Nums, groupData.Spacings);
            bool isLayoutDirect;
            // Bars placed from the right are laid out opposite to the bar normal; every other
            // horizontal position lays out along it.
            if (horPos == HorizontalPosition.FromRight)
            {
                isLayoutDirect = false;
            }
            else
            {
                isLayoutDirect = true;
            }

            for (int i = 0; i < curvesList.Count; i++)
            {
                // Only the first curve set of each group is drawn; the rest of the group is
                // produced by the fixed-number layout set below.
                List<Curve> curves = curvesList[i].FirstOrDefault();
                XYZ normalXYZ;
                if (curves.Count > 1)
                {
                    CurveLoop curveLoop = new CurveLoop();
                    curves.ForEach(x => curveLoop.Append(x));

                    // A multi-curve shape uses its loop's plane normal when the loop is planar,
                    // otherwise the layout direction. The normal is then flipped if it does not
                    // point to the layout direction's side, so bars in every group face the same
                    // way. A single curve uses the layout direction directly.
                    normalXYZ = curveLoop.HasPlane() ? curveLoop.GetPlane().Normal : layoutDirect;
                    if (!normalXYZ.IsVectorPointingToSide(layoutDirect))
                    {
                        normalXYZ = normalXYZ.Negate();
                    }
                }
                else
                {
                    normalXYZ = layoutDirect;
                }

                var creatorData = new RebarCreatorData(column, curves, rebarStyle, rebarType, startHookType, endHookType,
                                                      startHookOrient, endHookOrient);
                var rebar = RebarCreator.CreateSingleRebar(_doc, creatorData, normalXYZ);

                // Total layout length is the spacing times one less than the count; for example,
                // spacing 0.1 and 5 bars give 0.4. A group of one stays a single bar.
                var totalSpacing = groupData.Spacings[i] * (groupData.Nums[i] - 1);
                if (groupData.Nums[i] > 1)
                {
                    RebarCreator.SetLayoutFixedNumber(rebar, groupData.Nums[i], totalSpacing, isLayoutDirect);
                }
                // Coupler end index 0 is the bar start and 1 is the bar end; a null id means no
                // coupler at that end.
                if (startCoupler != null)
                {
                    RebarCreator.CreateRebarCoupler(_doc, rebar, startCoupler, 0);
                }
                if (endCoupler != null)
                {
                    RebarCreator.CreateRebarCoupler(_doc, rebar, endCoupler, 1);
                }

                ISet<ElementId> idSet = new HashSet<ElementId>() { rebar?.Id };
                // The bar joins the partition only when the name is non-blank and the schema
                // accepts it as valid; otherwise no partition is assigned.
                if (!String.IsNullOrWhiteSpace(partitionName) && NumberingSchema.IsValidPartitionName(partitionName, out message))
                {
                    rebarNrSchema.AssignElementsToSequence(idSet, partitionName);
                }
                rebarList.Add(rebar);
            }
            return rebarList;
        }

        /// <summary>
        /// Get rebar.
        /// </summary>
        /// <param name="column"> Element.</param>
        /// <param name="curvesList"> Curves list.</param>
        /// <param name="horPos"> Horizontal position.</param>
        /// <param name="rebarStyle"> Rebar style.</param>
        /// <param name="rebarType"> Rebar type.</param>
        /// <param name="startHookType"> Start hook type.</param>
        /// <param name="endHookType"> End hook type.</param>
        /// <param name="startHookOrient"> Start hook orientation.</param>
        /// <param name="endHookOrient"> End hook orientation.</param>
        /// <param name="layoutDirect"> Layout direction.</param>
        /// <param name="rebarNrSchema"> Rebar numbering schema.</param>
        /// <param name="partitionName"> Partition name.</param>
        /// <param name="startCoupler"> Start coupler type id.</param>
        /// <param name="endCoupler"> End coupler type id.</param>
        /// <returns> Rebar.</returns>
        private static List<Rebar> GetRebar(Element column, List<List<List<Curve>>> curvesList, HorizontalPosition horPos,
                                           RebarStyle rebarStyle, RebarBarType rebarType, RebarHookType startHookType,
                                           RebarHookType endHookType, RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient,
                                           XYZ layoutDirect, NumberingSchema rebarNrSchema, string partitionName,
                                           ElementId startCoupler, ElementId endCoupler)
        {
            // Unlike the grouped variant, every curve set in every group becomes its own single
            // bar, with no fixed-number layouts.
            string message = Localization.GetString("labelInvalidName", "Invalid name");
            var rebarList = new List<Rebar>();
            // Runs before any new bar is created, using the same curves that will be turned into
            // bars below.
            RebarCreator.CheckForExistingRebarInElement(column, curvesList);
            for (int i = 0; i < curvesList.Count; i++)
            {
                foreach (var curves in curvesList[i])
                {
                    XYZ normalXYZ;
                    // The normal is chosen as in the grouped variant: the plane normal of a planar
                    // multi-curve loop, flipped toward the layout direction's side, and the layout
                    // direction itself for a single curve or a non-planar loop.
                    if (curves.Count > 1)
                    {
                        CurveLoop curveLoop = new CurveLoop();
                        curves.ForEach(x => curveLoop.Append(x));

                        normalXYZ = curveLoop.HasPlane() ? curveLoop.GetPlane().Normal : layoutDirect;
                        if (!normalXYZ.IsVectorPointingToSide(layoutDirect))
                        {
                            normalXYZ = normalXYZ.Negate();
                        }
                    }
                    else
                    {
                        normalXYZ = layoutDirect;
                    }

                    var creatorData = new RebarCreatorData(column, curves, rebarStyle, rebarType, startHookType, endHookType,
                                                          startHookOrient, endHookOrient);
                    var rebar = RebarCreator.CreateSingleRebar(_doc, creatorData, normalXYZ);

                    // Couplers go on both ends of each individual bar, with index 0 for the start
                    // and 1 for the end.
                    if (startCoupler != null)
                    {
                        RebarCreator.CreateRebarCoupler(_doc, rebar, startCoupler, 0);
                    }
                    if (endCoupler != null)
                    {
                        RebarCreator.CreateRebarCoupler(_doc, rebar, endCoupler, 1);
                    }

                    ISet<ElementId> idSet = new HashSet<ElementId>() { rebar?.Id };
                    // Partition assignment follows the same validity rule as the grouped variant,
                    // applied bar by bar.
                    if (!String.IsNullOrWhiteSpace(partitionName) && NumberingSchema.IsValidPartitionName(partitionName, out message))
                    {
                        rebarNrSchema.AssignElementsToSequence(idSet, partitionName);
                    }
                    rebarList.Add(rebar);
                }

            }
            return rebarList;
        }

        #endregion
    }
}
