/*
 * Builds rebar curves for bars running along one chosen side of wall openings. The constructor
 * fixes all covers and the plane offset; the fields stay read-only afterwards, so one instance
 * serves one opening side and one configuration. GetOpeningsEdgeCurves first gets straight,
 * anchorage-lengthened bars from the opening profiles on that plane. It then asks
 * CurveShapeGenerator for a bent or straight start half and end half of each bar, merges the
 * halves, drops bars shorter than the minimum, and reverses the Right and Bottom bars.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SybeMex.Geometry;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallEdgeReinforcement
{
    /// <summary>
    /// Создает кривые арматурных стержней, прилегающих к проёмам на гранях стен.
    /// </summary>
    public class OpeningEdgeRebarCurvesCreator
    {
        #region Private Fields

        private readonly RebarBarType _rebarBarType;
        private readonly double _minSearchDist;
        private readonly double _maxSearchDist;
        private readonly double _ancLength;
        private readonly double _edgeCover;
        private readonly double _endCover;
        private readonly double _exteriorCover;
        private readonly double _interiorCover;
        /// <summary>
        /// Plane offset passed to every plane query of the wall data collector; every bar curve is
        /// built on this one plane.
        /// </summary>
        private readonly double _planeDist;
        private readonly double _wallLayerWidth;
        private readonly double _minBarLength;
        /// <summary>
        /// Layer side of the wall data; decides the plane only when the configuration has more than
        /// one bar.
        /// </summary>
        private readonly LayerSideName _position;
        /// <summary>
        /// Layer side from the configuration; decides the plane only when Count is 1.
        /// </summary>
        private readonly LayerSideName _itemPosition;
        private readonly bool _bendBarsAtEdge;
        private readonly PositionName _openingSide;
        
        // Исключить кривые дверей или окон, которые целиком содержат проём.
        private readonly bool _excludeOpeningDoorAndWindowCurves = true;

        private readonly WallDataCollector _elementData;
        private readonly XYZ _wallHorDirection;
        private readonly XYZ _wallVerDirection;
        private readonly double _barDiam;

        #endregion

        #region Construstructor

        /// <summary>
        /// Создает кривые арматурных стержней, прилегающих к проёмам на гранях стен.
        /// </summary>
        /// <param name="elementData">Данные об элементе из Revit.</param>
        /// <param name="config">Конфигурация для создания арматуры, соответствующей группе строк в таблице (требуемые стержни).</param>
        /// <param name="rebarBarType">Тип стержня арматуры.</param>
        /// <param name="openingSide">Задает положение стержней арматуры вдоль периметра проёма.</param>
        /// <param name="commonSettings">Общие параметры создания арматуры.</param>
        public OpeningEdgeRebarCurvesCreator(WallDataCollector elementData, EdgeItemInConfig config, 
                                             RebarBarType rebarBarType, PositionName openingSide,
                                             CommonSettings commonSettings)
        {
            _rebarBarType = rebarBarType;
            // A null bar type gives diameter 0, so every cover then equals its configured value.
            _barDiam = _rebarBarType?.BarModelDiameter ?? 0;
            // Each cover gets half the bar diameter added so it is measured to the bar axis, e.g.
            // EdgeCover 0.1 and diameter 0.04 give 0.12.
            _edgeCover = config.EdgeCover + _barDiam / 2;
            
            // A cover below this threshold, including zero or negative configured values, is
            // raised to a small fixed positive value, so the edge offset is never zero or
            // negative.
            if (_edgeCover < 0.000328084)
                _edgeCover = 0.0003608924;

            _minSearchDist = config.MinSearchDist;
            _maxSearchDist = config.MaxSearchDist;
            _endCover = config.EndCover + _barDiam / 2;
            _ancLength = config.AnchorageLength;
            _exteriorCover = config.ExteriorCover + _barDiam / 2;
            _interiorCover = config.InteriorCover + _barDiam / 2;
            _minBarLength = commonSettings.MinimalRebarLength;
            
            _bendBarsAtEdge = config.BendBarsAtEdge;
            _openingSide = openingSide;

            _elementData = elementData;
            _wallHorDirection = _elementData.HorizontalDirection;
            _wallVerDirection = _elementData.VerticalDirection;
            _wallLayerWidth = _elementData.GetLayerWidth();
            _position = _elementData.LayerSideName;

            _itemPosition = config.LayerSide;
            
            // With a single bar, the configured side picks the plane: Center gives half the layer
            // width (width 0.6 gives 0.3), Internal gives interior cover, and any other side gives
            // exterior cover.
            if (config.Count == 1)
            {
                if (_itemPosition == LayerSideName.Center)
                {
                    _planeDist = _wallLayerWidth / 2;
                }
                else
                {
                    if (_itemPosition == LayerSideName.Internal)
                        _planeDist = _interiorCover;
                    else
                        _planeDist = _exteriorCover;
                }
            }
            else
            {
                // With several bars, the wall data's own layer side is used instead of the
                // configured one, choosing interior or exterior cover the same way.
                if (_position == LayerSideName.Internal)
                    _planeDist = _interiorCover;
                else
                    _planeDist = _exteriorCover;
            }
        }
        
        #endregion

        #region Private Methods

        /// <summary>
        /// Первоначальный вариант кривых стержней вокруг проема без отбрасываний и загибов.
        /// </summary>
        private List<List<Curve>> GetOpeningsEdgeOriginalCurves()
        {
            // Opening profiles cut at the bar plane; this list is pruned in place by the steps
            // below before corner points are taken.
            var openingsProfiles = _elementData.GetOpeningsProfilesOnPlane(_planeDist);

            if (_excludeOpeningDoorAndWindowCurves)
            {
                // Door and window curves are grouped in sets of parallel cutting curves; each
                // curve carries the midpoint of the opening edge it came from.
                var doorsAndWindowsCurves = _elementData.GetOpeningsDoorOrWindowCurves(_planeDist, true, true);
                
                // Удалить контуры проёмов полностью занятых дверями или окнами.
                foreach (var parallelCuttingCurves in doorsAndWindowsCurves)
                {
                    foreach (var curve in parallelCuttingCurves)
                    {
                        // A profile is matched by any of its curves having a midpoint equal to the
                        // door or window curve's origin midpoint.
                        var profile = openingsProfiles.Find((x) => { return x.AllCurves.Any(
                            (y) => { return PointUtils.IsTwoPointsEqual(CurveUtils.GetMiddlePointOfCurve(y), curve.OriginMidPoint); }); });

                        // When no profile matches, Find yields null and List.Remove of null
                        // removes nothing, so unmatched door or window curves are harmless.
                        openingsProfiles.Remove(profile);
                    }
                }
            }
            
            // Отфильтровать контуры слишком узких проёмов (рёбер).
            CurveShapeGenerator.FilterProfileCurveModelsByWidth(openingsProfiles, _wallHorDirection, _minSearchDist, _maxSearchDist);

            // Each side takes two sets of corner points of the same edge, pushed outward from the
            // opening by the edge cover, and joins them into bars lengthened by the anchorage at
            // both ends. The order of the two point sets differs per side; Right and Bottom bars
            // are reversed later in GetOpeningsEdgeCurves.
            switch (_openingSide)
            {
                case PositionName.Bottom:
                {
                    var pointsLeft = CurveShapeGenerator.GetOpeningsCornerPointsOffsetByCurveSideAndDirection(openingsProfiles, _edgeCover, _wallVerDirection.Negate(), PositionName.BottomLeft);
                    var pointsRight = CurveShapeGenerator.GetOpeningsCornerPointsOffsetByCurveSideAndDirection(openingsProfiles, _edgeCover, _wallVerDirection.Negate(), PositionName.BottomRight);
                    return CurveShapeGenerator.GetLengthenedCurvesFromTwoPoints(pointsRight, pointsLeft, _ancLength, _ancLength);
                }

                case PositionName.Left:
                {
                    var pointsBottom = CurveShapeGenerator.GetOpeningsCornerPointsOffsetByCurveSideAndDirection(openingsProfiles, _edgeCover, _wallHorDirection.Negate(), PositionName.LeftBottom);
                    var pointsTop = CurveShapeGenerator.GetOpeningsCornerPointsOffsetByCurveSideAndDirection(openingsProfiles, _edgeCover, _wallHorDirection.Negate(), PositionName.LeftTop);
                    return CurveShapeGenerator.GetLengthenedCurvesFromTwoPoints(pointsBottom, pointsTop, _ancLength, _ancLength);
                }

                case PositionName.Top:
                {
                    var pointsLeft = CurveShapeGenerator.GetOpeningsCornerPointsOffsetByCurveSideAndDirection(openingsProfiles, _edgeCover, _wallVerDirection, PositionName.TopLeft);
                    var pointsRight = CurveShapeGenerator.GetOpeningsCornerPointsOffsetByCurveSideAndDirection(openingsProfiles, _edgeCover, _wallVerDirection, PositionName.TopRight);
                    return CurveShapeGenerator.GetLengthenedCurvesFromTwoPoints(pointsLeft, pointsRight, _ancLength, _ancLength);
                }

                case PositionName.Right:
                {
                    var pointsBottom = CurveShapeGenerator.GetOpeningsCornerPointsOffsetByCurveSideAndDirection(openingsProfiles, _edgeCover, _wallHorDirection, PositionName.RightBottom);
                    var pointsTop = CurveShapeGenerator.GetOpeningsCornerPointsOffsetByCurveSideAndDirection(openingsProfiles, _edgeCover, _wallHorDirection, PositionName.RightTop);
                    return CurveShapeGenerator.GetLengthenedCurvesFromTwoPoints(pointsTop, pointsBottom, _ancLength, _ancLength);
                }

                // Corner or other position names give no bars, so the loop in
                // GetOpeningsEdgeCurves runs zero times.
                default:
                    return new List<List<Curve>>();
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Создает 3D криволинейные модели арматурных стержней.
        /// </summary>
        public List<List<List<Curve>>> GetOpeningsEdgeCurves()
        {
            // 1-й этап: получаем исходные кривые стержней.
            var originCurves = GetOpeningsEdgeOriginalCurves();

            // 2-й этап: получаем загнутые или прямые кривые стержней.

            // Загнутые или прямые кривые в начале каждого стержня.
            var openingsStartCurves = new List<List<List<Curve>>>();

            // Загнутые или прямые кривые в конце каждого стержня.
            var openingsEndCurves = new List<List<List<Curve>>>();

            for (var i = 0; i < originCurves.Count; i++)
            {
                // The loop index i is passed to the collector so the cutting curves are taken for
                // the same group as originCurves[i].
                var cuttingCurves = _elementData.GetCuttingCurvesForOpeningsRebarCurveOnPlane(_endCover, _planeDist, i, _minSearchDist, _maxSearchDist);
                
                // Из-за скоса торца стен немного уменьшаем координаты плоскостей.
                var checkPerimeter = _elementData.GetCuttingCurvesForOpeningsRebarCurveOnPlane(_endCover * 0.9, _planeDist, i, _minSearchDist, _maxSearchDist);

                // The start and end halves of group i use the same cutting curves and the same
                // check perimeter. The check perimeter is built at 0.9 of the end cover, e.g. 0.1
                // becomes 0.09. The two lists stay index-aligned for the merge below.
                openingsStartCurves.Add(GetOpeningsEdgeBentHalfCurves(originCurves[i], cuttingCurves, checkPerimeter, CurvePartName.Start));
                openingsEndCurves.Add(GetOpeningsEdgeBentHalfCurves(originCurves[i], cuttingCurves, checkPerimeter, CurvePartName.End));
            }
            // Разностороннии загнутые или прямые кривые по краям каждого стержня.
            var openingsResultCurves = CurveShapeGenerator.GetOpeningsBentOrStraightCurves(openingsStartCurves, openingsEndCurves);
            
            // Убрать слишком короткие кривые стержней.
            CurveShapeGenerator.FilterCurvesByMinLength(openingsResultCurves, _minBarLength);

            // Инвертировать кривые стержней, находящихся в выравнивании по правой или нижней стороны.
            if (_openingSide == PositionName.Right || _openingSide == PositionName.Bottom)
                ReverseCurves(openingsResultCurves);

            // The result is nested by group, then by bar, then by the connected curves forming one
            // bar.
            return openingsResultCurves;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Создает загнутые или прямые изогнутые (разносторонние) кривые арматурных стержней.
        /// </summary>
        private List<List<Curve>> GetOpeningsEdgeBentHalfCurves(List<Curve> originalEdgeCurves, List<Curve> cuttingCurves,
                                                                List<Curve> checkPerimeter, CurvePartName curvePartName)
        {
            // One entry per original bar, in the same order as originalEdgeCurves, so the start
            // and end lists can be paired by index.
            var halfCurves = new List<List<Curve>>();
            foreach (var originCurve in originalEdgeCurves)
            {
                // Only the half named by curvePartName is bent or kept straight against the
                // cutting curves and check perimeter. Whether it bends depends on the
                // BendBarsAtEdge setting.
                var checkedHalfCurves = CurveShapeGenerator.GetBentOrStraightHalfCurveOnPlane(originCurve, curvePartName, cuttingCurves, checkPerimeter,
                                                                                              _elementData, _rebarBarType, _planeDist, _bendBarsAtEdge);
                halfCurves.Add(checkedHalfCurves);
            }
            return halfCurves;
        }

        /// <summary>
        /// Инвертировать кривые.
        /// </summary>
        private void ReverseCurves(List<List<List<Curve>>> curves)
        {
            // The lists are changed in place; nothing is returned.
            foreach (var curveSet in curves)
            {
                for (var i = 0; i < curveSet.Count; i++)
                {
                    for (var j = 0; j < curveSet[i].Count; j++)
                    {
                        // Each curve is reversed first and then the list order is flipped, so a
                        // chain stays connected. For example, [A p0→p1, B p1→p2] becomes [B p2→p1,
                        // A p1→p0].
                        curveSet[i][j] = curveSet[i][j].CreateReversed();
                    }
                    curveSet[i].Reverse();
                }
            }
        }
        #endregion
    }
}
