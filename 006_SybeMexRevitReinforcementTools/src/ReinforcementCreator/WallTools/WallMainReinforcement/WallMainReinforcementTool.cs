/*
 * Builds the main vertical and horizontal wall rebar for the external and internal layer sides of
 * a wall part. CreateMainRebar resolves the bar and hook types. It lets one direction borrow the
 * other's types, and asks the user whether to go on when a requested type is missing. It then
 * computes bar curves per side inside a sub-transaction that is rolled back, and afterwards
 * creates rebar from those curves. In set mode it makes one laid-out rebar per curve group
 * (GetMainRebarGroup); otherwise it creates all bars in one batch (GetMainRebar). Static fields
 * carry the document, creation flags and wall directions from the geometry phase to the creation
 * phase, and RebarOwners records an owner tag list for every non-empty result list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SybeMex.Common;
using SybeMex.Geometry;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.Connections;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.Services;
using Autodesk.Revit.UI;
using UIDocument = Autodesk.Revit.UI.UIDocument;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallMainReinforcement
{
    /// <summary>
    /// Holds only static members, so every call of CreateMainRebar overwrites the shared fields
    /// below; the private helpers read _doc and must run only after CreateMainRebar has set it.
    /// </summary>
    public class WallMainReinforcementTool
    {
        /// <summary>
        /// Set at the start of CreateMainRebar and used by the helpers to create rebar, so the
        /// helpers depend on that call having run first.
        /// </summary>
        private static Document _doc;

        /// <summary>
        /// Creation flags per side and direction: they start from the configuration and are cleared
        /// later when a required bar type is missing, so later branches only see directions that
        /// can really be built.
        /// </summary>
        private static bool _createVerExteBars;
        private static bool _createHorExteBars;
        private static bool _createVerInteBars;
        private static bool _createHorInteBars;

        /// <summary>
        /// Wall directions taken from the last WallDataCollector built; when both sides are
        /// computed, the internal side's values overwrite the external ones. The horizontal
        /// direction is the layout direction for vertical bars and the vertical direction for
        /// horizontal bars.
        /// </summary>
        private static XYZ _wallHorDirect;
        private static XYZ _wallVerDirect;

        /// <summary>
        /// Set mode per side: when true the side's curves are grouped and built with
        /// GetMainRebarGroup, otherwise they are flat and built with GetMainRebar.
        /// </summary>
        private static bool _useExteSet;
        private static bool _useInteSet;

        /// <summary>
        /// Collections of the list of created rebars with a determined owner
        /// </summary>
        public static List<List<OwnerProperty>> RebarOwners { get; private set; }

        /// <summary>
        /// Create Cell Layer Main Rebar
        /// </summary>
        /// <param name="uiDoc"></param>
        /// <param name="wall"></param>
        /// <param name="mainConfig"></param>
        /// <param name="layerInfo"></param>
        /// <param name="commonSettings"></param>
        /// <param name="connectionConfig"></param>
        /// <returns></returns>
        public static List<List<Rebar>> CreateMainRebar(UIDocument uiDoc, Element wall,
            WallMainReinforcementConfiguration mainConfig,
            HostObjectLayerConfigVM layerInfo, CommonSettings commonSettings,
            WallConnectionsConfiguration connectionConfig)
        {
            // Stored in the static field so GetMainRebarGroup and GetMainRebar can create elements
            // without receiving the document as a parameter.
            _doc = uiDoc.Document;

            // Initial wish list from the configuration; the four flags may be switched off below
            // before any geometry is computed.
            _createVerExteBars = mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings.CreateRebar;
            _createHorExteBars = mainConfig.ExternalLayerMainBarSettings.HorizontalBarSettings.CreateRebar;
            _createVerInteBars = mainConfig.InternalLayerMainBarSettings.VerticalBarSettings.CreateRebar;
            _createHorInteBars = mainConfig.InternalLayerMainBarSettings.HorizontalBarSettings.CreateRebar;

            // One numbering schema is fetched per call and shared by every helper call for
            // partition assignment.
            var rebarNrSchema =
                NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);

            // In both Tuple shapes Item1 holds vertical bar curves and Item2 horizontal ones; only
            // one variable of each pair is filled, depending on the side's set mode. Despite their
            // names, the two ...Hor... variables below hold the internal side's curves, not
            // horizontal bars.
            Tuple<List<List<Curve>>, List<List<Curve>>> curvesExteVerGroup = null;
            Tuple<List<List<Curve>>, List<List<Curve>>> curvesExteHorGroup = null;

            // Grouped form for set mode: each outer entry is one group, each group a list of curve
            // sets, and each set the curves of one bar.
            Tuple<List<List<List<Curve>>>, List<List<List<Curve>>>> curvesExteVerGroupGroups = null;
            Tuple<List<List<List<Curve>>>, List<List<List<Curve>>>> curvesExteHorGroupGroups = null;


            // Copied into static fields so the geometry phase and the creation phase pick the same
            // curve shape for a side.
            _useExteSet = commonSettings.ExternalSet;
            _useInteSet = commonSettings.InternalSet;

            // Result and RebarOwners are rebuilt on every call; each non-empty rebar list added to
            // the result gets a matching owner list at the same index.
            var resultListRebar = new List<List<Rebar>>();
            RebarOwners = new List<List<OwnerProperty>>();

            // When no direction is requested at all, the else branch returns the empty list at
            // once without touching the document.
            if (_createVerExteBars || _createHorExteBars || _createVerInteBars || _createHorInteBars)
            {
                // Bar types are resolved for every direction, even unrequested ones, because an
                // unrequested direction can still lend its type below; a null result counts as a
                // missing type.
                RebarBarType rebarTypeVerExte =
                    RebarCreator.GetRebarBarType(_doc, mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings.RebarBar.RebarBarType);

                RebarBarType rebarTypeHorExte =
                    RebarCreator.GetRebarBarType(_doc, mainConfig.ExternalLayerMainBarSettings.HorizontalBarSettings.RebarBar.RebarBarType);

                RebarBarType rebarTypeVerInte =
                    RebarCreator.GetRebarBarType(_doc, mainConfig.InternalLayerMainBarSettings.VerticalBarSettings.RebarBar.RebarBarType);

                RebarBarType rebarTypeHorInte =
                    RebarCreator.GetRebarBarType(_doc, mainConfig.InternalLayerMainBarSettings.HorizontalBarSettings.RebarBar.RebarBarType);

                // Hook types are not null-checked here and are passed on as they are to the rebar
                // creation calls.
                RebarHookType rebarTypeVerExteStart =
                    RebarCreator.GetRebarStandartHookType(_doc,
                        mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings.RebarBar.RebarStartHookType);

                RebarHookType rebarTypeVerExteEnd =
                    RebarCreator.GetRebarStandartHookType(_doc,
                        mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings.RebarBar.RebarEndHookType);

                RebarHookType rebarTypeHorExteStart =
                    RebarCreator.GetRebarStandartHookType(_doc,
                        mainConfig.ExternalLayerMainBarSettings.HorizontalBarSettings.RebarBar.RebarStartHookType);

                RebarHookType rebarTypeHorExteEnd =
                    RebarCreator.GetRebarStandartHookType(_doc,
                        mainConfig.ExternalLayerMainBarSettings.HorizontalBarSettings.RebarBar.RebarEndHookType);

                RebarHookType rebarTypeVerInteStart =
                    RebarCreator.GetRebarStandartHookType(_doc,
                        mainConfig.InternalLayerMainBarSettings.VerticalBarSettings.RebarBar.RebarStartHookType);

                RebarHookType rebarTypeVerInteEnd =
                    RebarCreator.GetRebarStandartHookType(_doc,
                        mainConfig.InternalLayerMainBarSettings.VerticalBarSettings.RebarBar.RebarEndHookType);

                RebarHookType rebarTypeHorInteStart =
                    RebarCreator.GetRebarStandartHookType(_doc,
                        mainConfig.InternalLayerMainBarSettings.HorizontalBarSettings.RebarBar.RebarStartHookType);

                RebarHookType rebarTypeHorInteEnd =
                    RebarCreator.GetRebarStandartHookType(_doc,
                        mainConfig.InternalLayerMainBarSettings.HorizontalBarSettings.RebarBar.RebarEndHookType);

                #region Synchronize rebar creation settings

                // if Vertical rebar is exist but Horizontal is missing – Horizontal is inherit Vertical
                if (_createVerExteBars && rebarTypeVerExte != null && !_createHorExteBars && rebarTypeHorExte == null)
                {
                    // Example: external vertical bars are requested with a type, horizontal bars
                    // are off and have no type, so horizontal takes the vertical bar and hook
                    // types; without this the check that needs both types would disable the
                    // vertical bars too.
                    rebarTypeHorExte = rebarTypeVerExte;
                    rebarTypeHorExteStart = rebarTypeVerExteStart;
                    rebarTypeHorExteEnd = rebarTypeVerExteEnd;
                }

                // Mirror case: horizontal requested with a type and vertical off with no type, so
                // vertical borrows the horizontal types.
                if (!_createVerExteBars && rebarTypeVerExte == null && _createHorExteBars && rebarTypeHorExte != null)
                {
                    rebarTypeVerExte = rebarTypeHorExte;
                    rebarTypeVerExteStart = rebarTypeHorExteStart;
                    rebarTypeVerExteEnd = rebarTypeHorExteEnd;
                }

                // if Vertical rebar is exist but Horizontal is missing – Horizontal is inherit Vertical
                if (_createVerInteBars && rebarTypeVerInte != null && !_createHorInteBars && rebarTypeHorInte == null)
                {
                    // Same inheritance for the internal side, vertical to horizontal.
                    rebarTypeHorInte = rebarTypeVerInte;
                    rebarTypeHorInteStart = rebarTypeVerInteStart;
                    rebarTypeHorInteEnd = rebarTypeVerInteEnd;
                }

                if (!_createVerInteBars && rebarTypeVerInte == null && _createHorInteBars && rebarTypeHorInte != null)
                {
                    // Same inheritance for the internal side, horizontal to vertical.
                    rebarTypeVerInte = rebarTypeHorInte;
                    rebarTypeVerInteStart = rebarTypeHorInteStart;
                    rebarTypeVerInteEnd = rebarTypeHorInteEnd;
                }

                // Since && binds tighter than ||, this fires when any requested external direction
                // still has no type. Cancel ends the whole call with null, which is different from
                // the empty list returned when nothing is built; any other answer drops both
                // external directions and goes on.
                if (_createVerExteBars && rebarTypeVerExte == null ||
                    _createHorExteBars && rebarTypeHorExte == null)
                {
                    if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelMainExternal",
                            "Main External")) ==
                        TaskDialogResult.Cancel)
                    {
                        return null;
                    }

                    _createVerExteBars = false;
                    _createHorExteBars = false;
                }

                // Same warning for the internal side: Cancel returns null, any other answer
                // disables both internal directions.
                if (_createVerInteBars && rebarTypeVerInte == null ||
                    _createHorInteBars && rebarTypeHorInte == null)
                {
                    if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelMainInternal",
                            "Main Internal")) ==
                        TaskDialogResult.Cancel)
                    {
                        return null;
                    }

                    _createVerInteBars = false;
                    _createHorInteBars = false;
                }

                // Check if there is rebar type in selection
                if (rebarTypeVerExte == null || rebarTypeHorExte == null)
                {
                    _createVerExteBars = false;
                    _createHorExteBars = false;
                }

                // Check if there is rebar type in selection
                if (rebarTypeVerInte == null || rebarTypeHorInte == null)
                {
                    // Internal side counterpart of the check above.
                    _createVerInteBars = false;
                    _createHorInteBars = false;
                }

                // All four directions disabled after the checks means nothing to build; an empty
                // list (not null) is returned before any geometry work.
                if (!_createVerExteBars && !_createHorExteBars && !_createVerInteBars && !_createHorInteBars)
                {
                    return resultListRebar;
                }

                #endregion

                #region #Clear "Who" settings in UI

                // Fixed style and hook orientations: external vertical and internal horizontal
                // hooks face Right, external horizontal and internal vertical face Left; nothing
                // from the configuration changes them.
                RebarStyle rebarStyleExteVer = RebarStyle.Standard;
                RebarHookOrientation hookStartExteVer =
                    RebarHookOrientation.Right;
                RebarHookOrientation hookEndExteVer =
                    RebarHookOrientation.Right;

                RebarStyle rebarStyleExteHor = RebarStyle.Standard;
                RebarHookOrientation hookStartExteHor =
                    RebarHookOrientation.Left;
                RebarHookOrientation hookEndExteHor =
                    RebarHookOrientation.Left;

                RebarStyle rebarStyleInteVer = RebarStyle.Standard;
                RebarHookOrientation hookStartInteVer =
                    RebarHookOrientation.Left;
                RebarHookOrientation hookEndInteVer =
                    RebarHookOrientation.Left;

                RebarStyle rebarStyleInteHor = RebarStyle.Standard;
                RebarHookOrientation hookStartInteHor =
                    RebarHookOrientation.Right;
                RebarHookOrientation hookEndInteHor =
                    RebarHookOrientation.Right;

                #endregion

                // Part and curve geometry are computed inside a sub-transaction that is rolled
                // back below, so any model changes made while collecting geometry are discarded
                // and only the in-memory curves survive. A Revit SubTransaction needs an open
                // Transaction, so the caller must have one running.
                using (SubTransaction st = new SubTransaction(_doc))
                {
                    st.Start();

                    // One part is made for the wall and layer configuration and shared by both
                    // sides' data collectors.
                    var part = CurveShapeGenerator.GetPartByElement(_doc, wall, layerInfo);

                    if (_createVerExteBars || _createHorExteBars)
                    {
                        // Data for the external face of the part; it supplies the wall directions
                        // and feeds connection detection and curve generation.
                        var wallData = new WallDataCollector(part, layerInfo, LayerSideName.External,
                            (bool) commonSettings.RemoveInserts);

                        // Only connections paired with main-row config items (see
                        // GetConnectionData) reach the curve creator.
                        var connectionInfos = GetConnectionData(part, layerInfo, wallData, connectionConfig);

                        var curveCollectorExte = new MainRebarCurvesCreatorBySide(part, wallData,
                            mainConfig.ExternalLayerMainBarSettings,
                            rebarTypeVerExte, rebarTypeHorExte, LayerSideName.External, commonSettings,
                            connectionInfos);

                        // Set mode gives grouped curves for GetMainRebarGroup; otherwise flat
                        // curves for GetMainRebar.
                        if (_useExteSet)
                        {
                            curvesExteVerGroupGroups =
                                curveCollectorExte.GetMainBarMultipleCurvesGroupedOffset();
                        }
                        else
                        {
                            curvesExteVerGroup = curveCollectorExte.GetMainBarMultipleCurvesOffset();
                        }

                        // Captured here because wallData goes out of scope when this block ends.
                        _wallHorDirect = wallData.HorizontalDirection;
                        _wallVerDirect = wallData.VerticalDirection;
                    }


                    if (_createVerInteBars || _createHorInteBars)
                    {
                        // Same collection for the internal face, with the internal layer settings
                        // and types.
                        var wallData = new WallDataCollector(part, layerInfo, LayerSideName.Internal,
                            (bool) commonSettings.RemoveInserts);

                        var connectionInfos = GetConnectionData(part, layerInfo, wallData, connectionConfig);

                        var curveCollectorInte = new MainRebarCurvesCreatorBySide(part, wallData,
                            mainConfig.InternalLayerMainBarSettings, rebarTypeVerInte,
                            rebarTypeHorInte, LayerSideName.Internal, commonSettings,
                            connectionInfos);

                        if (_useInteSet)
                        {
                            // The internal side's grouped curves land in curvesExteHorGroupGroups,
                            // which the internal creation region reads.
                            curvesExteHorGroupGroups = curveCollectorInte.GetMainBarMultipleCurvesGroupedOffset();
                        }
                        else
                        {
                            curvesExteHorGroup = curveCollectorInte.GetMainBarMultipleCurvesOffset();
                        }

                        // Overwrites the external side's directions if both sides were computed.
                        _wallHorDirect = wallData.HorizontalDirection;
                        _wallVerDirect = wallData.VerticalDirection;
                    }

                    // Rolls back the geometry phase; everything after this runs in the caller's
                    // transaction, so the rebar created below is kept.
                    st.RollBack();
                }


                #region Create External Rebar

                if (_createVerExteBars || _createHorExteBars)
                {
                    // Both sides use the same partition name from the common settings.
                    var partitionNameExte = commonSettings.Partition;

                    if (_createVerExteBars)
                    {
                        if (_useExteSet)
                        {
                            // Item1 of the grouped tuple holds the vertical curves; they are laid
                            // out along the wall's horizontal direction and the cover distance
                            // option decides how layout count and spacing are read.
                            var rebarList = GetMainRebarGroup(wall, curvesExteVerGroupGroups.Item1,
                                mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings.MainBarCover.DistOption,
                                rebarStyleExteVer, rebarTypeVerExte,
                                rebarTypeVerExteStart, rebarTypeVerExteEnd,
                                hookStartExteVer, hookEndExteVer,
                                mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings.RebarBar
                                    .HookRotationAtStart, mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings
                                    .RebarBar.HookRotationAtEnd, _wallHorDirect, rebarNrSchema, partitionNameExte);

                            // Empty lists are skipped, so the result and RebarOwners keep matching
                            // indices and never hold empty entries.
                            if (rebarList.Count != 0)
                            {
                                resultListRebar.Add(rebarList);
                                var ownerGroupe = RebarCreator.SetRebarOwner(rebarList,
                                    OwnerProperty.ExternalLayerVerticalBar);
                                RebarOwners.Add(ownerGroupe);
                            }
                        }
                        else
                        {
                            // Non-set path: the flat vertical curves are created in one batch with
                            // the same layout direction.
                            var rebarList = GetMainRebar(wall, curvesExteVerGroup.Item1,
                                rebarStyleExteVer, rebarTypeVerExte,
                                rebarTypeVerExteStart, rebarTypeVerExteEnd,
                                hookStartExteVer, hookEndExteVer,
                                mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings.RebarBar
                                    .HookRotationAtStart, mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings
                                    .RebarBar.HookRotationAtEnd, _wallHorDirect, rebarNrSchema, partitionNameExte);
                            if (rebarList.Count != 0)
                            {
                                resultListRebar.Add(rebarList);
                                var ownerVer = RebarCreator.SetRebarOwner(rebarList,
                                    OwnerProperty.ExternalLayerVerticalBar);
                                RebarOwners.Add(ownerVer);
                            }
                        }
                    } //End of create Vertical External rebars         

                    if (_createHorExteBars)
                    {
                        if (_useExteSet)
                        {
                            // Item2 holds the horizontal curves, laid out along the wall's
                            // vertical direction.
                            var rebarList = GetMainRebarGroup(wall, curvesExteVerGroupGroups.Item2,
                                mainConfig.ExternalLayerMainBarSettings.HorizontalBarSettings.MainBarCover.DistOption,
                                rebarStyleExteHor, rebarTypeHorExte,
                                rebarTypeHorExteStart, rebarTypeHorExteEnd,
                                hookStartExteHor, hookEndExteHor,
                                mainConfig.ExternalLayerMainBarSettings.HorizontalBarSettings.RebarBar
                                    .HookRotationAtStart, mainConfig.ExternalLayerMainBarSettings
                                    .HorizontalBarSettings.RebarBar.HookRotationAtEnd, _wallVerDirect, rebarNrSchema,
                                partitionNameExte);
                            if (rebarList.Count != 0)
                            {
                                resultListRebar.Add(rebarList);
                                var ownerGroupeHor =
                                    RebarCreator.SetRebarOwner(rebarList,
                                        OwnerProperty.ExternalLayerHorizontalBar);
                                RebarOwners.Add(ownerGroupeHor);
                            }
                        }
                        else
                        {
                            // Non-set path for external horizontal bars using the flat tuple's
                            // Item2.
                            var rebarList = GetMainRebar(wall, curvesExteVerGroup.Item2,
                                rebarStyleExteHor, rebarTypeHorExte,
                                rebarTypeHorExteStart, rebarTypeHorExteEnd,
                                hookStartExteHor, hookEndExteHor,
                                mainConfig.ExternalLayerMainBarSettings.HorizontalBarSettings.RebarBar
                                    .HookRotationAtStart, mainConfig.ExternalLayerMainBarSettings
                                    .HorizontalBarSettings.RebarBar.HookRotationAtEnd, _wallVerDirect, rebarNrSchema,
                                partitionNameExte);
                            if (rebarList.Count != 0)
                            {
                                resultListRebar.Add(rebarList);
                                var ownerHor = RebarCreator.SetRebarOwner(rebarList,
                                    OwnerProperty.ExternalLayerHorizontalBar);
                                RebarOwners.Add(ownerHor);
                            }
                        }
                    }
                }

                #endregion

                #region Create Internal Rebar

                // Internal creation mirrors the external region but reads the curves stored in the
                // ...Hor... variables and uses the internal owner tags.
                if (_createVerInteBars || _createHorInteBars)
                {
                    var partitionNameInte = commonSettings.Partition;

                    if (_createVerInteBars)
                    {
                        if (_useInteSet)
                        {
                            // Internal vertical bars in set mode, from Item1 of the internal
                            // grouped curves.
                            var rebarList = GetMainRebarGroup(wall, curvesExteHorGroupGroups.Item1,
                                mainConfig.InternalLayerMainBarSettings.VerticalBarSettings.MainBarCover.DistOption,
                                rebarStyleInteVer, rebarTypeVerInte,
                                rebarTypeVerInteStart, rebarTypeVerInteEnd,
                                hookStartInteVer, hookEndInteVer,
                                mainConfig.InternalLayerMainBarSettings.VerticalBarSettings.RebarBar
                                    .HookRotationAtStart, mainConfig.InternalLayerMainBarSettings.VerticalBarSettings
                                    .RebarBar.HookRotationAtEnd, _wallHorDirect, rebarNrSchema, partitionNameInte);
                            if (rebarList.Count != 0)
                            {
                                resultListRebar.Add(rebarList);
                                var ownerGroupe = RebarCreator.SetRebarOwner(rebarList,
                                    OwnerProperty.InternalLayerVerticalBar);
                                RebarOwners.Add(ownerGroupe);
                            }
                        }
                        else
                        {
                            // Internal vertical bars without set mode, from the flat internal
                            // curves.
                            var rebarList = GetMainRebar(wall, curvesExteHorGroup.Item1,
                                rebarStyleInteVer, rebarTypeVerInte,
                                rebarTypeVerInteStart, rebarTypeVerInteEnd,
                                hookStartInteVer, hookEndInteVer,
                                mainConfig.InternalLayerMainBarSettings.VerticalBarSettings.RebarBar
                                    .HookRotationAtStart, mainConfig.InternalLayerMainBarSettings.VerticalBarSettings
                                    .RebarBar.HookRotationAtEnd, _wallHorDirect, rebarNrSchema, partitionNameInte);
                            if (rebarList.Count != 0)
                            {
                                resultListRebar.Add(rebarList);
                                var ownerVer = RebarCreator.SetRebarOwner(rebarList,
                                    OwnerProperty.InternalLayerVerticalBar);
                                RebarOwners.Add(ownerVer);
                            }
                        }
                    } //End of create Vertical Internal rebars

                    if (_createHorInteBars)
                    {
                        if (_useInteSet)
                        {
                            // Internal horizontal bars in set mode, from Item2, laid out along the
                            // vertical direction.
                            var rebarListHor = GetMainRebarGroup(wall, curvesExteHorGroupGroups.Item2,
                                mainConfig.InternalLayerMainBarSettings.HorizontalBarSettings.MainBarCover.DistOption,
                                rebarStyleInteHor, rebarTypeHorInte,
                                rebarTypeHorInteStart, rebarTypeHorInteEnd,
                                hookStartInteHor, hookEndInteHor,
                                mainConfig.InternalLayerMainBarSettings.HorizontalBarSettings.RebarBar
                                    .HookRotationAtStart, mainConfig.InternalLayerMainBarSettings
                                    .HorizontalBarSettings.RebarBar.HookRotationAtEnd, _wallVerDirect, rebarNrSchema,
                                partitionNameInte);

                            if (rebarListHor.Count != 0)
                            {
                                resultListRebar.Add(rebarListHor);
                                var ownerHor = RebarCreator.SetRebarOwner(rebarListHor,
                                    OwnerProperty.InternalLayerHorizontalBar);
                                RebarOwners.Add(ownerHor);
                            }
                        }
                        else
                        {
                            // Internal horizontal bars without set mode.
                            var rebarListHor = GetMainRebar(wall, curvesExteHorGroup.Item2,
                                rebarStyleInteHor, rebarTypeHorInte,
                                rebarTypeHorInteStart, rebarTypeHorInteEnd,
                                hookStartInteHor, hookEndInteHor,
                                mainConfig.InternalLayerMainBarSettings.HorizontalBarSettings.RebarBar
                                    .HookRotationAtStart, mainConfig.InternalLayerMainBarSettings
                                    .HorizontalBarSettings.RebarBar.HookRotationAtEnd, _wallVerDirect, rebarNrSchema,
                                partitionNameInte);
                            if (rebarListHor.Count != 0)
                            {
                                resultListRebar.Add(rebarListHor);
                                var ownerHor = RebarCreator.SetRebarOwner(rebarListHor,
                                    OwnerProperty.InternalLayerHorizontalBar);
                                RebarOwners.Add(ownerHor);
                            }
                        }
                    } //End of create Horizontal Internal rebars
                }

                #endregion
            }
            else
            {
                return resultListRebar;
            }

            // Runs once over all created lists after both sides are done, setting the host face
            // constraints on every new bar together.
            RebarCreator.SetPrefferedConstraintToHostFaceAll(resultListRebar);


            // View visibility options are applied to the active view only, and only when the
            // common settings ask for them.
            if (commonSettings.IsSolidInView)
            {
                RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, resultListRebar);
            }

            if (commonSettings.IsUnobscured)
            {
                RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, resultListRebar);
            }

            // Lists appear in the order external vertical, external horizontal, internal vertical,
            // internal horizontal, leaving out any that produced no bars; RebarOwners follows the
            // same order.
            return resultListRebar;
        }

        /// <summary>
        /// Create Main Rebar in the Wall when Group Offsets are used
        /// </summary>
        /// <param name="wall"></param>
        /// <param name="curvesList"></param>
        /// <param name="rebarStyle"></param>
        /// <param name="rebarType"></param>
        /// <param name="startHookType"></param>
        /// <param name="endHookType"></param>
        /// <param name="startHookOrient"></param>
        /// <param name="endHookOrient"></param>
        /// <param name="hookRotationAtStart"></param>
        /// <param name="hookRotationAtEnd"></param>
        /// <param name="layoutDirect"></param>
        /// <param name="rebarNrSchema"></param>
        /// <param name="partitionName"></param>
        /// <param name="distOption"></param>
        /// <returns></returns>
        private static List<Rebar> GetMainRebarGroup(Element wall,
            List<List<List<Curve>>> curvesList,
            DistanceOption distOption,
            RebarStyle rebarStyle, RebarBarType rebarType,
            RebarHookType startHookType, RebarHookType endHookType,
            RebarHookOrientation startHookOrient,
            RebarHookOrientation endHookOrient,
            double hookRotationAtStart, double hookRotationAtEnd, XYZ layoutDirect,
            NumberingSchema rebarNrSchema,
            string partitionName)
        {
            // Only a holder for the out parameter of IsValidPartitionName below, which replaces
            // this value; the text is not shown to the user here.
            string invalidString = Localization.GetString("labelInvalidName",
                "Invalid name");

            var newRebarList = new List<Rebar>();

            // Item1 gives the curve set count per group and Item2 the spacing per group, both
            // indexed like curvesList.
            var curveGroupData =
                GetCurvesGroupData(curvesList);

            // Checks the wall for rebar that already matches these groups, using the same counts
            // and spacings that will be applied.
            RebarCreator.CheckForExistingRebarGroupInElement(wall, curvesList, curveGroupData.Item1,
                curveGroupData.Item2);

            // DistanceLast makes the spacing setup run with false; every other distance option
            // runs it with true.
            bool useLayoutAsCount = distOption == DistanceOption.DistanceLast ? false : true;

            // Create rebar with multiple curves
            for (int i = 0; i < curvesList.Count; i++)
            {
                // Each group becomes one rebar built from its first curve set only; the other sets
                // are reproduced by the layout below. Example: a group of 5 sets 0.25 apart gives
                // one rebar from set 0 with a layout of 5 bars at 0.25 spacing.
                var rebarData = new RebarCreatorData(wall, curvesList[i].FirstOrDefault(), rebarStyle, rebarType,
                    startHookType, endHookType, startHookOrient, endHookOrient,
                    hookRotationAtStart, hookRotationAtEnd);

                var newRebar = RebarCreator.CreateSingleRebar(_doc, rebarData, layoutDirect);
                // A group whose rebar could not be created is skipped and is left out of the
                // result and the partition.
                if (newRebar == null) continue;


                // Groups with a single curve set keep a single bar; only groups of two or more
                // sets get a layout.
                if (curveGroupData.Item1[i] > 1)
                {
                    RebarCreator.SetLayoutNumberWithSpacing(newRebar, curveGroupData.Item1[i], curveGroupData.Item2[i],
                        useLayoutAsCount);
                }

                // Each rebar is assigned to the partition on its own, right after it is created.
                ISet<ElementId> idsToPartition = new HashSet<ElementId>
                {
                    newRebar.Id
                };
                // Blank or invalid partition names are skipped silently and the rebar stays out of
                // any numbering partition.
                if (!string.IsNullOrWhiteSpace(partitionName) &&
                    NumberingSchema.IsValidPartitionName(partitionName, out invalidString))
                {
                    rebarNrSchema.AssignElementsToSequence(idsToPartition, partitionName);
                }

                // Only rebar that was really created is returned, so the list may be shorter than
                // curvesList.
                newRebarList.Add(newRebar);
            }


            return newRebarList;
        }


        /// <summary>
        /// Create Main Rebar in the Wall when Group Offsets are not used
        /// </summary>
        /// <param name="wall"></param>
        /// <param name="curvesList"></param>
        /// <param name="rebarStyle"></param>
        /// <param name="rebarType"></param>
        /// <param name="startHookType"></param>
        /// <param name="endHookType"></param>
        /// <param name="startHookOrient"></param>
        /// <param name="endHookOrient"></param>
        /// <param name="hookRotationAtStart"></param>
        /// <param name="hookRotationAtEnd"></param>
        /// <param name="layoutDirect"></param>
        /// <param name="rebarNrSchema"></param>
        /// <param name="partitionName"></param>
        /// <returns></returns>
        private static List<Rebar> GetMainRebar(Element wall,
            List<List<Curve>> curvesList,
            RebarStyle rebarStyle, RebarBarType rebarType,
            RebarHookType startHookType, RebarHookType endHookType,
            RebarHookOrientation startHookOrient,
            RebarHookOrientation endHookOrient,
            double hookRotationAtStart, double hookRotationAtEnd, XYZ layoutDirect,
            NumberingSchema rebarNrSchema,
            string partitionName)
        {
            // Holder for the out parameter of IsValidPartitionName; its initial text is replaced
            // there.
            string invalidString = Localization.GetString("labelInvalidName", 
                "Invalid name");


            // Checks the wall for existing rebar matching these curves before the new bars are
            // made.
            RebarCreator.CheckForExistingRebarInElement(wall, curvesList);

            // The whole curve list goes into one data object, so all bars of this direction are
            // created by a single call.
            RebarCreatorData rebarData = new RebarCreatorData(wall, curvesList, rebarStyle, rebarType,
                startHookType, endHookType, startHookOrient, endHookOrient,
                hookRotationAtStart, hookRotationAtEnd);

            // The batch call returns the created bars; the count may differ from curvesList,
            // depending on that call.
            List<Rebar> newRebars = RebarCreator.CreateRebar(_doc, rebarData, layoutDirect);

            // The ids of the whole batch are gathered so they can be put into the partition with
            // one call.
            ISet<ElementId> idsToPartition = new HashSet<ElementId>();
            foreach (Rebar newRebar in newRebars)
            {
                idsToPartition.Add(newRebar.Id);
            }

            // Same partition rule as the grouped path: the name must be non-blank and valid,
            // otherwise nothing is assigned.
            if (!string.IsNullOrWhiteSpace(partitionName) &&
                NumberingSchema.IsValidPartitionName(partitionName, out invalidString))
            {
                rebarNrSchema.AssignElementsToSequence(idsToPartition, partitionName);
            }

            // The returned list may be empty; the caller then skips it and adds no owner entry.
            return newRebars;
        }

        /// <summary>
        /// Collect the data about the used curves:
        /// Curve list, distances between them
        /// </summary>
        /// <param name="curvesGroups"></param>
        /// <returns></returns>
        private static (List<int> curveSetCount, List<double> distances) GetCurvesGroupData(
            List<List<List<Curve>>> curvesGroups)
        {
            // The two lists grow in step, one entry per group, so index i in both matches
            // curvesList[i] in GetMainRebarGroup.
            var curveSetCounts = new List<int>();
            var distances = new List<double>();

            foreach (var curvesGroup in curvesGroups)
            {
                // determines how many possibilities of rebars are
                curveSetCounts.Add(curvesGroup.Count);
                // A single-set group has no neighbor to measure, so 0.0 is stored only to keep the
                // indices aligned; its caller never applies a layout for it.
                if (curvesGroup.Count == 1)
                {
                    distances.Add(0.0);
                }
                else
                {
                    // Spacing is measured only between the first curve of set 0 and of set 1 and
                    // is used as the spacing of the whole group. Example: sets at offsets 0, 0.2
                    // and 0.4 give count 3 and distance 0.2. Rounding to 7 decimals drops
                    // floating-point noise before the value is used as a layout spacing.
                    double dist = Math.Round(
                        CurveUtils.GetDistanceBetweenParallelLines(
                            curvesGroup[0][0], curvesGroup[1][0]), 7);

                    distances.Add(dist);
                }
            }

            // The elements are named, but GetMainRebarGroup reads them as Item1 and Item2.
            return (curveSetCounts, distances);
        }

        /// <summary>
        /// Collect the information about wall connections and check if connection config exist on certain rebar row
        /// </summary>
        /// <param name="wallPart"></param>
        /// <param name="layerInfo"></param>
        /// <param name="elementData"></param>
        /// <param name="connectionConfigs"></param>
        /// <returns></returns>
        private static List<(WallConnectionInfo connectionInfo, LConnectionItemInConfig configItem)>
            GetConnectionData(Element wallPart, HostObjectLayerConfigVM layerInfo,
                WallDataCollector elementData, WallConnectionsConfiguration connectionConfigs)
        {
            // The factory finds the connections of this wall part for the given side data; its
            // ConnectionsInfo is the source list filtered below.
            ConnectionFactory connectionFactory = new ConnectionFactory(wallPart, layerInfo, elementData);

            var connectionInfoList = connectionFactory.ConnectionsInfo;

            var mainRowsConnections =
                new List<(WallConnectionInfo connectionInfo, LConnectionItemInConfig configItem)>();

            // Each connection is tested against every item of the four connection categories. A
            // connection is paired with every main-row item of its own category, so one connection
            // can give several tuples, and a connection with no such item gives none.
            foreach (var connectionInfo in connectionInfoList)
            {
                // Only items whose row is Bar1 or Bar2 count as main rows, and the connection type
                // must match the category being scanned.
                foreach (var configItem in connectionConfigs.LConnectionSettings.LOuter.Items)
                {
                    if (configItem.RowPos == RowPosition.Bar1 || configItem.RowPos == RowPosition.Bar2)
                    {
                        if (connectionInfo.ConnectionType == WallConnectionType.LOuter)
                        {
                            mainRowsConnections.Add((connectionInfo, configItem));
                        }
                    }
                }

                // Same pairing for the BOuter category.
                foreach (var configItem in connectionConfigs.LConnectionSettings.BOuter.Items)
                {
                    if (configItem.RowPos == RowPosition.Bar1 || configItem.RowPos == RowPosition.Bar2)
                    {
                        if (connectionInfo.ConnectionType == WallConnectionType.BOuter)
                        {
                            mainRowsConnections.Add((connectionInfo, configItem));
                        }
                    }
                }

                // Same pairing for the LInner category.
                foreach (var configItem in connectionConfigs.LConnectionSettings.LInner.Items)
                {
                    if (configItem.RowPos == RowPosition.Bar1 || configItem.RowPos == RowPosition.Bar2)
                    {
                        if (connectionInfo.ConnectionType == WallConnectionType.LInner)
                        {
                            mainRowsConnections.Add((connectionInfo, configItem));
                        }
                    }
                }

                // Same pairing for the BInner category.
                foreach (var configItem in connectionConfigs.LConnectionSettings.BInner.Items)
                {
                    if (configItem.RowPos == RowPosition.Bar1 || configItem.RowPos == RowPosition.Bar2)
                    {
                        if (connectionInfo.ConnectionType == WallConnectionType.BInner)
                        {
                            mainRowsConnections.Add((connectionInfo, configItem));
                        }
                    }
                }
            }

            // The pairs go to MainRebarCurvesCreatorBySide for this side; an empty list means no
            // main-row connections apply.
            return mainRowsConnections;
        }
    } 
}
