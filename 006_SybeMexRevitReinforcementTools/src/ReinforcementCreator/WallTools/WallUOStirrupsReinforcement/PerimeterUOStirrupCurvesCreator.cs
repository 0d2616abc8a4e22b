/*
 * Turns a wall's outline and openings into U- and O-shaped perimeter stirrup curves, kept apart
 * for vertical and horizontal bars. The constructor copies the settings into readonly fields, adds
 * half a U-bar diameter to every cover and raises each step to at least one main bar diameter.
 * Each public call reruns the same private chain. Main bar curves are cut twice, once by a solid
 * of the outline with openings and once by the outline alone, then trimmed at their ends, moved to
 * mid-layer and bent into U or O shapes. The two sets are matched against each other, filtered by
 * length and by the wall solid, and returned either flat or grouped and sorted, shifted back by
 * the external cover.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SybeMex.Geometry;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallUOStirrupsReinforcement;

/// <summary>
/// Провдит основную работу по созданию кривых оформления по проему
/// </summary>
public class PerimeterUOStirrupCurvesCreator
{
    //Задание переменных для подсчета кривых
    private readonly Element _selectedElement;
    /// <summary>
    /// Fixed at true here, these two flags pick the profile queries that leave door and window
    /// curves out and switch on the final wall-solid filter in GetPerimeterMiltipleUOStirrupCurves.
    /// </summary>
    private readonly bool _excludePerimeterDoorCurves = true;
    private readonly bool _excludeOpeningDoorCurves = true;
    private readonly DistanceOption _verDistOption;
    private readonly DistanceOption _horDistOption;
    /// <summary>
    /// Edge covers for the bar ends already include half the U-bar diameter, so they measure to the
    /// bar axis; GetMainBarMultipleCurves uses them as the start and end trims of the cut curves.
    /// </summary>
    private readonly double _verEdgeCover;
    private readonly double _verEdge2Cover;
    private readonly double _horEdgeCover;
    private readonly double _horEdge2Cover;
    private readonly double _verDistFromEdge;
    private readonly double _horDistFromEdge;
    private readonly double _verStep;
    private readonly double _horStep;
    private readonly double _minBarLength;
    private readonly double _minDistance;
    private readonly double _minCover;
    private readonly double _verUASegmentLength;
    private readonly double _horUASegmentLength;
    /// <summary>
    /// External and internal covers across the wall thickness, also raised by half the U-bar
    /// diameter; with _layerWidth they fix how deep each U or O reaches across the layer.
    /// </summary>
    private readonly double _verUOExternalCover;
    private readonly double _verUOInternalCover;
    private readonly double _horUOExternalCover;
    private readonly double _horUOInternalCover;
    private readonly RebarBarType _mainVerRebarType;
    private readonly RebarBarType _mainHorRebarType;
    private readonly RebarBarType _verURebarBarType;
    private readonly RebarBarType _horURebarBarType;
    private readonly WallDataCollector _elementData;
    private readonly XYZ _wallHorDirection;
    private readonly XYZ _wallVerDirection;
    private readonly XYZ _wallNormal;
    /// <summary>
    /// Layer thickness from the wall data: every solid is inflated to this depth, and half of it is
    /// the shift that moves the curves to mid-layer.
    /// </summary>
    private readonly double _layerWidth;
    private readonly double _verMainBarDiam;
    private readonly double _horMainBarDiam;
    private readonly double _verUBarDiam;
    private readonly double _horUBarDiam;

    /// <summary>
    /// Конструктор для базового расчет периметральных кривых c-образных арматурных стержней
    /// </summary>
    /// <param name="element">Стена для рассчета</param>
    /// <param name="elementData">Настрйоки стены и дополнительные инструменты для работы с реинфорсментом</param>
    /// <param name="perimeterUSettings">Общие настройки для арматурных стерждней периметра</param>
    /// <param name="mainVerRebarType">Диаметр вертикальной рабочей арматуры</param>
    /// <param name="mainHorRebarType">Диаметр горизонтальной рабочей арматуры</param>
    /// <param name="verURebarBarType">Диаметр вертикальных с-образных стержней</param>
    /// <param name="horURebarBarType">Диаметр горизонтальных с-образных стержней</param>
    /// <param name="commonSettings">Настройки стены и элементов для оформления</param>
    public PerimeterUOStirrupCurvesCreator(Element element,
        WallDataCollector elementData,
        PerimeterUStirrupSettings perimeterUSettings,
        RebarBarType mainVerRebarType,
        RebarBarType mainHorRebarType,
        RebarBarType verURebarBarType,
        RebarBarType horURebarBarType,
        CommonSettings commonSettings)
    {
        //Реинфорсмент элемента, к которому применяется оформление проемов
        _selectedElement = element;
        //Данные выбранных стержней из класса входных данных
        _mainVerRebarType = mainVerRebarType;
        _mainHorRebarType = mainHorRebarType;
        _verURebarBarType = verURebarBarType;
        _horURebarBarType = horURebarBarType;
        //Диаметрыы стержней
        _verMainBarDiam = _mainVerRebarType?.BarModelDiameter ?? 0;
        _horMainBarDiam = _mainHorRebarType?.BarModelDiameter ?? 0;
        _verUBarDiam = _verURebarBarType?.BarModelDiameter ?? 0;
        _horUBarDiam = _horURebarBarType?.BarModelDiameter ?? 0;
        //Параметры выбранных стандартных уголков для оформления
        _verDistOption =
            perimeterUSettings.VerticalPerimeterUStirrupSettings.UStirrupLength.DistOption;
        _horDistOption =
            perimeterUSettings.HorizontalPerimeterUStirrupSettings.UStirrupLength.DistOption;
        // Half the bar diameter is added so the cover is measured to the bar axis, e.g. a setting
        // of 0.1 with a U-bar diameter of 0.04 gives 0.12.
        _verEdgeCover = perimeterUSettings.VerticalPerimeterUStirrupSettings.UStirrupCover.EdgeCover + _verUBarDiam / 2;
        _verEdge2Cover = perimeterUSettings.VerticalPerimeterUStirrupSettings.UStirrupCover.EdgeCover2 +
                        _verUBarDiam / 2;
        _horEdgeCover =
            perimeterUSettings.HorizontalPerimeterUStirrupSettings.UStirrupCover.EdgeCover + _horUBarDiam / 2;
        _horEdge2Cover = perimeterUSettings.HorizontalPerimeterUStirrupSettings.UStirrupCover.EdgeCover2 +
                        _horUBarDiam / 2;
        _verDistFromEdge =
            perimeterUSettings.VerticalPerimeterUStirrupSettings.UStirrupLength.DistanceFromEdge;
        _horDistFromEdge =
            perimeterUSettings.HorizontalPerimeterUStirrupSettings.UStirrupLength.DistanceFromEdge;
        _verStep = perimeterUSettings.VerticalPerimeterUStirrupSettings.UStirrupLength.Step;
        // The step is never left below one main bar diameter, e.g. a step of 0 with a diameter of
        // 0.05 becomes 0.05; this step later sets the spacing used to group the curves.
        if (_verStep < _verMainBarDiam)
        {
            _verStep = _verMainBarDiam;
        }

        _horStep =
            perimeterUSettings.HorizontalPerimeterUStirrupSettings.UStirrupLength.Step;
        if (_horStep < _horMainBarDiam)
        {
            _horStep = _horMainBarDiam;
        }

        // The minimal bar length drops short shapes after matching, the minimal distance goes to
        // the main bar generator, and the minimal cover sets the inset of the checking solid in
        // FilterUCurvesByWallSolid.
        _minBarLength = commonSettings.MinimalRebarLength;
        _minDistance = commonSettings.MinimalDistanceBetweenBars;
        _verUASegmentLength =
            perimeterUSettings.VerticalPerimeterUStirrupSettings.UStirrupLength.ASegmentLength;
        _horUASegmentLength =
            perimeterUSettings.HorizontalPerimeterUStirrupSettings.UStirrupLength.ASegmentLength;
        _verUOExternalCover =
            perimeterUSettings.VerticalPerimeterUStirrupSettings.UStirrupCover.ExternalCover + _verUBarDiam / 2;
        _verUOInternalCover =
            perimeterUSettings.VerticalPerimeterUStirrupSettings.UStirrupCover.InternalCover + _verUBarDiam / 2;
        _horUOExternalCover =
            perimeterUSettings.HorizontalPerimeterUStirrupSettings.UStirrupCover.ExternalCover + _horUBarDiam / 2;
        _horUOInternalCover =
            perimeterUSettings.HorizontalPerimeterUStirrupSettings.UStirrupCover.InternalCover + _horUBarDiam / 2;
        _minCover = commonSettings.MinCover;

        _elementData = elementData;
        // Wall axes are read once. The horizontal and vertical directions orient the U legs and
        // sort the groups, and the normal is the axis of every offset and inflation.
        _wallHorDirection = _elementData.HorizontalDirection;
        _wallVerDirection = _elementData.VerticalDirection;
        _wallNormal = _elementData.WallNormal;
        _layerWidth = _elementData.GetLayerWidth();
    }

    /// <summary>
    /// Задает кривые основных рабочих арматурных стержней для одного слоя
    /// </summary>
    /// <returns>Кривые основных стержней для оформления сетки среднего слоя</returns>
    private Tuple<List<List<Curve>>, List<List<Curve>>, List<List<Curve>>, List<List<Curve>>> GetMainBarMultipleCurves()
    {
        // Only the vertical (Item1) and horizontal (Item2) clusters of the generated main bar
        // layout are used. Both are built with the vertical edge cover, so the trims below are
        // differences from _verEdgeCover.
        var multipleMainCurves =
            CurveShapeGenerator.GetWallMainBarMultipleOriginalCurves(_selectedElement,
                _elementData,
                _verEdgeCover, _wallNormal, _verDistOption,
                _horDistOption, _verDistFromEdge, _horDistFromEdge,
                _verStep, _horStep, _minDistance, _verUBarDiam, _horUBarDiam);

        var resultVerCurves = multipleMainCurves.Item1;
        var resultHorCurves = multipleMainCurves.Item2;

        var invertWallDirection = _wallNormal.Negate();
        // Trims are relative to _verEdgeCover because the inset solids below already stop the
        // curves that far from the edge; e.g. _verEdgeCover 0.1 and _verEdge2Cover 0.15 give the
        // vertical curves a start trim of 0 and an end trim of 0.05.
        var verSecondHeightDistance = 0.0;
        var horSecondVerDistance = _verEdge2Cover - _verEdgeCover;
        var verSecondHorDistance = _horEdgeCover - _verEdgeCover;
        var horSecondHorDistance = _horEdge2Cover - _verEdgeCover;

        // The outer profile is taken at the external cover, shifted along the normal by the same
        // amount and then inflated by the layer width against the normal, so the solid spans the
        // layer that holds the stirrups.
        var perimeterSolids =
            _excludePerimeterDoorCurves
                ? _elementData.GetPerimeterProfileOnPlaneWithoutDoorsOrWindows(_verUOExternalCover, true, true).ToList()
                : _elementData.GetPerimeterProfileOnPlane(_verUOExternalCover, false).ToList();
        var openingSolids = _excludeOpeningDoorCurves
            ? _elementData.GetOpeningsCurvesOnPlaneWithoutDoorsOrWindows(_verUOExternalCover, true, true)
            : _elementData.GetOpeningsCurvesOnPlane(_verUOExternalCover);
        perimeterSolids = perimeterSolids.GetCurvesOffsetByDirection(_verUOExternalCover, _wallNormal);
        openingSolids = openingSolids.GetCurvesOffsetByDirection(_verUOExternalCover, _wallNormal);
        // The perimeter loop is appended to the opening loops so that one inflated solid holds
        // both; the perimeter alone gives the default solid, which ignores openings.
        openingSolids.Add(perimeterSolids);
        var verOffsetSolid = openingSolids.GetInflatedSolid(invertWallDirection,
            _layerWidth, true);
        var verDefaultOffsetSolid = perimeterSolids.GetInflatedSolid(invertWallDirection,
            _layerWidth);

        // The same pair of solids is built again from the outline and openings inset by the
        // vertical edge cover; cutting by these puts the curve ends on the cover line.
        var insideWallSecondPerimeter =
            _excludePerimeterDoorCurves
                ? _elementData.GetOffsetInsideWallPerimeterOnPlaneWithoutDoorsOrWindows(_verEdgeCover,
                    _verUOExternalCover, true, true).ToList()
                : _elementData.GetOffsetInsideWallPerimeterOnPlane(_verEdgeCover, _verUOExternalCover, false).ToList();
        var insideWallSecondOpenings = _excludeOpeningDoorCurves
            ? _elementData.GetOffsetOpeningsCurvesOnPlaneWithoutDoors(_verEdgeCover, _verUOExternalCover)
            : _elementData.GetOffsetOpeningsCurvesOnPlane(_verEdgeCover, _verUOExternalCover);
        insideWallSecondPerimeter =
            insideWallSecondPerimeter.GetCurvesOffsetByDirection(_verUOExternalCover, _wallNormal);
        insideWallSecondOpenings =
            insideWallSecondOpenings.GetCurvesOffsetByDirection(_verUOExternalCover, _wallNormal);
        insideWallSecondOpenings.Add(insideWallSecondPerimeter);
        var verSecondOffsetSolid = insideWallSecondOpenings.GetInflatedSolid(invertWallDirection,
            _layerWidth, true);
        var verSecondDefaultOffsetSolid = insideWallSecondPerimeter.GetInflatedSolid(invertWallDirection,
            _layerWidth);

        // A third pair, inset by the horizontal edge cover, is used to cut the horizontal curves.
        var horCoverSolid = _excludePerimeterDoorCurves
            ? _elementData.GetOffsetInsideWallPerimeterOnPlaneWithoutDoorsOrWindows(_horEdgeCover,
                _verUOExternalCover, true, true).ToList()
            : _elementData.GetOffsetInsideWallPerimeterOnPlane(_horEdgeCover, _horUOExternalCover, false).ToList();
        var horCoverOpeningSolids = _excludeOpeningDoorCurves
            ? _elementData.GetOffsetOpeningsCurvesOnPlaneWithoutDoors(_horEdgeCover, _verUOExternalCover)
            : _elementData.GetOffsetOpeningsCurvesOnPlane(_horEdgeCover, _horUOExternalCover);
        horCoverSolid = horCoverSolid.GetCurvesOffsetByDirection(_horUOExternalCover, _wallNormal);
        horCoverOpeningSolids =
            horCoverOpeningSolids.GetCurvesOffsetByDirection(_horUOExternalCover, _wallNormal);
        horCoverOpeningSolids.Add(horCoverSolid);
        var horOffsetSolid = horCoverOpeningSolids.GetInflatedSolid(invertWallDirection,
            _layerWidth, true);
        var horDefaultOffsetSolid = horCoverSolid.GetInflatedSolid(invertWallDirection,
            _layerWidth);

        // When the inset solids can't be built, the uninset vertical solids take their place and
        // the trims switch to the full covers, because the cut itself then keeps no cover.
        if (verSecondOffsetSolid is null || verSecondDefaultOffsetSolid is null)
        {
            verSecondOffsetSolid = verOffsetSolid;
            verSecondDefaultOffsetSolid = verDefaultOffsetSolid;
            verSecondHeightDistance = _verEdgeCover;
            horSecondVerDistance = _verEdge2Cover;
        }

        // Same fallback for the horizontal solids, which then reuse the uninset vertical solids.
        if (horOffsetSolid is null || horDefaultOffsetSolid is null)
        {
            horOffsetSolid = verOffsetSolid;
            horDefaultOffsetSolid = verDefaultOffsetSolid;
            verSecondHorDistance = _horEdgeCover;
            horSecondHorDistance = _horEdge2Cover;
        }

        // With a negative edge cover the full values also replace the differences, so the ends are
        // lengthened by the cover itself.
        if (_verEdgeCover < 0)
        {
            verSecondHeightDistance = _verEdgeCover;
            horSecondVerDistance = _verEdge2Cover;
        }

        if (_horEdgeCover < 0)
        {
            verSecondHorDistance = _horEdgeCover;
            horSecondHorDistance = _horEdge2Cover;
        }

        // The first pair is cut by the solids with openings and the second pair by the
        // outline-only solids. GetExtendedCurves then trims each result list in place and drops
        // curves that are too short for the trims.
        var resultVerCutCurves = CurveShapeGenerator.GetCutCurvesBySolid(resultVerCurves, verSecondOffsetSolid);
        var resultHorCutCurves = CurveShapeGenerator.GetCutCurvesBySolid(resultHorCurves, horOffsetSolid);
        GetExtendedCurves(resultVerCutCurves, verSecondHeightDistance, horSecondVerDistance);
        GetExtendedCurves(resultHorCutCurves, verSecondHorDistance, horSecondHorDistance);
        var resultVerSecondCutCurves =
            CurveShapeGenerator.GetCutCurvesBySolid(resultVerCurves, verSecondDefaultOffsetSolid);
        var resultHorSecondCutCurves =
            CurveShapeGenerator.GetCutCurvesBySolid(resultHorCurves, horDefaultOffsetSolid);
        GetExtendedCurves(resultVerSecondCutCurves, verSecondHeightDistance, horSecondVerDistance);
        GetExtendedCurves(resultHorSecondCutCurves, verSecondHorDistance, horSecondHorDistance);

        // Order: vertical and horizontal with openings, then vertical and horizontal by outline
        // only; GetPerimeterMiltipleUOStirrupCurves reads the items in this order.
        return Tuple.Create(resultVerCutCurves, resultHorCutCurves, resultVerSecondCutCurves, resultHorSecondCutCurves);
    }

    /// <summary>
    /// Задает кривые периметральных U-образных стержней для одного слоя
    /// </summary>
    /// <returns>Кривые основных стержней для оформления сетки среднего слоя</returns>
    private Tuple<List<List<Curve>>, List<List<Curve>>, List<List<Curve>>, List<List<Curve>>>
        GetPerimeterMiltipleUOStirrupCurves()
    {
        // Both cut sets come from one call, so the with-openings and outline-only results share
        // one original main bar layout.
        var originalMainRebarCurves = GetMainBarMultipleCurves();

        var resultVerCurves = originalMainRebarCurves.Item1;
        var resultHorCurves = originalMainRebarCurves.Item2;
        var resultVerSecondCurves = originalMainRebarCurves.Item3;
        var resultHorSecondCurves = originalMainRebarCurves.Item4;
        // Depth of each U or O across the layer is the layer width minus both covers, e.g. 0.6 -
        // 0.12 - 0.12 = 0.36.
        var layerUDiameter = _layerWidth - _verUOExternalCover - _verUOInternalCover;
        var layerHorUDiameter = _layerWidth - _horUOExternalCover - _horUOInternalCover;
        // All four sets are moved half a layer width along the normal before the shapes are drawn;
        // the legs then run back against the normal by the depth above.
        resultVerCurves = resultVerCurves.GetCurvesOffsetByDirection(_layerWidth / 2, _wallNormal);
        resultHorCurves = resultHorCurves.GetCurvesOffsetByDirection(_layerWidth / 2, _wallNormal);
        resultVerSecondCurves = resultVerSecondCurves.GetCurvesOffsetByDirection(_layerWidth / 2, _wallNormal);
        resultHorSecondCurves = resultHorSecondCurves.GetCurvesOffsetByDirection(_layerWidth / 2, _wallNormal);
        // GetUOCurves returns U shapes in Item1 and O shapes in Item2. So "Second" in the names
        // below means the O shapes of a set, and FGroup and LGroup mean the U and O shapes of the
        // outline-only set.
        var resultVerUCurves = GetUOCurves(resultVerCurves, layerUDiameter, _verUASegmentLength,
            _verUBarDiam, _mainVerRebarType, _wallVerDirection, _wallHorDirection);
        var resultHorUCurves = GetUOCurves(resultHorCurves, layerHorUDiameter, _horUASegmentLength,
            _horUBarDiam, _mainHorRebarType, _wallHorDirection, _wallVerDirection);

        var resultVerFirstUCurves = resultVerUCurves.Item1;
        var resultHorFirstUCurves = resultHorUCurves.Item1;
        var resultVerSecondUCurves = resultVerUCurves.Item2;
        var resultHorSecondUCurves = resultHorUCurves.Item2;
        var resultVerSecondFirstUCurves = GetUOCurves(resultVerSecondCurves, layerUDiameter, _verUASegmentLength,
            _verUBarDiam, _mainVerRebarType, _wallVerDirection, _wallHorDirection);
        var resultHorSecondFirstUCurves = GetUOCurves(resultHorSecondCurves, layerHorUDiameter, _horUASegmentLength,
            _horUBarDiam, _mainHorRebarType, _wallHorDirection, _wallVerDirection);
        var resultVerSecondFirstFGroupCurves = resultVerSecondFirstUCurves.Item1;
        var resultHorSecondFirstFGroupCurves = resultHorSecondFirstUCurves.Item1;
        var resultVerSecondFirstLGroupCurves = resultVerSecondFirstUCurves.Item2;
        var resultHorSecondFirstLGroupCurves = resultHorSecondFirstUCurves.Item2;
        // Item1 of FilterUOCurvesByEqualValues holds the shapes of its first argument that matched
        // a shape of the second. These lines keep the U and O shapes built with openings that also
        // appear when openings are ignored.
        var cutCurvesVer =
            FilterUOCurvesByEqualValues(resultVerFirstUCurves, resultVerSecondFirstFGroupCurves);
        var cutCurvesHor =
            FilterUOCurvesByEqualValues(resultHorFirstUCurves, resultHorSecondFirstFGroupCurves);
        var cutExcludeCurvesVer =
            FilterUOCurvesByEqualValues(resultVerSecondUCurves, resultVerSecondFirstLGroupCurves);
        var cutExcludeCurvesHor =
            FilterUOCurvesByEqualValues(resultHorSecondUCurves, resultHorSecondFirstLGroupCurves);
        var cutCurvesFilteredVer = cutCurvesVer.Item1;
        var cutCurvesFilteredHor = cutCurvesHor.Item1;
        var cutExcludeCurvesFilteredVer = cutExcludeCurvesVer.Item1;
        var cutExcludeCurvesFilteredHor = cutExcludeCurvesHor.Item1;

        // Item2 holds the O shapes with openings that matched nothing in the list above. The next
        // step keeps those of them that match a U shape of the outline-only set and appends them
        // to the O results.
        var cutSecondExcludeCurves =
            FilterUOCurvesByEqualValues(resultVerSecondUCurves, cutExcludeCurvesFilteredVer).Item2;
        var cutSecondExcludeCurves2 =
            FilterUOCurvesByEqualValues(resultHorSecondUCurves, cutExcludeCurvesFilteredHor).Item2;

        var filteredEqualVerFirstCutsBySecondCuts =
            FilterUOCurvesByEqualValues(cutSecondExcludeCurves, resultVerSecondFirstFGroupCurves).Item1;
        var filteredEqualHorFirstCutsBySecondCuts =
            FilterUOCurvesByEqualValues(cutSecondExcludeCurves2, resultHorSecondFirstFGroupCurves).Item1;

        cutExcludeCurvesFilteredVer.AddRange(filteredEqualVerFirstCutsBySecondCuts);
        cutExcludeCurvesFilteredHor.AddRange(filteredEqualHorFirstCutsBySecondCuts);

        // Shapes below the minimal bar length are removed before the wall-solid check.
        CurveShapeGenerator.FilterCurvesByMinLength(cutCurvesFilteredVer, _minBarLength);
        CurveShapeGenerator.FilterCurvesByMinLength(cutCurvesFilteredHor, _minBarLength);
        CurveShapeGenerator.FilterCurvesByMinLength(cutExcludeCurvesFilteredVer, _minBarLength);
        CurveShapeGenerator.FilterCurvesByMinLength(cutExcludeCurvesFilteredHor, _minBarLength);
        // Each remaining shape is checked against a solid of the wall section and is kept only if
        // all of its curves lie fully inside it.
        if (_excludePerimeterDoorCurves || _excludeOpeningDoorCurves)
        {
            cutCurvesFilteredVer = FilterUCurvesByWallSolid(cutCurvesFilteredVer);
            cutCurvesFilteredHor = FilterUCurvesByWallSolid(cutCurvesFilteredHor);
            cutExcludeCurvesFilteredVer = FilterUCurvesByWallSolid(cutExcludeCurvesFilteredVer);
            cutExcludeCurvesFilteredHor = FilterUCurvesByWallSolid(cutExcludeCurvesFilteredHor);
        }

        // Order: vertical U, horizontal U, vertical O, horizontal O.
        return Tuple.Create(cutCurvesFilteredVer, cutCurvesFilteredHor, cutExcludeCurvesFilteredVer,
            cutExcludeCurvesFilteredHor);
    }

    /// <summary>
    /// Задает кривые периметральных U-образных стержней перед редактированием
    /// </summary>
    /// <returns>Кривые периметральных U-образных стержнейперед редактированием</returns>
    private (List<List<List<Curve>>> resultVerCurvesGrouped, List<List<List<Curve>>> resultHorCutCurvesGrouped,
        List<List<List<Curve>>> resultVerSecondCurvesGrouped, List<List<List<Curve>>> resultHorSecondCurvesGrouped)
        GetPerimeterUOStirrupCurvesGrouped()
    {
        var uCurves = GetPerimeterMiltipleUOStirrupCurves();

        // Each set is grouped first by coordinate (false for vertical, true for horizontal), then
        // by length, then by spacing with its own step, which gives a list of groups of shapes.
        var resultVerCutCurvesGrouped = uCurves.Item1
            .GetCurvesGroupByCoord(false)
            .GetCurvesGroupByLength()
            .GetCurvesGroupByDistance(_verStep);
        var resultHorCutCurvesGrouped = uCurves.Item2
            .GetCurvesGroupByCoord(true)
            .GetCurvesGroupByLength()
            .GetCurvesGroupByDistance(_horStep);
        var resultVerSecondCurvesGrouped = uCurves.Item3
            .GetCurvesGroupByCoord(false)
            .GetCurvesGroupByLength()
            .GetCurvesGroupByDistance(_verStep);
        var resultHorSecondCurvesGrouped = uCurves.Item4
            .GetCurvesGroupByCoord(true)
            .GetCurvesGroupByLength()
            .GetCurvesGroupByDistance(_horStep);

        return (resultVerCutCurvesGrouped, resultHorCutCurvesGrouped, resultVerSecondCurvesGrouped,
            resultHorSecondCurvesGrouped);
    }

    /// <summary>
    /// Задает кривые периметральных U-образных стержней
    /// </summary>
    /// <returns>Кривые периметральных U-образных стержней</returns>
    public Tuple<List<List<Curve>>, List<List<Curve>>, List<List<Curve>>, List<List<Curve>>>
        GetPerimeterMiltipleUOStirrupCurvesOffset()
    {
        // The flat results are shifted back by the external cover against the normal. This is the
        // same amount the profiles were shifted forward before their solids were inflated.
        var uCurvesOffset = GetPerimeterMiltipleUOStirrupCurves();

        var resultVerOffsetUCurves = uCurvesOffset.Item1.GetOpeningsUOCurvesOffsetByDirection(_verUOExternalCover,
            _wallNormal.Negate());
        var resultHorOffsetUCurves = uCurvesOffset.Item2.GetOpeningsUOCurvesOffsetByDirection(_horUOExternalCover,
            _wallNormal.Negate());
        var resultVerOffsetSecondUCurves = uCurvesOffset.Item3.GetOpeningsUOCurvesOffsetByDirection(_verUOExternalCover,
            _wallNormal.Negate());
        var resultHorOffsetSecondUCurves = uCurvesOffset.Item4.GetOpeningsUOCurvesOffsetByDirection(_horUOExternalCover,
            _wallNormal.Negate());

        return Tuple.Create(resultVerOffsetUCurves, resultHorOffsetUCurves, resultVerOffsetSecondUCurves,
            resultHorOffsetSecondUCurves);
    }

    /// <summary>
    /// Задает кривые периметральных одного слоя перед редактированием
    /// </summary>
    /// <returns>Кривые периметральных одного слоя перед редактированием</returns>
    public Tuple<List<List<List<Curve>>>, List<List<List<Curve>>>, List<List<List<Curve>>>, List<List<List<Curve>>>>
        GetPerimeterUOStirrupCurvesGroupedOffset()
    {
        var uCurvesGrouped = GetPerimeterUOStirrupCurvesGrouped();

        // Same shift as in GetPerimeterMiltipleUOStirrupCurvesOffset, applied to the grouped sets.
        var resultVerOffsetUCurvesGrouped = uCurvesGrouped.resultVerCurvesGrouped
            .GetCurvesOffsetByDirection(_verUOExternalCover, _wallNormal.Negate());
        var resultHorOffsetUCurvesGrouped = uCurvesGrouped.resultHorCutCurvesGrouped
            .GetCurvesOffsetByDirection(_horUOExternalCover, _wallNormal.Negate());
        var resultVerOffsetSecondUCurvesGrouped = uCurvesGrouped.resultVerSecondCurvesGrouped
            .GetCurvesOffsetByDirection(_verUOExternalCover, _wallNormal.Negate());
        var resultHorOffsetSecondUCurvesGrouped = uCurvesGrouped.resultHorSecondCurvesGrouped
            .GetCurvesOffsetByDirection(_horUOExternalCover, _wallNormal.Negate());

        // Vertical groups are sorted with the wall's horizontal direction and horizontal groups
        // with its vertical direction, both with the wall normal; the call's result isn't
        // assigned, and the lists stay the ones returned.
        resultVerOffsetUCurvesGrouped.SortUOCurvesGroupByNormal(_wallHorDirection, _wallNormal);
        resultHorOffsetUCurvesGrouped.SortUOCurvesGroupByNormal(_wallVerDirection, _wallNormal);
        resultVerOffsetSecondUCurvesGrouped.SortUOCurvesGroupByNormal(_wallHorDirection, _wallNormal);
        resultHorOffsetSecondUCurvesGrouped.SortUOCurvesGroupByNormal(_wallVerDirection, _wallNormal);

        return Tuple.Create(resultVerOffsetUCurvesGrouped, resultHorOffsetUCurvesGrouped,
            resultVerOffsetSecondUCurvesGrouped,
            resultHorOffsetSecondUCurvesGrouped);
    }

    /// <summary>
    /// Метод проверки при построении U-кривых для основной рабочей арматуры для задания начальных значений
    /// </summary>
    /// <returns>Полигональные кривие периметра</returns>
    /// <param name="mainBarCurves">Кривые основного стержня периметра определенного диаметра</param>
    /// <param name="midUCurveLength">Определяет длину вертикальной части U-стержня, для среднего контурного</param>
    /// <param name="uASegmentLength">Длина перпендикулярного сегмента для U-стержня, если его нет, то построится O-кривая</param>
    /// <param name="uBarDiameter">Диаметр U-образного стержня</param>
    /// <param name="mainRebarType">Диаметр рабочего стержня периметра</param>
    /// <param name="wallDirection">Направление кривых по стене</param>
    /// <param name="perpendicularDirection">Перпендикулярное направление от плоскости стены</param>
    private Tuple<List<List<Curve>>, List<List<Curve>>> GetUOCurves(
        List<List<Curve>> mainBarCurves,
        double midUCurveLength,
        double uASegmentLength, double uBarDiameter, RebarBarType mainRebarType,
        XYZ wallDirection, XYZ perpendicularDirection)
    {
        // Only the first curve of each cluster is used. Bars at least uASegmentLength long give U
        // shapes from legs at both ends, and shorter ones give a closed O shape along their whole
        // length.
        var pUCurves = new List<List<Curve>>();
        var pOCurves = new List<List<Curve>>();

        for (var i = 0; i < mainBarCurves.Count; i++)
        {
            // Example: a bar of length 3 with a segment length of 0.5 becomes a U, and a bar of
            // length 0.4 becomes an O; a segment length of zero sends every bar to the U branch.
            if (mainBarCurves[i][0].Length >= uASegmentLength)
            {
                var uCurve = new List<Curve>();
                Curve first;
                Curve second;
                // When the bar runs along wallDirection, both legs lie on it. With the example
                // above, one leg runs from 0.5 along the bar back to its start, and the other from
                // 0.5 before the end to the end.
                first = Line.CreateBound(mainBarCurves[i][0].GetEndPoint(0).OffsetPoint(uASegmentLength, wallDirection),
                    mainBarCurves[i][0].GetEndPoint(0));
                second = Line.CreateBound(
                    mainBarCurves[i][0].GetEndPoint(1)
                        .OffsetPoint(uASegmentLength, wallDirection.Negate()), mainBarCurves[i][0].GetEndPoint(1));
                uCurve.Add(first);
                uCurve.Add(second);
                var uCurve2 = new List<Curve>();
                // From the end of each leg, a crossing curve of length midUCurveLength runs
                // against the normal, and the legs offset by the same depth form the far side;
                // ListCombinator joins the three lists into U shapes.
                var uSecondCurveOne =
                    first.GetEndPoint(1).GetCurveFromPointByDirection(midUCurveLength, _wallNormal.Negate());
                var uSecondCurveTwo =
                    second.GetEndPoint(1).GetCurveFromPointByDirection(midUCurveLength, _wallNormal.Negate());
                uCurve2.Add(uSecondCurveOne);
                uCurve2.Add(uSecondCurveTwo);

                var uEndCurve =
                    CurveShapeGenerator.OffsetReversedCurvesByDirection(uCurve,
                        _wallNormal.Negate(), midUCurveLength);

                pUCurves.AddRange(ListCombinator.GetPerimeterOriginalUCurves(uCurve, uCurve2, uEndCurve));
            }
            else
            {
                var newPUCurves = new List<Curve>();
                var newPOCurves = new List<Curve>();
                // The O side starts one bar length along wallDirection from the start point and
                // ends at it; fullSizeO is this side lengthened by half the U-bar diameter at its
                // first end.
                var oCurve = Line.CreateBound(mainBarCurves[i][0].GetEndPoint(0)
                    .OffsetPoint(mainBarCurves[i][0].Length, wallDirection), mainBarCurves[i][0].GetEndPoint(0));
                var fullSizeO =
                    oCurve.LenthenCurve(uBarDiameter / 2, 0);

                newPUCurves.Add(oCurve);
                newPOCurves.Add(fullSizeO);

                var oCurve2 = new List<Curve>();
                // A crossing curve against the normal from the end of oCurve, and the offset copy
                // of oCurve, form two more sides of the loop.
                var oSecondCurveOne =
                    oCurve.GetEndPoint(1).GetCurveFromPointByDirection(midUCurveLength, _wallNormal.Negate());
                oCurve2.Add(oSecondCurveOne);

                var ouEndCurve =
                    CurveShapeGenerator.OffsetReversedCurvesByDirection(newPUCurves,
                        _wallNormal.Negate(), midUCurveLength);

                var oCurve3 = new List<Curve>();

                // Each closing side runs from the end of an offset curve to the start of the side
                // at the same index and is lengthened by half the U-bar diameter at its far end.
                for (var j = 0; j < ouEndCurve.Count; j++)
                {
                    var oCurve4 =
                        Line.CreateBound(ouEndCurve[j].GetEndPoint(1), newPUCurves[j].GetEndPoint(0)).LenthenCurve(0,
                            uBarDiameter / 2);

                    oCurve3.Add(oCurve4);
                }

                // The lengthened side, the crossing, the offset side and the closing side go to
                // ListCombinator in this order.
                pOCurves.AddRange(ListCombinator.GetPerimeterOriginalOCurves(newPOCurves, oCurve2, ouEndCurve,
                    oCurve3));
            }
        }

        return Tuple.Create(pUCurves, pOCurves);
    }

    /// <summary>
    /// Выборка полигональных кривых в список без пересечений с одинаковыми начальными и конечными параметрами
    /// </summary>
    /// <param name="firstList">Первый список кривых для сравнения</param>
    /// <param name="secondList">Второй список кривых для сравнения</param>
    /// <returns>Список кривых без дублей начальных и конечных точек начальных списков</returns>
    private Tuple<List<List<Curve>>, List<List<Curve>>> FilterUOCurvesByEqualValues(List<List<Curve>> firstList,
        List<List<Curve>> secondList)
    {
        // Splits firstList into shapes that match some shape of secondList (first tuple item) and
        // shapes that match none (second item); each shape of firstList lands in at most one of
        // them.
        var removeCurves = new List<List<Curve>>();
        var filteredCurves = new List<List<Curve>>();
        for (var i = 0; i < firstList.Count; i++)
        {
            var countK = 0;
            for (var j = 0; j < secondList.Count; j++)
            {
                // Shapes with fewer than two curves are never compared. A one-curve shape in
                // firstList ends in neither list, and a one-curve shape in secondList keeps every
                // shape out of the unmatched list through the counter below.
                if (firstList[i].Count <= 1 || secondList[j].Count <= 1)
                {
                    continue;
                }

                // The first match tests: the curves at index 1 coincide in either direction within
                // 0.0001, or the start of one shape's curve at index 3 meets the end of the
                // other's curve at index 1, either way round.
                if (firstList[i][1].IsCurvesEqualAnyDirection(secondList[j][1], 0.0001))
                {
                    removeCurves.Add(firstList[i]);
                    break;
                }

                if (firstList[i].Count > 3 && firstList[i][3].GetEndPoint(0)
                        .IsTwoPointsEqual(secondList[j][1].GetEndPoint(1)))
                {
                    removeCurves.Add(firstList[i]);
                    break;
                }

                if (secondList[j].Count > 3 && firstList[i][1].GetEndPoint(1)
                        .IsTwoPointsEqual(secondList[j][3].GetEndPoint(0)))
                {
                    removeCurves.Add(firstList[i]);
                    break;
                }

                // Last test: the curve at index 3 is shifted back by the main plus U-bar
                // diameters, along the negative vertical direction when the shape's first curve is
                // horizontal and the negative horizontal direction otherwise, and its start is
                // compared again. The shift is applied to firstList's shape when it has more than
                // three curves, otherwise to secondList's.
                if (firstList[i].Count > 3)
                {
                    Curve cutFirstCurve;

                    if (firstList[i][0].IsHorizontal())
                    {
                        cutFirstCurve = firstList[i][3].OffsetCurveByDirection(_wallVerDirection.Negate(),
                            _horMainBarDiam + _horUBarDiam);
                    }
                    else
                    {
                        cutFirstCurve = firstList[i][3].OffsetCurveByDirection(_wallHorDirection.Negate(),
                            _verMainBarDiam + _verUBarDiam);
                    }

                    if (cutFirstCurve.GetEndPoint(0).IsTwoPointsEqual(secondList[j][1].GetEndPoint(1)))
                    {
                        removeCurves.Add(firstList[i]);
                        break;
                    }
                }
                else if (secondList[j].Count > 3)
                {
                    Curve reversedCurve;

                    if (secondList[j][0].IsHorizontal())
                    {
                        reversedCurve = secondList[j][3].OffsetCurveByDirection(_wallVerDirection.Negate(),
                            _horMainBarDiam + _horUBarDiam);
                    }
                    else
                    {
                        reversedCurve = secondList[j][3].OffsetCurveByDirection(_wallHorDirection.Negate(),
                            _verMainBarDiam + _verUBarDiam);
                    }

                    if (firstList[i][1].GetEndPoint(1).IsTwoPointsEqual(reversedCurve.GetEndPoint(0)))
                    {
                        removeCurves.Add(firstList[i]);
                        break;
                    }
                }


                // countK counts compared pairs before the last one, so a shape is added as
                // unmatched only when every pair was compared without a match; e.g. three
                // non-matching shapes give countK 0, 1, 2 and the shape is added at j = 2.
                if (j != secondList.Count - 1 || countK != j)
                {
                    countK += 1;

                    continue;
                }

                filteredCurves.Add(firstList[i]);
            }
        }

        // With an empty firstList the unmatched result is secondList itself, and with an empty
        // secondList it is all of firstList, since the loops add nothing in those cases.
        if (firstList.Count == 0)
        {
            filteredCurves = secondList;
        }
        else if (secondList.Count == 0)
        {
            filteredCurves = firstList;
        }

        return Tuple.Create(removeCurves, filteredCurves);
    }

    /// <summary>
    /// Удлиняем или укорачиваем кривые U-стержня
    /// </summary>
    /// <param name="curves">Кривые для изменения</param>
    /// <param name="startOffset">Смещение в начале кривой</param>
    /// <param name="endOffset">Смещение в конце кривой</param>
    private void GetExtendedCurves(List<List<Curve>> curves, double startOffset, double endOffset)
    {
        // Walks backwards so RemoveAt doesn't shift clusters not yet visited; only the first curve
        // of each cluster is changed.
        for (var i = curves.Count - 1; i >= 0; i--)
        {
            // A cluster is dropped when its first curve is not longer than both trims together or
            // than either one, e.g. length 0.2 with trims 0.1 and 0.15 is dropped because 0.2 ≤
            // 0.25.
            if (curves[i][0].Length <= startOffset + endOffset ||
                curves[i][0].Length <= startOffset ||
                curves[i][0].Length <= endOffset)
            {
                curves.RemoveAt(i);
                continue;
            }

            // The negated offsets trim both ends: length 2 with trims 0.1 and 0.15 gives 1.75, and
            // negative trims lengthen the curve instead.
            curves[i][0] = curves[i][0].LenthenCurve(-startOffset, -endOffset);
        }
    }

    /// <summary>
    /// Фильтрация кривых оформления проема по сечению стены
    /// </summary>
    /// <param name="originCurves">Входные кривые для фильтрации</param>
    private List<List<Curve>> FilterUCurvesByWallSolid(List<List<Curve>> originCurves)
    {
        // The checking solid is the wall outline with its openings, inset by the minimal cover,
        // shifted twice the external cover along the normal and inflated by the layer width
        // against it.
        var wallPerimetalCurves = _elementData.GetOffsetInsideWallPerimeterOnPlane(_minCover, _verUOExternalCover, false)
            .ToList();
        var wallOpeningCurves = _elementData.GetOffsetOpeningsCurvesOnPlane(_minCover, _verUOExternalCover);

        wallPerimetalCurves = wallPerimetalCurves.GetCurvesOffsetByDirection(2 * _verUOExternalCover, _wallNormal);
        wallOpeningCurves = wallOpeningCurves.GetCurvesOffsetByDirection(2 * _verUOExternalCover, _wallNormal);

        wallOpeningCurves.Add(wallPerimetalCurves);
        var wallSolid = wallOpeningCurves.GetInflatedSolid(_wallNormal.Negate(), _layerWidth, true);

        // If that solid can't be built, the outer outline and openings, shifted by one external
        // cover and without the cover inset, are used instead.
        if (wallSolid is null)
        {
            var exteriorPerimeterProfile =
                _elementData.GetPerimeterProfileOnPlane(_verUOExternalCover, false).ToList();
            var wallOpeningsCurves = _elementData.GetOpeningsCurvesOnPlane(_verUOExternalCover);
            exteriorPerimeterProfile =
                exteriorPerimeterProfile.GetCurvesOffsetByDirection(_verUOExternalCover, _wallNormal);
            wallOpeningsCurves = wallOpeningsCurves.GetCurvesOffsetByDirection(_verUOExternalCover, _wallNormal);
            wallOpeningsCurves.Add(exteriorPerimeterProfile);
            wallSolid = wallOpeningsCurves.GetInflatedSolid(_wallNormal.Negate(), _layerWidth, true);
        }

        var cutCurves = new List<List<Curve>>();

        foreach (var cluster in originCurves)
        {
            var cutCluster = new List<Curve>();

            foreach (var curve in cluster)
            {
                try
                {
                    // A curve counts as inside when the part of it within the solid has the same
                    // length after rounding to five decimals, e.g. 1.234564 and 1.234561 both
                    // round to 1.23456.
                    var filteredCurve = wallSolid
                        .IntersectWithCurve(curve, null)
                        .GetConnectedCutCurveOnly();

                    if (Math.Round(filteredCurve.Length, 5) == Math.Round(curve.Length, 5))
                    {
                        cutCluster.Add(filteredCurve);
                    }
                }
                catch (Exception)
                {
                    // An exception while intersecting stops the check of this cluster, leaving it
                    // short of curves so it is dropped below.
                    break;
                }
            }

            // A cluster is kept only if every one of its curves passed; an empty cluster passes
            // too.
            if (cluster.Count == cutCluster.Count)
            {
                cutCurves.Add(cutCluster);
            }
        }

        return cutCurves;
    }
}
