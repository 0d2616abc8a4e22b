/*
 * Creates stirrup and tie rebar for a structural column from its reinforcement configuration.
 * CreateStirrupRebar first reads the column's section shape, normal vector and location curve
 * inside a rolled-back subtransaction. It then handles each stirrup item in turn: it resolves the
 * bar and hook types and reads the main-bar data for the item's row. In a second rolled-back
 * subtransaction it builds grouped curves, and GetRebarGrouped turns each curve group into one
 * rebar laid out as a set. The static _doc field is assigned by CreateStirrupRebar and read by the
 * private creation helpers, so they depend on that call. The public scans over the configured bar
 * types supply the largest bar and the smallest bend diameter to the curve creator.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnMainReinforcement;
using SybeMex.Revit.ReinforcementTools.Services;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnStirrupReinforcement
{
    public class ColumnStirrupReinforcementTool
    {
        /// <summary>
        /// Shared by every static method here; it holds whatever document the last
        /// CreateStirrupRebar call received.
        /// </summary>
        static Document _doc;

        //============================================================================
        public static List<List<Rebar>> CreateStirrupRebar(
            UIDocument uiDoc,
            Element column,
            ColumnReinforcementConfig rebarConfig)
        {
            // Must be assigned before GetRebarGrouped runs, because that helper creates rebar in
            // _doc rather than taking a document parameter.
            _doc = uiDoc.Document;

            List<List<Rebar>> result = new List<List<Rebar>>();

            // With no stirrup items, an empty list is returned before any subtransaction is opened
            // or any type is looked up.
            if (rebarConfig.StirrupBarConfig.Items.Count == 0)
                return result;

            //get column 
            bool withOpening = true;

            ColumnDataCollector columnDataCollector;

            SectionShape sectionType;

            XYZ normalVector;

            // Whatever the collector does inside this subtransaction is rolled back on both exit
            // paths; only the shape and normal values read into locals survive. A SubTransaction
            // can only be started while the caller has a transaction open.
            using (SubTransaction subTrans = new SubTransaction(_doc))
            {
                subTrans.Start();

                // Passing true makes the collector take openings into account, the same as in the
                // per-item collector below.
                columnDataCollector = new ColumnDataCollector(column, withOpening);

                sectionType = columnDataCollector.SectionType;
                normalVector = columnDataCollector.Normal;

                // A column without a location curve yields an empty result, and the subtransaction
                // is still rolled back before returning.
                if (columnDataCollector.GetLocationCurve() == null)
                {
                    subTrans.RollBack();
                    return result;
                }

                subTrans.RollBack();
            }


            //> Shape type rectangle or round
            if (sectionType == SectionShape.Undefined)
                return result;


            //get common rebar data
            RebarStyle rebarStyle = RebarStyle.StirrupTie;
            // Declared once but reassigned for every item, based on that item's shape and row.
            RebarHookOrientation startHookOrient, endHookOrient;
            // The rebar numbering schema is fetched once and shared by every group created below.
            NumberingSchema rebarNrSchema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
            string partition = rebarConfig.StirrupBarConfig.CommonSettings.Partition;
            // These two helpers scan all items, not just the current one, so every item's curves
            // are built against the same largest bar type and the same smallest bend diameter.
            RebarBarType maxDiamBarType = GetMaxStirrupRebarType(_doc, rebarConfig);

            (RebarBarType minBendBarType, double minBendDiam) = GetMinBendDiamOfBarType(_doc, rebarConfig);


            //get rebar element
            foreach (ColumnStirrupItemInConfig configItem in rebarConfig.StirrupBarConfig.Items)
            {

                #region check if 
                // Reading each Id throws if the bar type or either hook type is null. The catch
                // ends the whole run and returns the groups already collected for earlier items,
                // which then skip the constraint and view settings at the end.
                try
                {
                    _ = configItem.RebarBarType.Id;
                    _ = configItem.StartHookType.Id;
                    _ = configItem.EndHookType.Id;
                }
                catch (System.Exception)
                {
                    MessageGenerator.WarningCount++;
                    return result;
                }
                #endregion 

                //get rebar types
                RebarBarType rebarBarType = RebarCreator.GetRebarBarType(_doc, configItem.RebarBarType);

                RebarHookType startHookType = RebarCreator.GetRebarStirrupHookType(_doc, configItem.StartHookType);

                RebarHookType endHookType = RebarCreator.GetRebarStirrupHookType(_doc, configItem.EndHookType);


                // A bar type that cannot be resolved in the document stops the run. The else
                // branch returns a new empty list, so groups already created for earlier items are
                // not handed back to the caller.
                if (rebarBarType != null)
                {
                    List<Rebar> groupedStirrupRebar;

                    List<List<List<Curve>>> rebarCurveList;

                    List<double> mainBarPosY;
                    double mainBardiameter;
                    double bottomBarProtLayer;
                    SectionShape mainBarSectionType;

                    // The collector is rebuilt inside this subtransaction and rolled back after
                    // the curves are computed, so only the geometry and main-bar data leave it.
                    // The rebar itself is created afterwards, outside the subtransaction, so it is
                    // kept.
                    using (SubTransaction subTrans = new SubTransaction(_doc))
                    {
                        subTrans.Start();

                        //data collector
                        columnDataCollector = new ColumnDataCollector(column, withOpening);

                        //get long bars
                        (mainBarPosY,
                            mainBardiameter,
                            bottomBarProtLayer,
                            mainBarSectionType) = ColumnMainReinforcementTool.GetMainBarDataByRowPos(configItem.RowPos, columnDataCollector, rebarConfig);

                        // A row item with no main bars found for its row is skipped before its
                        // curves are built, and the shared configuration item keeps its row.
                        if (configItem.RowPos != RowPosition.None
                            && mainBarPosY.Count == 0)
                        {
                            subTrans.RollBack();
                            continue;
                        }

                        //get grouped stirrup curves
                        ColumnStirrupCurvesCreator stirrupCreator = new ColumnStirrupCurvesCreator(
                            column,
                            columnDataCollector,
                            configItem,
                            rebarConfig.Covers,
                            rebarBarType,
                            maxDiamBarType,
                            (mainBarPosY,
                            mainBardiameter,
                            bottomBarProtLayer,
                            mainBarSectionType),
                            (minBendBarType, minBendDiam));

                        // Each outer entry is one group. GetRebarGrouped takes the first curve
                        // list of a group as the bar shape, and CurveShapeGenerator derives that
                        // group's position count and spacing from the same structure.
                        rebarCurveList = stirrupCreator.GetStirrupMultipleCurvesGrouped();

                        subTrans.RollBack();
                    }

                    // Because && binds tighter than ||, the first test is IShape90 together with
                    // Bot1. For example, an IShape item with FirstBar 4 and four main-bar
                    // positions in its row gets Left hooks, and so does any item on a round
                    // section; every other case gets Right.
                    if (configItem.BarShape == BarShape.IShape90 && configItem.RowPos == RowPosition.Bot1
                        || (configItem.BarShape == BarShape.IShape && configItem.FirstBar == mainBarPosY.Count)
                        || sectionType == SectionShape.Round)
                    {
                        startHookOrient = RebarHookOrientation.Left;
                        endHookOrient = RebarHookOrientation.Left;
                    }
                    else
                    {
                        startHookOrient = RebarHookOrientation.Right;
                        endHookOrient = RebarHookOrientation.Right;
                    }

                    //create rebar and get list
                    groupedStirrupRebar = GetRebarGrouped(
                        column,
                        rebarCurveList,
                        rebarStyle,
                        rebarBarType,
                        startHookType,
                        endHookType,
                        startHookOrient,
                        endHookOrient,
                        normalVector,
                        rebarNrSchema,
                        partition);


                    // Items skipped by the continue above add nothing, so a position in result
                    // does not necessarily match the same position in Items.
                    result.Add(groupedStirrupRebar);
                }
                else
                {

                    // The localized label is appended to the configuration name so the warning
                    // shows which configuration failed and that it concerns stirrups.
                    string label = Ac.Mui.Localization.GetString("labelStirrups", "Stirrups");
                    MessageGenerator.ShowRebarTypeWarning(
                        rebarConfig.ConfigurationName + " -> " + label);

                    MessageGenerator.WarningCount++;
                    return new List<List<Rebar>>();

                }
            }


            // The host-face constraint preference is applied only after all items are created,
            // covering every group in one pass.
            RebarCreator.SetPrefferedConstraintToHostFaceAll(result);

            // The solid and unobscured display settings apply only to the view that is active when
            // the command runs.
            if (rebarConfig.StirrupBarConfig.CommonSettings.IsSolidInView)
            {
                RebarCreator.SetSolidIn3DViewRebar(
                    uiDoc.ActiveView,
                    result);
            }

            if (rebarConfig.StirrupBarConfig.CommonSettings.IsUnobscured)
            {
                RebarCreator.SetUnobscuredInViewRebar(
                    uiDoc.ActiveView,
                    result);
            }

            return result;
        }

        //============================================================================
        public static RebarBarType GetMaxStirrupRebarType(
            Document doc,
            ColumnReinforcementConfig rebarConfig)
        {
            // Starting from 0 means a bar type with a model diameter of 0 is never chosen, and the
            // method returns null if every item's type is missing.
            double diam = 0;
            RebarBarType maxDiamBarType = null;


            if (rebarConfig.StirrupBarConfig.Items.Count == 0)
                return maxDiamBarType;

            foreach (ColumnStirrupItemInConfig configItem in rebarConfig.StirrupBarConfig.Items)
            {
                RebarBarType rebarBarType = RebarCreator.GetRebarBarType(doc, configItem.RebarBarType);


                if (rebarBarType == null)
                    continue;


                double thisDiam = 0;
                thisDiam = rebarBarType?.BarModelDiameter ?? 0;


                // The strict comparison keeps the earlier item when diameters tie; for example,
                // 12, 16, 16 picks the first 16 type.
                if (diam < thisDiam)
                {
                    diam = thisDiam;

                    maxDiamBarType = rebarBarType;
                }
            }

            return maxDiamBarType;
        }

        //============================================================================
        public static (RebarBarType, double) GetMinBendDiamOfBarType(
            Document doc,
            ColumnReinforcementConfig rebarConfig)
        {
            // Zero acts as "nothing found yet". For example, bend diameters 0.10, 0.05 and 0.08
            // pass through as 0.10, then 0.05, and 0.05 is kept. If a type reports 0, the next
            // type replaces it regardless of its value.
            double minDiam = 0;
            RebarBarType minBendDiamBarType = null;

            if (rebarConfig.StirrupBarConfig.Items.Count == 0)
                return (minBendDiamBarType, minDiam);

            foreach (ColumnStirrupItemInConfig configItem in rebarConfig.StirrupBarConfig.Items)
            {
                RebarBarType rebarBarType = RebarCreator.GetRebarBarType(doc, configItem.RebarBarType);

                if (rebarBarType == null)
                    continue;

                // The == 0 test lets the first resolved type be taken unconditionally; after that
                // only strictly smaller bend diameters replace it.
                if (minDiam > rebarBarType.StirrupTieBendDiameter
                    || minDiam == 0)
                {
                    minDiam = rebarBarType.StirrupTieBendDiameter;

                    minBendDiamBarType = rebarBarType;
                }
            }

            return (minBendDiamBarType, minDiam);
        }

        //============================================================================
        public static (RebarBarType, double) GetMaxBendDiamOfBarType(
            Document doc,
            ColumnReinforcementConfig rebarConfig)
        {
            // Despite its name, minBend tracks the largest stirrup bend diameter found; for
            // example, 0.05, 0.10 and 0.08 yield 0.10 and that bar type.
            double minBend = 0;
            RebarBarType maxBendDiamBarType = null;

            if (rebarConfig.StirrupBarConfig.Items.Count == 0)
                return (maxBendDiamBarType, minBend);

            foreach (ColumnStirrupItemInConfig configItem in rebarConfig.StirrupBarConfig.Items)
            {
                RebarBarType rebarBarType = RebarCreator.GetRebarBarType(doc, configItem.RebarBarType);

                if (rebarBarType == null)
                    continue;

                // Ties keep the earlier type, and a 0 in minBend is again treated as empty and
                // replaced.
                if (minBend < rebarBarType.StirrupTieBendDiameter
                    || minBend == 0)
                {
                    minBend = rebarBarType.StirrupTieBendDiameter;

                    maxBendDiamBarType = rebarBarType;
                }
            }

            return (maxBendDiamBarType, minBend);
        }

        //============================================================================
        static List<Rebar> GetStirrupRebar(
            Element column,
            List<List<List<Curve>>> stirrupCurvesList,
            RebarStyle rebarStyle,
            RebarBarType rebarType,
            RebarHookType startHookType,
            RebarHookType endHookType,
            RebarHookOrientation startHookOrient,
            RebarHookOrientation endHookOrient,
            NumberingSchema rebarNrSchema,
            string partitionName,
            XYZ normal)
        {
            //partition validation
            string msg = Ac.Mui.Localization.GetString("labelInvalidName", "Invalid name");

            //Only unique rebar must be created.
            RebarCreator.CheckForExistingRebarInElement(
                column,
                stirrupCurvesList);


            //Create creator
            RebarCreatorData rebarCreatorData = new RebarCreatorData(
                column,
                stirrupCurvesList,
                rebarStyle,
                rebarType,
                startHookType,
                endHookType,
                startHookOrient,
                endHookOrient,
                0,
                0);


            //single rebar
            List<Rebar> stirrupRebar = RebarCreator.CreateOpenRebar(
                _doc,
                rebarCreatorData,
                normal);


            // All created bars are gathered into one set so they can be assigned to the partition
            // in a single numbering call.
            ISet<ElementId> rebarSet = new HashSet<ElementId>();

            foreach (Rebar rebar in stirrupRebar)
            {
                rebarSet.Add(rebar.Id);
            }

            //Validate
            if (!string.IsNullOrWhiteSpace(partitionName)
                && NumberingSchema.IsValidPartitionName(partitionName, out msg))
            {
                // Numbering is assigned only when the partition name is non-blank and accepted by
                // Revit. Otherwise the bars are left without a partition, and msg receives the
                // validation text from the out parameter.
                rebarNrSchema.AssignElementsToSequence(
                    rebarSet,
                    partitionName);
            }

            return stirrupRebar;
        }

        //============================================================================
        static List<Rebar> GetRebarGrouped(
            Element column,
            List<List<List<Curve>>> curvesList,
            RebarStyle rebarStyle,
            RebarBarType rebarType,
            RebarHookType startHookType,
            RebarHookType endHookType,
            RebarHookOrientation startHookOrient,
            RebarHookOrientation endHookOrient,
            XYZ layoutDirect,
            NumberingSchema rebarNrSchema,
            string partitionName)
        {
            //partition validation
            string msg = Ac.Mui.Localization.GetString("labelInvalidName", "Invalid name");


            //Create creator
            List<Rebar> rebarGroup = new List<Rebar>();

            #region Only unique rebar must be created.

            (List<int> NumberOfBarPositions, List<double> BarSpacing) groupData = CurveShapeGenerator.GetCurvesGroupData(curvesList);


            // The existing-rebar check receives the same per-group counts and spacings used for
            // the layout below, so the groups are compared with the layout they will actually get.
            RebarCreator.CheckForExistingRebarGroupInElement(
                column,
                curvesList,
                groupData.NumberOfBarPositions,
                groupData.BarSpacing);

            #endregion


            // One rebar element is created per curve group, and groupData is indexed in step with
            // curvesList.
            for (int i = 0; i < curvesList.Count; i++)
            {
                // Only the first curve list of the group defines the bar shape; the group's
                // remaining lists contribute only through the count and spacing in groupData.
                RebarCreatorData rebarCreatorData = new RebarCreatorData(
                column,
                curvesList[i].FirstOrDefault(),
                rebarStyle,
                rebarType,
                startHookType,
                endHookType,
                startHookOrient,
                endHookOrient,
                0,
                0);

                //create single rebar element
                Rebar rebar = RebarCreator.CreateSingleRebar(
                _doc,
                rebarCreatorData,
                layoutDirect);


                //array    
                if (groupData.NumberOfBarPositions[i] > 1)
                {
                    // Groups with a single position stay as a single bar. Otherwise the bar
                    // becomes a set with that number of positions at the computed spacing.
                    RebarCreator.SetLayoutNumberWithSpacing(rebar, groupData.NumberOfBarPositions[i], groupData.BarSpacing[i], true);
                }


                // Each bar gets its own set, so partition assignment runs once per group rather
                // than once for all groups.
                ISet<ElementId> rebarSet = new HashSet<ElementId>() { rebar?.Id };


                //Validate
                if (!string.IsNullOrWhiteSpace(partitionName)
                    && NumberingSchema.IsValidPartitionName(partitionName, out msg))
                {
                    rebarNrSchema.AssignElementsToSequence(
                        rebarSet,
                        partitionName);
                }


                // The returned list holds one rebar per group in curvesList order, and the caller
                // stores it as one entry of its result.
                rebarGroup.Add(rebar);
            }


            return rebarGroup;
        }


    }
}
