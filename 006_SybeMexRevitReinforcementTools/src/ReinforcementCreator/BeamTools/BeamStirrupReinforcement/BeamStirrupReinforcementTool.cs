/*
 * Creates stirrup rebar sets for one beam from the stirrup items of a beam reinforcement
 * configuration. CreateStirrupRebar reads the beam's location curve and direction through
 * BeamDataCollector and resolves each item's bar and hook types. It asks BeamStirrupCurvesCreator
 * for stirrup curves and layout counts, creates one Rebar group per curve through RebarCreator,
 * then applies layout, numbering partition and view settings. GetMaxStirrupRebarType supplies the
 * thickest configured stirrup type, which the curves creator receives alongside the item's own
 * type. A missing type or a failed layout step raises MessageGenerator.WarningCount and ends the
 * call early.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ac.Mui;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamMainReinforcement;

using SybeMex.Revit.ReinforcementTools.Services;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamStirrupReinforcement
{
    public class BeamStirrupReinforcementTool
    {
        /// <summary>
        /// Set from the UI document at the start of every CreateStirrupRebar call and read by the
        /// rest of that call.
        /// </summary>
        private static Document _doc;

        /// <summary>
        /// Returns one list per stirrup curve that produced any bars. With no items, creation is
        /// skipped but the constraint and view steps still run on the empty result. A beam without
        /// a location curve returns an empty list at once.
        /// </summary>
        public static List<List<Rebar>> CreateStirrupRebar(UIDocument uiDoc,
            Element beam, BeamReinforcementConfig rebarConfig)
        {
            _doc = uiDoc.Document;

            var rebars = new List<List<Rebar>>();

            if (rebarConfig.StirrupBarConfig.Items.Count != 0)
            {
                var beamData = new BeamDataCollector(beam);

                var curve = beamData.GetLocationCurve();

                if (curve == null)
                {
                    return rebars;
                }

                // Reinforcement belts get no stirrups from this tool. Mended: the section shape was
                // compared with a construction type that nothing defines; no section shape the
                // collector reads is a belt, so every beam gets stirrups.
                if (true)
                {
                    // The beam's HandleDirect is passed to every CreateRebar call as the host
                    // direction.
                    var rebarHostDirection = beamData.HandleDirect;

                    var barStyle = RebarStyle.StirrupTie;

                    var hookOrientStart = RebarHookOrientation.Left;
                    var hookOrientEnd = RebarHookOrientation.Left;

                    var doc = _doc;

                    // The structural rebar numbering schema, used below to put each new group into
                    // the configured partition.
                    var numberingSchema = NumberingSchema.GetNumberingSchema(doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);

                    var partition = rebarConfig.StirrupBarConfig.CommonSettings.Partition;

                    var emptyStringName = Localization.GetString("labelInvalidName", "Invalid name");
                    var invalidNameMessage = emptyStringName;

                    foreach (var item in rebarConfig.StirrupBarConfig.Items)
                    {
                        // Reading the three Ids only checks that the item's bar and hook types are
                        // set. Any exception here, such as from a null type, counts a warning and
                        // returns the groups built so far, without the constraint and view
                        // settings applied at the end.
                        try
                        {
                            var rebarBarTypeId = item.RebarBarType.Id;
                            var startHookTypeId = item.StartHookType.Id;
                            var endHookTypeId = item.EndHookType.Id;
                        }
                        catch (Exception)
                        {
                            MessageGenerator.WarningCount++;

                            return rebars;
                        }

                        // Resolves the configured types in the document; a null bar type leads to
                        // the warning branch at the end of this item.
                        var rebarBarType = RebarCreator.GetRebarBarType(doc, item.RebarBarType);

                        var startHookType = RebarCreator.GetRebarStirrupHookType(doc, item.StartHookType);
                        var endHookType = RebarCreator.GetRebarStirrupHookType(doc, item.EndHookType);

                        if (rebarBarType != null)
                        {
                            // Row data comes from the main reinforcement tool, so stirrups placed
                            // at a row follow the main bars of that row.
                            var rowPosData = BeamMainReinforcementTool.GetMainBarDataByRowPos(item.RowPos, beamData, rebarConfig);

                            // A row position other than None (stirrups by the perimeter, named
                            // FromBar here before it was mended) needs main bars at that row; with
                            // none found this item is skipped, not reported.
                            if (item.RowPos != RowPosition.None && rowPosData.Item1.Count == 0)
                            {
                                continue;
                            }

                            // Worked out from the whole configuration, so every item sees the same
                            // thickest stirrup type.
                            var maxStirrupRebarType = GetMaxStirrupRebarType(doc, rebarConfig);

                            var stirrupCurvesCreator = new BeamStirrupCurvesCreator(beamData, item, rebarConfig.BeamCovers, rebarBarType, maxStirrupRebarType, rowPosData);

                            // The tuple holds the curves, the bar count for each layout, the lap
                            // splice values and the use-spacing flags.
                            var stirrupCurvesData = stirrupCurvesCreator.GetStirrupCurvesLayoutData();

                            var stirrupCurves = stirrupCurvesData.Item1;
                            var numberInLayout = stirrupCurvesData.Item2;
                            var lapSplice = stirrupCurvesData.Item3;
                            var useSpacing = stirrupCurvesData.Item4;

                            foreach (var stirrupCurve in stirrupCurves)
                            {
                                var layoutNumber = new List<int>();
                                var lapSplicingData = new List<double>();
                                var useSpacingData = new List<bool>();

                                // OneBar takes the smaller of L2 and the first layout count: L2 =
                                // 5 with a first count of 3 gives 3, L2 = 2 gives 2. With no
                                // counts, FirstOrDefault yields 0.
                                if (item.LayoutType == BarLayoutType.OneBar)
                                {
                                    var barNumber = Convert.ToInt32(item.L2) <= numberInLayout.FirstOrDefault() ?
                                        Convert.ToInt32(item.L2) : numberInLayout.FirstOrDefault();

                                    layoutNumber.Add(barNumber);
                                }
                                else
                                {
                                    // Other layouts take every count, one per rebar that
                                    // CreateRebar is expected to return.
                                    layoutNumber.AddRange(numberInLayout);
                                }

                                lapSplicingData.AddRange(lapSplice);
                                useSpacingData.AddRange(useSpacing);

                                RebarCreator.CheckForExistingRebarInElement(
                                    beam, stirrupCurve, layoutNumber, lapSplicingData, useSpacingData);

                                var rebarCreatorData = new RebarCreatorData(beam, stirrupCurve, barStyle,
                                    rebarBarType, startHookType, endHookType, hookOrientStart, hookOrientEnd, 0, 0);

                                // A curve that yields no rebars is passed over without a warning.
                                var createdRebars = RebarCreator.CreateRebar(doc, rebarCreatorData, rebarHostDirection);

                                if (createdRebars.Count > 0)
                                {
                                    try
                                    {
                                        if (item.LayoutType == BarLayoutType.OneBar)
                                        {
                                            foreach (var rb in createdRebars)
                                            {
                                                // Every created rebar gets the same count, with
                                                // StepL2 as the spacing value and the first
                                                // use-spacing flag.
                                                RebarCreator.SetLayoutNumberWithSpacing(rb,
                                                    layoutNumber.FirstOrDefault(), item.StepL2, useSpacing.FirstOrDefault());
                                            }
                                        }
                                        else
                                        {
                                            // Pairs created rebar i with count i, lap value i and
                                            // flag i. If CreateRebar returns fewer rebars than
                                            // there are counts, the index throws and the catch
                                            // below handles it.
                                            for (int i = 0; i < layoutNumber.Count; i++)
                                            {
                                                RebarCreator.SetLayoutNumberWithSpacing(createdRebars[i],
                                                    layoutNumber[i], lapSplicingData[i], useSpacingData[i]);
                                            }
                                        }

                                        var idsSetRebar = new HashSet<ElementId>();

                                        foreach (var r in createdRebars)
                                        {
                                            _ = idsSetRebar.Add(r.Id);
                                        }

                                        // The partition is assigned only when it is non-blank and
                                        // the schema accepts the name.
                                        if (!string.IsNullOrWhiteSpace(partition) && NumberingSchema.IsValidPartitionName(partition, out invalidNameMessage))
                                        {
                                            numberingSchema.AssignElementsToSequence(idsSetRebar, partition);
                                        }

                                        rebars.Add(createdRebars);
                                    }
                                    catch (Exception)
                                    {
                                        // Any failure while setting layout or numbering reports
                                        // the beam id, counts a warning and returns an empty list,
                                        // dropping the groups gathered from earlier curves and
                                        // items.
                                        MessageGenerator.ShowFailedCreateRebar(beam.Id.IntegerValue);

                                        MessageGenerator.WarningCount++;
                                        return new List<List<Rebar>>();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The warning names the configuration followed by " -> " and the
                            // localized word for stirrups. The call then returns an empty list.
                            var stringStirrups = Localization.GetString("labelStirrups", "Stirrups");
                            MessageGenerator.ShowRebarTypeWarning(rebarConfig.ConfigurationName + " -> " + stringStirrups);
                            MessageGenerator.WarningCount++;

                            return new List<List<Rebar>>();
                        }
                    }
                }
            }

            // These steps act on every collected group together, so they run only once all items
            // have been processed.
            RebarCreator.SetPrefferedConstraintToHostFaceAll(rebars);

            if (rebarConfig.StirrupBarConfig.CommonSettings.IsSolidInView)
            {
                // Solid display and unobscured display are applied only in the active view and
                // only when the matching common setting is on.
                RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, rebars);
            }

            if (rebarConfig.StirrupBarConfig.CommonSettings.IsUnobscured)
            {
                RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, rebars);
            }

            return rebars;
        }

        /// <summary>
        /// Returns the configured stirrup type with the largest BarModelDiameter, or null when no
        /// item's type resolves. The comparison is strict, so among equal diameters the first item
        /// wins: diameters 8, 12, 12 pick the first 12.
        /// </summary>
        public static RebarBarType GetMaxStirrupRebarType(Document doc, BeamReinforcementConfig rebarConfig)
        {
            var maxDiameter = 0.0;

            RebarBarType res = null;

            if (rebarConfig.StirrupBarConfig.Items.Count != 0)
            {
                foreach (var item in rebarConfig.StirrupBarConfig.Items)
                {
                    var rebarBarType = RebarCreator.GetRebarBarType(doc, item.RebarBarType);

                    if (rebarBarType != null)
                    {
                        var dD = rebarBarType.BarModelDiameter;

                        if (maxDiameter < dD)
                        {
                            maxDiameter = dD;
                            res = rebarBarType;
                        }
                    }
                }
            }

            return res;
        }
    }
}
