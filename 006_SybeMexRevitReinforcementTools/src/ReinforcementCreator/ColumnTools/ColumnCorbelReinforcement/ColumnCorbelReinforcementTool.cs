/*
 * Creates rebar in the corbels hosted by a concrete column, driven by a column reinforcement
 * configuration. CreateCorbelRebar collects the hosted corbels and lets GetParallelCorbels flag
 * pairs of same-type corbels lying along a column axis, dropping the second corbel of each pair.
 * It then matches each remaining rectangular corbel against the configured corbel types. For every
 * matching bar position it picks bar style, hooks and layout direction, builds grouped curves and
 * passes them to GetRebarGrouped, which creates one laid-out rebar per curve group. The static
 * document field is set at the start of CreateCorbelRebar and read by GetRebarGrouped, and
 * finished rebars then get host-face constraints and optional view settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ac.Mui;
using SybeMex.CollectionExtensions;
using SybeMex.ElementUtils;
using SybeMex.Geometry;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SybeMex.Revit.ReinforcementTools.Services;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SybeMex.ElementExtentions;
using SybeMex.Revit.UnitUtilities;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnCorbelReinforcement
{
    public class ColumnCorbelReinforcementTool
    {
        /// <summary>
        /// Set at the start of each CreateCorbelRebar call and read by GetRebarGrouped; being
        /// static, it is shared by every caller of this class.
        /// </summary>
        private static Document _doc;
        /// <summary>
        /// Returns one inner list per processed bar position of each matching corbel. It returns an
        /// empty list when no corbel types are configured, no corbels are found, or a bar type
        /// cannot be resolved.
        /// </summary>
        public static List<List<Rebar>> CreateCorbelRebar(UIDocument uiDoc, Element column, ColumnReinforcementConfig rebarConfig)
        {
            _doc = uiDoc.Document;
            var allCorbRebarsList = new List<List<Rebar>>();

            if (rebarConfig.CorbelBarConfig.Types.Count == 0)
            {
                return allCorbRebarsList;
            }
            List<Element> corbels = GetCorbelElements(column);

            if (corbels.Count == 0)
            {
                return allCorbRebarsList;
            }
            ColumnDataCollector columnData = new ColumnDataCollector(column, false);
            List<bool> parallelEqualCorbs = new List<bool>();

            // Mutates corbels: the second corbel of each parallel same-type pair is removed, and
            // one flag is added per remaining corbel, so the flags stay index-aligned with the
            // list iterated below.
            GetParallelCorbels(corbels, parallelEqualCorbs, columnData);

            foreach (var corbel in corbels)
            {
                CorbelDataCollector corbelData = new CorbelDataCollector(corbel, 0.5, columnData.Normal, columnData.FacingDirect);
                var corbelType = corbelData.SectionType;

                // Corbels of any other section shape are skipped without a warning.
                if (corbelType == SectionShape.Rect || corbelType == SectionShape.RectCutBot)
                {
                    var startHookOrient = RebarHookOrientation.Right;
                    var endHookOrient = RebarHookOrientation.Right;
                    var rebarNumberingSchema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
                    var partitionName = rebarConfig.MainBarConfig.CommonSettings.Partition;
                    foreach (var corbType in rebarConfig.CorbelBarConfig.Types)
                    {
                        var typeUniqId = (corbel as FamilyInstance).Symbol.UniqueId;
                        var fullName = (corbel as FamilyInstance).Symbol.FamilyName + "\n" + (corbel as FamilyInstance).Symbol.Name;
                        var corbelTypeId = corbType.CorbelType.Id;
                        var corbelTypeFullName = corbType.CorbelType.Name;

                        // A configured type matches by the symbol's unique id or by family name
                        // and type name joined with a newline, e.g. family "Corbel" with type
                        // "300x400" matches the name "Corbel\n300x400".
                        if (typeUniqId == corbelTypeId || fullName == corbelTypeFullName)
                        {
                            foreach (var corbItemPosition in corbType.Items)
                            {
                                // Positions with zero bars or no row assigned produce no rebar.
                                if (corbItemPosition.Count == 0 || corbItemPosition.RowPos == RowPosition.None)
                                {
                                    continue;
                                }
                                try
                                {
                                    // Reading each Id probes the three referenced types. If any
                                    // access throws, the warning counter rises and the method
                                    // returns the rebars built so far, skipping the constraint and
                                    // view settings at the end.
                                    _ = corbItemPosition.RebarBarType.Id;
                                    _ = corbItemPosition.StartHookType.Id;
                                    _ = corbItemPosition.EndHookType.Id;
                                }
                                catch (Exception)
                                {
                                    MessageGenerator.WarningCount++;
                                    return allCorbRebarsList;
                                }

                                XYZ layoutDirect;
                                var rebarStyle = RebarStyle.StirrupTie;
                                var rebarType = RebarCreator.GetRebarBarType(_doc, corbItemPosition.RebarBarType);
                                RebarHookType startHookType = null;
                                RebarHookType endHookType = null;

                                // Bars 1–4 are hookless standard bars laid out along the handle
                                // direction. Bars 7 and 8 are stirrup ties along the facing
                                // direction, Bar5 is a standard bar along the reversed normal, and
                                // any other row is a stirrup along the normal. Stirrups use the
                                // start hook type at both ends.
                                if (corbItemPosition.RowPos == RowPosition.Bar1 || corbItemPosition.RowPos == RowPosition.Bar3 ||
                                    corbItemPosition.RowPos == RowPosition.Bar4 || corbItemPosition.RowPos == RowPosition.Bar2)
                                {
                                    rebarStyle = RebarStyle.Standard;

                                    layoutDirect = corbelData.HandleDirect;
                                }
                                else if (corbItemPosition.RowPos == RowPosition.Bar7 || corbItemPosition.RowPos == RowPosition.Bar8)
                                {
                                    layoutDirect = corbelData.FacingDirect;
                                    startHookType = RebarCreator.GetRebarStirrupHookType(_doc, corbItemPosition.StartHookType);
                                    endHookType = startHookType;
                                }
                                else if (corbItemPosition.RowPos == RowPosition.Bar5)
                                {
                                    rebarStyle = RebarStyle.Standard;

                                    layoutDirect = corbelData.Normal.Negate();
                                }
                                else
                                {
                                    layoutDirect = corbelData.Normal;

                                    startHookType = RebarCreator.GetRebarStirrupHookType(_doc, corbItemPosition.StartHookType);
                                    endHookType = startHookType;
                                }

                                if (rebarType != null)
                                {
                                    // The parallel flag is looked up by the corbel's index in the
                                    // pruned list, which is the order GetParallelCorbels used when
                                    // it added the flags.
                                    var corbelCurveCreator = new ColumnCorbelRebarCurvesCreator(corbel, corbelData, columnData, corbItemPosition, rebarConfig.Covers, rebarType, parallelEqualCorbs[corbels.IndexOf(corbel)]);
                                    var curvesList = corbelCurveCreator.GetMultipleCurvesGrouped();

                                    var corbelRebarList = GetRebarGrouped(column, curvesList, rebarStyle, rebarType, startHookType, endHookType, startHookOrient, endHookOrient, layoutDirect, rebarNumberingSchema, partitionName);

                                    allCorbRebarsList.Add(corbelRebarList);
                                }
                                else
                                {
                                    // An unresolved bar type discards everything collected so far,
                                    // including rebars from earlier corbels, and returns an empty
                                    // list.
                                    var barType = Localization.GetString("labelCorbelRebar", "Corbel rebar");
                                    MessageGenerator.ShowRebarTypeWarning(rebarConfig.ConfigurationName + " -> " + barType);
                                    MessageGenerator.WarningCount++;
                                    return new List<List<Rebar>>();
                                }
                            }
                        }
                    }
                }
            }

            // These settings run only when the loops finish without an early return.
            RebarCreator.SetPrefferedConstraintToHostFaceAll(allCorbRebarsList);

            if (rebarConfig.CorbelBarConfig.CommonSettings.IsSolidInView)
            {
                RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, allCorbRebarsList);
            }

            if (rebarConfig.CorbelBarConfig.CommonSettings.IsUnobscured)
            {
                RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, allCorbRebarsList);
            }

            return allCorbRebarsList;
        }

        /// <summary>
        /// Keeps hosted concrete or precast-concrete family instances in the structural connection
        /// or framing categories. It also keeps generic-model family instances whose family
        /// structural usage parameter reads 1. Any exception yields an empty list, which makes
        /// CreateCorbelRebar return early.
        /// </summary>
        private static List<Element> GetCorbelElements(Element element)
        {
            try
            {
                var corbels = element.GetHostedElements(false)
                    .Where(x => x.IsElementOfCategory(BuiltInCategory.OST_StructConnections) || x.IsElementOfCategory(BuiltInCategory.OST_StructuralFraming))
                    .ToList()
                    .Where(x => x is FamilyInstance && ((x as FamilyInstance).StructuralMaterialType == StructuralMaterialType.Concrete || (x as FamilyInstance).StructuralMaterialType == StructuralMaterialType.PrecastConcrete))
                    .ToList();

                var genericModelCorbels = element.GetHostedElements(false)
                    .Where(x => x.IsElementOfCategory(BuiltInCategory.OST_GenericModel))
                    .ToList();

                genericModelCorbels = genericModelCorbels.Where(x => x is FamilyInstance && (x as FamilyInstance).Symbol.Family.get_Parameter(BuiltInParameter.FAMILY_STRUCTURAL_USAGE_PARAM).AsInteger() == 1).ToList();

                corbels.AddRange(genericModelCorbels);
                
                return corbels;
            }
            catch (Exception)
            {
                return new List<Element>();
            }
        }

        /// <summary>
        /// Each entry of curvesList is one bar group whose first curve set shapes a single rebar.
        /// The per-group count and spacing come from CurveShapeGenerator and are indexed alongside
        /// curvesList.
        /// </summary>
        private static List<Rebar> GetRebarGrouped(Element column, List<List<List<Curve>>> curvesList,
                           RebarStyle rebarStyle, RebarBarType rebarType, RebarHookType startHookType, RebarHookType endHookType,
                           RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient, XYZ layoutDirect, NumberingSchema rebarNrSchema, string partitionName)
        {
            string warn = Localization.GetString("labelInvalidName", "Invalid name");
            var rebars = new List<Rebar>();

            var (rebarCount, rebarSpacing) = CurveShapeGenerator.GetCurvesGroupData(curvesList);
            RebarCreator.CheckForExistingRebarGroupInElement(column, curvesList, rebarCount, rebarSpacing);

            for (int i = 0; i < curvesList.Count; i++)
            {
                var rebarData = new RebarCreatorData(column, curvesList[i].FirstOrDefault(), rebarStyle, rebarType, startHookType, endHookType, startHookOrient, endHookOrient, 0.0, 0.0);
                Rebar rebar = RebarCreator.CreateSingleRebar(_doc, rebarData, layoutDirect);

                // The layout length spans the gaps between bars, e.g. spacing 0.1 with 4 bars
                // gives 0.1 × 3 = 0.3. With one bar the distance is 0 and no layout is set.
                var distance = rebarSpacing[i] * (rebarCount[i] - 1);

                if (rebarCount[i] > 1)
                {
                    RebarCreator.SetLayoutFixedNumber(rebar, rebarCount[i], distance, true);
                }
                ISet<ElementId> elementIds = new HashSet<ElementId> { rebar.Id };

                // The rebar joins the partition only when the name is non-blank and passes the
                // validity check; otherwise it keeps its default numbering and no message is
                // shown.
                if (!string.IsNullOrWhiteSpace(partitionName))
                {
                    if (NumberingSchema.IsValidPartitionName(partitionName, out warn))
                    {
                        rebarNrSchema.AssignElementsToSequence(elementIds, partitionName);
                    }
                }
                rebars.Add(rebar);
            }
            return rebars;
        }

        /// <summary>
        /// Pairs each corbel with the first later corbel of the same type whose face point lies
        /// along the column's facing or handle axis. The first corbel of the pair is flagged true
        /// and the second is dropped.
        /// </summary>
        private static void GetParallelCorbels(List<Element> corbels, List<bool> parallelEqualCorbs, ColumnDataCollector columnData)
        {
            var corbelPntdeFaceList = new List<XYZ>();
            foreach (Element corbel in corbels)
            {
                var corbelData = new CorbelDataCollector(corbel, 0.5, columnData.Normal, columnData.FacingDirect);
                // Each corbel is reduced to a point on its face at the column centre; the
                // direction between two such points shows whether the corbels sit opposite each
                // other across the column.
                var face = corbelData.GetFaceAtColumnCenterPoint();
                corbelPntdeFaceList.Add(face);
            }

            int corbelsCount = corbelPntdeFaceList.Count;
            for (int i = 0; i < corbelsCount; i++)
            {
                parallelEqualCorbs.Add(false);
                // Only later corbels are compared, and the break below lets each corbel take at
                // most one partner.
                for (int j = i + 1; j < corbelsCount; j++)
                {
                    XYZ corbelsDirect = (corbelPntdeFaceList[j] - corbelPntdeFaceList[i]).Normalize();

                    // Either sign of the axis counts, so the order of the two corbels does not
                    // matter.
                    bool isCorbelsParallel = corbelsDirect.IsVectorsEqualAnySide(columnData.FacingDirect) || corbelsDirect.IsVectorsEqualAnySide(columnData.HandleDirect);
                    
                    bool isSameCorbelsType = (corbels[i] as FamilyInstance).Symbol.UniqueId == (corbels[j] as FamilyInstance).Symbol.UniqueId;

                    if (isCorbelsParallel && isSameCorbelsType)
                    {
                        // The partner is removed from both lists so it gets no bars of its own,
                        // and the count is refreshed so both loops stay in range. E.g. with four
                        // corbels where 0 and 2 pair and 1 and 3 do not, corbel 2 is removed and
                        // the flags end as true, false, false for corbels 0, 1 and 3.
                        parallelEqualCorbs[i] = isCorbelsParallel;
                       
                        corbelPntdeFaceList.RemoveAt(j);
                        corbels.RemoveAt(j);

                        corbelsCount = corbelPntdeFaceList.Count;

                        break;
                    }
                }
            }
        }
    }
}
