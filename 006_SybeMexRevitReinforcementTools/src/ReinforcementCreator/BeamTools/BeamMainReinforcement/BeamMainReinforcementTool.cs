/*
 * Builds a beam's main longitudinal rebars from the configuration's main bar items. It also keeps
 * per-row layout records that GetMainBarDataByRowPos reads afterwards. All state lives in static
 * fields that CreateMainRebar resets, so GetMainBarDataByRowPos describes only the most recent
 * CreateMainRebar call and needs one to have run first. For each item, the code checks the bar
 * type, resolves the couplers and gets curve groups from BeamMainRebarCurvesCreator. GetRebarGroup
 * then turns each group into one rebar, laid out with spacing when the group holds several curve
 * sets. Once every item is done, all collected rebars get the host-face constraint and the
 * optional view settings.
 */
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamStirrupReinforcement;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SybeMex.Revit.ReinforcementTools.Services;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamMainReinforcement
{
    public class BeamMainReinforcementTool
    {
        /// <summary>
        /// These statics are overwritten at the start of each CreateMainRebar call, so they always
        /// refer to the latest beam and document.
        /// </summary>
        private static Document _doc;
        private static Element _beam;
        private static NumberingSchema _rebarNrSchema = null;

        private static string _partitionName;
        private static RebarStyle _rebarStyle = RebarStyle.Standard;
        private static RebarBarType _rebarBarType = null;
        private static RebarHookType _rebarHookType = null;

        private static RebarHookOrientation _rebarHookOrient = RebarHookOrientation.Right;

        private static ElementId _startCoupler;
        private static ElementId _endCoupler;
        private static XYZ _layoutDirection;
        private static List<List<Rebar>> _rebars;

        /// <summary>
        /// Per-row records used for placing other bars. The BarsSpacing slot is filled with the
        /// bar's total length and IsStartFromLeft with the bottom-stirrup binding flag, and
        /// GetMainBarDataByRowPos reads them under these names.
        /// </summary>
        private static List<(
            RowPosition RowPos,
            int Count,
            double BarsSpacing,
            bool IsStartFromLeft,
            HorizontalPosition HorPos,
            VerticalPosition VerPos,
            double VerDist,
            RebarBarType RebarBarType)> _mainBarDataByRowPos;

        /// <summary>
        /// Returns one list of rebars per main bar item that produced at least one bar; returns
        /// empty when there are no items or no location curve, and only sections the collector
        /// recognises get bars.
        /// </summary>
        public static List<List<Rebar>> CreateMainRebar(
          UIDocument uiDoc,
          Element beam,
          BeamReinforcementConfig rebarConfig)
        {
            _doc = uiDoc.Document;
            _beam = beam;
            _rebarNrSchema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
            _partitionName = rebarConfig.SupportBarConfig.CommonSettings.Partition;
            _rebars = new List<List<Rebar>>();
            _mainBarDataByRowPos = new List<(RowPosition, int, double, bool, HorizontalPosition, VerticalPosition, double, RebarBarType)>();

            if(rebarConfig.MainBarConfig.Items.Count == 0) return _rebars;

            var beamCollector = new BeamDataCollector(beam);
            if(beamCollector.GetLocationCurve() == null) return _rebars;

            // Mended: SectionShape has no Rectangular. Rect configurations have main bar settings, so
            // only a section the collector could not recognise is left without bars.
            if(beamCollector.BeamType != SectionShape.Undefined)
            {
                // The largest stirrup bar type is passed to the curve creator so the main bars can
                // be placed inside the stirrups.
                RebarBarType maxStirrupRebarType = BeamStirrupReinforcementTool.GetMaxStirrupRebarType(_doc, rebarConfig);
                _layoutDirection = beamCollector.FacingDirect;

                foreach(var mainItem in rebarConfig.MainBarConfig.Items)
                {
                    if(mainItem.RowPos == RowPosition.None) continue;

                    string startCouplerId = "-1";
                    string endCouplerId = "-1";
                    try
                    {
                        // A bar type that cannot be read stops the whole run. Bars from earlier
                        // items stay in the document and are still returned.
                        _ = mainItem.RebarBarType.Id;
                    }
                    catch(Exception)
                    {
                        MessageGenerator.WarningCount++;
                        return _rebars;
                    }
                    _rebarBarType = RebarCreator.GetRebarBarType(_doc, mainItem.RebarBarType);
                    try
                    {
                        // Each coupler is read on its own: a missing one keeps its id "-1", and a
                        // lookup that finds no element leaves that coupler null.
                        startCouplerId = mainItem.StartCoupler.Id;
                    }
                    catch(Exception) { }
                    try
                    {
                        endCouplerId = mainItem.EndCoupler.Id;
                    }
                    catch(Exception) { }
                    // GetElement takes the id string; with "-1" or an unknown id the lookup yields
                    // null, and no coupler is added at that end.
                    _startCoupler = _doc.GetElement(startCouplerId)?.Id;
                    _endCoupler = _doc.GetElement(endCouplerId)?.Id;

                    if(_rebarBarType == null)
                    {
                        string mainBarName = Localization.GetString("labelMainRebar", "Main rebar");
                        MessageGenerator.ShowRebarTypeWarning(rebarConfig.ConfigurationName + " -> " + mainBarName);
                        MessageGenerator.WarningCount++;
                        // A fresh empty list is returned rather than _rebars, so bars already
                        // created for earlier items are left out of the result.
                        return new List<List<Rebar>>();
                    }

                    var mainCreator = new BeamMainRebarCurvesCreator(beamCollector, mainItem, rebarConfig.BeamCovers, _rebarBarType, maxStirrupRebarType);
                    var (rebarCurvesList, barTotalLength, isBoundToTopVerStirrup, isBoundToBotVerStirrup, horPos) = mainCreator.GetMainCurvesLayoutData();

                    // Center rows are not recorded, so GetMainBarDataByRowPos never finds them.
                    if(mainItem.RowPos != RowPosition.None && mainItem.RowPos != RowPosition.Center)
                        _mainBarDataByRowPos.Add(
                            (mainItem.RowPos, mainItem.Count, barTotalLength, isBoundToBotVerStirrup, mainItem.HorPos, mainItem.VerPos, mainItem.VerDist, _rebarBarType));

                    // The top-stirrup binding flag decides on which side of the first bar the
                    // layout copies are spread.
                    GetRebarGroup(rebarCurvesList, isBoundToTopVerStirrup);
                }
            }
            // These post-steps run even when the section was Undefined and _rebars is empty.
            RebarCreator.SetPrefferedConstraintToHostFaceAll(_rebars);
            if(rebarConfig.MainBarConfig.CommonSettings.IsSolidInView)
                RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, _rebars);
            if(rebarConfig.MainBarConfig.CommonSettings.IsUnobscured)
                RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, _rebars);

            return _rebars;
        }

        /// <summary>
        /// Returns horizontal axis offsets for the bars recorded for rowPos, together with the
        /// vertical distance and model diameter taken from the last matching record. The offsets
        /// are sorted from largest to smallest.
        /// </summary>
        public static (List<double> mainRebarAxisOffsetList, double barsSpacing, double barDiameter) GetMainBarDataByRowPos(
            RowPosition rowPos,
            BeamDataCollector elementData,
            BeamReinforcementConfig rebarConfig)
        {
            SectionShape beamType = elementData.BeamType;
            // Half the difference between the full width and the web width, used to shift offsets
            // for L sections. For example, a width of 0.5 and a web of 0.3 give 0.1.
            double webCutOffset = (elementData.Width - elementData.WebWidth) / 2;
            double coverCutOffset = (rebarConfig.BeamCovers.Left - rebarConfig.BeamCovers.Right) / 2;

            // Only records whose vertical position is None, SeatTopStirrup or TopStirrup are used.
            var foundTopRebars = _mainBarDataByRowPos.FindAll(x => 
                x.RowPos == rowPos && 
                (x.VerPos == VerticalPosition.None || x.VerPos == VerticalPosition.SeatTopStirrup || x.VerPos == VerticalPosition.TopStirrup));

            var mainRebarAxisOffsetList = new List<double>();
            double barsSpacing = 0;
            double barDiameter = 0;
            foreach(var barData in foundTopRebars)
            {
                // A single bar placed from the right sits at the right end of its span. With
                // BarsSpacing 0.4 and webCutOffset 0.1 the offset is -0.3, or -0.1 for LLeft.
                if(barData.HorPos == HorizontalPosition.FromRight && 
                    barData.Count == 1 && 
                    barData.IsStartFromLeft == false)
                {
                    double axisOffset = -barData.BarsSpacing / 2 - webCutOffset;
                    if(beamType == SectionShape.LLeft) axisOffset = -barData.BarsSpacing / 2 + webCutOffset;
                    mainRebarAxisOffsetList.Add(Math.Round(axisOffset, 4));
                }
                else if(beamType == SectionShape.LRight && barData.IsStartFromLeft == false)
                {
                    double startAxisOffset = barData.BarsSpacing / 2 - webCutOffset;     // start from left to right
                    mainRebarAxisOffsetList.Add(Math.Round(startAxisOffset, 4));
                    // The bars are spread evenly over BarsSpacing. With a count of 1 the loop does
                    // not run, so only the start offset is added.
                    double step = barData.BarsSpacing / (barData.Count - 1);
                    for(int i = 1; i < barData.Count; i++)
                    {
                        double nextAxisOffset = startAxisOffset - step * i;
                        mainRebarAxisOffsetList.Add(Math.Round(nextAxisOffset, 4));
                    }
                }
                else if(beamType == SectionShape.LLeft && barData.IsStartFromLeft == false)
                {
                    double startAxisOffset = barData.BarsSpacing / 2 + webCutOffset;     // start from right to left
                    mainRebarAxisOffsetList.Add(Math.Round(startAxisOffset, 4));
                    double step = barData.BarsSpacing / (barData.Count - 1);
                    for(int i = 1; i < barData.Count; i++)
                    {
                        double nextAxisOffset = startAxisOffset - step * i;
                        mainRebarAxisOffsetList.Add(Math.Round(nextAxisOffset, 4));
                    }
                }
                else
                {
                    // Example: BarsSpacing 0.6 with Count 4 gives a start of 0.3 and a step of
                    // 0.2, so the offsets are 0.3, 0.1, -0.1 and -0.3.
                    double startAxisOffset = barData.BarsSpacing / 2;     // centered
                    mainRebarAxisOffsetList.Add(Math.Round(startAxisOffset, 4));
                    double step = barData.BarsSpacing / (barData.Count - 1);
                    for(int i = 1; i < barData.Count; i++)
                    {
                        double nextAxisOffset = startAxisOffset - step * i;
                        mainRebarAxisOffsetList.Add(Math.Round(nextAxisOffset, 4));
                    }
                }
                // These are overwritten on each pass, so the last matching record wins. With no
                // matches, both stay 0.
                barsSpacing = barData.VerDist;
                barDiameter = barData.RebarBarType.BarModelDiameter;
            }

            // Unequal side covers shift every offset by half their difference. For example, Left
            // 0.05 and Right 0.03 subtract 0.01.
            if(rebarConfig.BeamCovers.Left != rebarConfig.BeamCovers.Right)
            {
                for(int i = 0; i < mainRebarAxisOffsetList.Count; i++)
                {
                    mainRebarAxisOffsetList[i] -= coverCutOffset;
                }
            }

            mainRebarAxisOffsetList = mainRebarAxisOffsetList.OrderByDescending(x => x).ToList();

            return (mainRebarAxisOffsetList, barsSpacing, barDiameter);
        }

        /// <summary>
        /// For each group, reports how many curve sets it has and the spacing between its first two
        /// sets. The spacing is measured between their first curves and rounded to 7 places.
        /// </summary>
        private static (List<int> groupLengths, List<double> yOffset) GetCurvesGroupData(
            List<List<List<Curve>>> curvesGroups)
        {
            var groupLengths = new List<int>();
            var yOffsets = new List<double>();
            foreach(var curvesGroup in curvesGroups)
            {
                groupLengths.Add(curvesGroup.Count);
                // A group with a single set is not laid out, so its spacing is recorded as 0.
                if(curvesGroup.Count == 1)
                {
                    yOffsets.Add(0);
                    continue;
                }
                double offSet = Math.Round(
                    Geometry.CurveUtils.GetDistanceBetweenParallelLines(curvesGroup[0][0], curvesGroup[1][0]), 7);
                yOffsets.Add(offSet);
            }
            return (groupLengths, yOffsets);
        }

        /// <summary>
        /// Builds one rebar per curve group from the group's first curve set. It spreads copies
        /// when the group has more sets, assigns the numbering partition and adds couplers. The
        /// non-empty result becomes one entry of _rebars.
        /// </summary>
        private static void GetRebarGroup(
            List<List<List<Curve>>> rebarCurvesList,
            bool normalSide)
        {
            string invalidName = Localization.GetString("labelInvalidName", "Invalid name");
            List<Rebar> rebarGroup = new List<Rebar>();
            var groupData = GetCurvesGroupData(rebarCurvesList);
            for(int i = 0; i < rebarCurvesList.Count; i++)
            {
                var creatorData = new RebarCreatorData(
                    _beam,
                    rebarCurvesList[i].FirstOrDefault(),
                    _rebarStyle,
                    _rebarBarType,
                    _rebarHookType,
                    _rebarHookType,
                    _rebarHookOrient,
                    _rebarHookOrient,
                    0,
                    0);
                Rebar curRebar = RebarCreator.CreateSingleRebar(_doc, creatorData, _layoutDirection);

                if(curRebar != null)
                {
                    // The layout count equals the number of sets in the group, and the spacing
                    // comes from GetCurvesGroupData.
                    if(groupData.groupLengths[i] > 1)
                        RebarCreator.SetLayoutNumberWithSpacing(curRebar, groupData.groupLengths[i], groupData.yOffset[i], normalSide);
                    ISet<ElementId> consistentInSequence = new HashSet<ElementId>() { curRebar.Id };
                    // The partition is assigned only when the name is non-blank and valid. The out
                    // argument overwrites the localized invalidName text.
                    if(!string.IsNullOrWhiteSpace(_partitionName) && NumberingSchema.IsValidPartitionName(_partitionName, out invalidName))
                    {
                        _rebarNrSchema.AssignElementsToSequence(consistentInSequence, _partitionName);
                    }
                    // Index 0 is the start end of the bar and index 1 is the end.
                    if(_startCoupler != null)
                        RebarCreator.CreateRebarCoupler(_doc, curRebar, _startCoupler, 0);
                    if(_endCoupler != null)
                        RebarCreator.CreateRebarCoupler(_doc, curRebar, _endCoupler, 1);
                    rebarGroup.Add(curRebar);
                }
            }
            // Groups that produced no rebar are skipped, so indices in _rebars need not match
            // curve group indices.
            if(rebarGroup.Count != 0) _rebars.Add(rebarGroup);
            // This runs over every group collected so far, not just the one added by this call.
            RebarCreator.ChangeLayoutNrWithSpToFixedNumber(_rebars);
        }
    }
}
