/*
 * Builds a beam's support rebars, drawn in the stirrup/tie style, from the support items in the
 * configuration. Static state is reset on each CreateSupportRebar call. For each item, the code
 * checks the bar type, gets curve groups from BeamSupportCurvesCreator and picks a layout
 * direction from the bar shape, reversing it on request. GetRebarGroup then makes one rebar per
 * curve group, spreads layout copies and assigns the numbering partition. Finally every created
 * rebar gets the host-face constraint and the optional view settings.
 */
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SybeMex.Revit.ReinforcementTools.Services;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamSupportReinforcement
{
    public class BeamSupportReinforcementTool
    {
        /// <summary>
        /// These are overwritten at the start of each CreateSupportRebar call and hold only the
        /// current beam's data.
        /// </summary>
        private static Document _doc;
        private static Element _beam;
        private static NumberingSchema _rebarNrSchema = null;

        private static string _partitionName;
        private static RebarStyle _rebarStyle = RebarStyle.StirrupTie;
        private static RebarBarType _rebarBarType = null;
        private static RebarHookType _rebarHookType = null;

        private static RebarHookOrientation _rebarHookOrient = RebarHookOrientation.Right;

        private static XYZ _layoutDirection;
        private static List<List<Rebar>> _rebars;

        public static List<List<Rebar>> CreateSupportRebar(
          UIDocument uiDoc,
          Element beam,
          BeamReinforcementConfig rebarConfig)
        {
            _doc = uiDoc.Document;
            _beam = beam;
            _rebarNrSchema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
            _partitionName = rebarConfig.SupportBarConfig.CommonSettings.Partition;
            // Returns empty when there are no support items or no location curve; as with main
            // bars, only sections the collector recognises get bars.
            _rebars = new List<List<Rebar>>();

            if(rebarConfig.SupportBarConfig.Items.Count == 0) return _rebars;

            var beamCollector = new BeamDataCollector(beam);
            if(beamCollector.GetLocationCurve() == null) return _rebars;

            if(beamCollector.BeamType != Enums.SectionShape.Undefined) // mended: there is no Rectangular
            {
                foreach(var supportItem in rebarConfig.SupportBarConfig.Items)
                {
                    _rebarBarType = RebarCreator.GetRebarBarType(_doc, supportItem.RebarBarType);

                    // A missing bar type aborts all remaining items.
                    if(_rebarBarType == null)
                    {
                        string supportName = Localization.GetString("labelSupport", "Support");
                        MessageGenerator.ShowRebarTypeWarning(rebarConfig.ConfigurationName + " -> " + supportName);
                        MessageGenerator.WarningCount++;
                        // A fresh empty list is returned, so bars already created for earlier
                        // items are not in the result.
                        return new List<List<Rebar>>();
                    }

                    var supportCreator = new BeamSupportCurvesCreator(beamCollector, supportItem, _rebarBarType);
                    var rebarCurvesList = supportCreator.GetSupportMultipleCurves();
                    // U-shaped bars are laid out along the beam's facing direction and all other
                    // shapes along its normal. Reverse then flips whichever was chosen.
                    _layoutDirection = supportItem.BarShape == Enums.BarShape.UShape ? beamCollector.FacingDirect : beamCollector.Normal;
                    if(supportItem.LayoutDirection == FramingExtensions4D.Forms.SmartDetails.WorkShop.LayoutDirection.Reverse) _layoutDirection = _layoutDirection.Negate();
                    GetRebarGroup(rebarCurvesList);
                }
            }
            // These post-steps also run when the section is Undefined and no bars were made.
            RebarCreator.SetPrefferedConstraintToHostFaceAll(_rebars);
            if(rebarConfig.SupportBarConfig.CommonSettings.IsSolidInView)
                RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, _rebars);
            if(rebarConfig.SupportBarConfig.CommonSettings.IsUnobscured)
                RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, _rebars);

            return _rebars;
        }

        /// <summary>
        /// Gives each group's set count and the distance between its first two sets' first curves,
        /// rounded to 7 places. Single-set groups get 0.
        /// </summary>
        private static (List<int> groupLengths, List<double> yOffset) GetCurvesGroupData(
            List<List<List<Curve>>> curvesGroups)
        {
            var groupLengths = new List<int>();
            var yOffsets = new List<double>();
            foreach(var curvesGroup in curvesGroups)
            {
                groupLengths.Add(curvesGroup.Count);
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
        /// Creates one rebar per curve group from its first curve set, with no hook types.
        /// Non-empty results are added to _rebars as one group.
        /// </summary>
        private static void GetRebarGroup(
            List<List<List<Curve>>> rebarCurvesList)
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
                    null,
                    null,
                    _rebarHookOrient,
                    _rebarHookOrient,
                    0,
                    0);

                Rebar curRebar = RebarCreator.CreateSingleRebar(_doc, creatorData, _layoutDirection);

                if(curRebar != null)
                {
                    if(groupData.groupLengths[i] > 1)
                        RebarCreator.SetLayoutNumberWithSpacing(curRebar, groupData.groupLengths[i], groupData.yOffset[i], true);
                    ISet<ElementId> consistentInSequence = new HashSet<ElementId>() { curRebar.Id };
                    // Partition assignment needs a non-blank name that NumberingSchema accepts.
                    // Otherwise the rebar keeps its default numbering.
                    if(!string.IsNullOrWhiteSpace(_partitionName) && NumberingSchema.IsValidPartitionName(_partitionName, out invalidName))
                    {
                        _rebarNrSchema.AssignElementsToSequence(consistentInSequence, _partitionName);
                    }
                    rebarGroup.Add(curRebar);
                }
            }
            // Groups whose rebars all failed to create are dropped.
            if(rebarGroup.Count != 0) _rebars.Add(rebarGroup);
        }
    }
}
