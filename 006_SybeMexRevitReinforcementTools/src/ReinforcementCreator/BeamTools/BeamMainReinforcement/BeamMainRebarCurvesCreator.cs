/*
 * Builds the centre-line curves for a Revit beam's main longitudinal bars, including their end
 * legs. The constructor copies the bar settings, covers, section sizes and bar diameters into
 * fields, and reads the beam solid once. GetMainCurvesLayoutData is the only public entry. It
 * calls GetMainOriginalCurveOffsetByCover, which first calls GetOriginalCurveByBeamType to move a
 * line through the section centre onto a face chosen by section shape and position. It then moves
 * that line inward by cover and diameters and clips it to the solid. Next it makes one offset copy
 * per bar, and GetBarShapeCurves adds end legs through GetBarShapeCurvesAtBarEnd. IsPosWeb decides
 * whether the bars sit in the web or the flange, which changes both the reference face and the
 * usable width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SybeMex.Geometry;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SybeMex.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using DoubleUtilities = SybeMex.Utilities.DoubleUtilities;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamMainReinforcement
{
    /// <summary>
    /// Создает курвы для формий и заполнения рейнфорсмента балки
    /// </summary>
    public class BeamMainRebarCurvesCreator
    {
        // Количество арматурных стержней
        private readonly int _count;

        // Правило расподложения : От края , От центра или От одной стороны
        private readonly HorizontalPosition _horPos;

        // Межосевое расстояние между арматурами
        private readonly double _horDist;

        // Положение рейнфорсмента по высоте
        private readonly VerticalPosition _verPos;

        // Расстояние от верха, низа сечения, если положение Верх или Низ
        private readonly double _verDist;

        // Отступ начала первого стержня
        private readonly double _startOffset;

        // Отступ конца первого стержня
        private readonly double _endOffset;

        // Форма стержня
        private readonly BarShape _barShape;

        // Направление заполнения
        private readonly LayoutDirection _layoutDirection;

        // L1 
        private readonly double _L1;
        /// <summary>
        /// _C1, _L2 and _C2 come unchanged from the config. In GetBarShapeCurvesAtBarEnd, a zero
        /// _L2 or a zero _C1 selects a different leg branch, and _C2 is subtracted from the height
        /// when the far end of a Type2 leg is placed.
        /// </summary>
        private readonly double _C1;
        private readonly double _L2;
        private readonly double _C2;

        // Защитный слой арматуры в балке
        private readonly double _topCover;
        /// <summary>
        /// The four covers are applied separately: top and bottom in the vertical offsets and leg
        /// lengths, left and right in the side offsets and in the usable layout width.
        /// </summary>
        private readonly double _botCover;
        private readonly double _leftCover;
        private readonly double _rightCover;

        // Класс инкапсулирует данные выделенного элемента
        private readonly BeamDataCollector _elementData;

        // Тип сечения балки
        private readonly SectionShape _beamType;

        // Нормаль балки
        private readonly XYZ _normal;

        // Направление движения
        private readonly XYZ _facingDirect;

        // Направление конца оси балки
        private readonly XYZ _handleDirect;

        // Геометрия балки
        private readonly double _height;
        /// <summary>
        /// Section sizes are read once from the data collector. IsPosWeb compares the heights
        /// against _verDist, and GetOriginalCurveByBeamType uses the widths to reach web or outer
        /// faces.
        /// </summary>
        private readonly double _width;
        private readonly double _flangeHeight;
        private readonly double _flangeHeight2;
        private readonly double _flangeWidth;
        private readonly double _flangeWidth2;
        private readonly double _webHeight;
        private readonly double _webHeight2;
        private readonly double _webWidth;

        // Диаметр арматуры
        private readonly double _mainDiam;
        /// <summary>
        /// Both stirrup values become zero when no stirrup type is given, so the offsets and widths
        /// below then leave out the stirrup entirely.
        /// </summary>
        private readonly double _stirrupDiam;
        private readonly double _stirrupBendDiam;

        // Солид Балки без проемов
        private Solid _originalSolid;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="elementData">Класс инкапсулирует данные выделенного элемента</param>
        /// <param name="mainRebarType">Арматура</param>
        public BeamMainRebarCurvesCreator(
            BeamDataCollector elementData, 
            MainItemInConfig rebarConfig,
            BeamCover covers, 
            RebarBarType mainRebarType, 
            RebarBarType stirrupRebarType
        )
        {
            // Every setting is copied once here, so the later methods depend only on these fields.
            // rebarConfig, covers and elementData are dereferenced directly; only the two bar
            // types may be null.
            _count = rebarConfig.Count;
            _horPos = rebarConfig.HorPos;
            _horDist = rebarConfig.HorDist;

            _verPos = rebarConfig.VerPos;
            _verDist = rebarConfig.VerDist;

            _startOffset = rebarConfig.StartOffset;
            _endOffset = rebarConfig.EndOffset;

            _barShape = rebarConfig.BarShape;

            _layoutDirection = rebarConfig.LayoutDirection;

            _L1 = rebarConfig.L1;
            _C1 = rebarConfig.C1;
            _L2 = rebarConfig.L2;
            _C2 = rebarConfig.C2;

            _topCover = covers.Top;
            _botCover = covers.Bottom;
            _leftCover = covers.Left;
            _rightCover = covers.Right;

            _elementData = elementData;
            _beamType = _elementData.BeamType;
            _normal = _elementData.Normal;
            _facingDirect = _elementData.FacingDirect;
            _handleDirect = _elementData.HandleDirect;

            _height = _elementData.Height;
            _width = _elementData.Width;
            _flangeHeight = _elementData.FlangeHeight;
            _flangeHeight2 = _elementData.FlangeHeight2;
            _flangeWidth = _elementData.FlangeWidth;
            _flangeWidth2 = _elementData.FlangeWidth2;
            _webHeight = _elementData.WebHeight;
            _webHeight2 = _elementData.WebHeight2;
            _webWidth = _elementData.WebWidth;

            // A null main bar type gives a zero diameter, so half-diameter terms such as barRadius
            // drop to zero in all later offsets.
            _mainDiam = mainRebarType?.BarModelDiameter ?? 0;
            _stirrupDiam = stirrupRebarType?.BarModelDiameter ?? 0;
            _stirrupBendDiam = stirrupRebarType?.StirrupTieBendDiameter ?? 0;

            // The solid is read once and reused for every clip: the base and offset curves in
            // GetMainOriginalCurveOffsetByCover, and the legs in GetBarShapeCurvesAtBarEnd.
            _originalSolid = _elementData.GetInstanceSolid();

        }

        /// <summary>
        /// Получение оригинальной курвы положения рейнфорсмента 
        /// </summary>
        private Curve GetMainOriginalCurve()
        {
            try
            {
                // The line is centred on the section face centre and runs the location-curve
                // length to each side along _handleDirect. Its total length is therefore twice the
                // beam length, which guarantees it passes through the whole solid before it is
                // clipped later. It runs from the −_handleDirect side to the +_handleDirect side,
                // which is why the start legs later use _handleDirect to point inward.
                var normalCurve = _elementData.GetLocationCurve();
                var centerPoint = _elementData.GetFaceCenterPointByWidthHeight();
                // A null location curve gives zero length, so both points coincide with the centre
                // point.
                var startPoint = centerPoint.OffsetPoint(normalCurve?.Length ?? 0, _handleDirect.Negate());
                var endPoint = centerPoint.OffsetPoint(normalCurve?.Length ?? 0, _handleDirect);
                return startPoint.NewLine(endPoint);
            }
            catch (Exception)
            {
                // Any exception while reading the location or building the line yields null
                // instead of a curve.
                return null;
            }
        }

        /// <summary>
        /// Получение курвы основного рейнфорсмента
        /// </summary>
        private Curve GetOriginalCurveByBeamType()
        {
            // The curve starts on the section centre line. This method moves it sideways along
            // _facingDirect to a side face or the web axis, then along _normal to a top, bottom or
            // seat face. It does not apply cover.
            var curve = GetMainOriginalCurve();
            var offsetDirection = _facingDirect;
            var normalDirection = _normal;

            double offsetDistabce;
            double normalDistace;

            // When the bars are in the web, the side reference becomes the web face rather than
            // the outer edge of the full width.
            var isPosWeb = IsPosWeb();

            if (_horPos == HorizontalPosition.FromLeft)
            {

                if (isPosWeb)
                {
                    if (_beamType == SectionShape.LLeft
                        || _beamType == SectionShape.TInvertSym
                        || _beamType == SectionShape.TInvertNonSym
                        || _beamType == SectionShape.LRight180
                        || _beamType == SectionShape.TSym)
                    {
                        // For these shapes the flange projects on this side, so the web face lies
                        // _flangeWidth in from the edge. For example, width 600 and flange 200
                        // give an offset of 300 − 200 = 100 from the centre.
                        offsetDistabce = _width / 2 - _flangeWidth;
                    }
                    else
                    {
                        if (_beamType == SectionShape.TNonSym)
                        {
                            offsetDistabce = _width / 2 - _flangeWidth2;
                        }
                        else
                        {
                            // Shapes not listed above reach the outer face at half the width.
                            offsetDistabce = _width / 2;
                        }
                    }
                }
                else
                {
                    // Flange bars use the outer face of the full width whatever the shape.
                    offsetDistabce = _width / 2;
                }

                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, offsetDirection, offsetDistabce);
            }

            else if (_horPos == HorizontalPosition.FromCenter)
            {
                if (isPosWeb)
                {
                    if (_beamType == SectionShape.LLeft || _beamType == SectionShape.LRight180)
                    {
                        // For LLeft and LRight180 the web centre lies on the opposite side, so the
                        // direction is flipped. Width 500 and web 250 give (500 − 250) / 2 = 125.
                        offsetDirection = _facingDirect.Negate();
                        offsetDistabce = (_width - _webWidth) / 2;
                    }
                    else
                    {
                        if (_beamType == SectionShape.LRight || _beamType == SectionShape.LLeft180)
                        {
                            offsetDistabce = (_width - _webWidth) / 2;
                        }
                        else
                        {
                            if (_beamType == SectionShape.TInvertNonSym)
                            {
                                // For non-symmetric sections the web axis sits one flange plus
                                // half a web from the edge. Width 600, flange 150 and web 200 give
                                // 300 − (150 + 100) = 50.
                                offsetDistabce = _width / 2 - (_flangeWidth + _webWidth / 2);
                            }
                            else if (_beamType == SectionShape.TNonSym)
                            {
                                offsetDistabce = _width / 2 - (_flangeWidth2 + _webWidth / 2);
                            }
                            else
                            {
                                // Symmetric sections keep the centre line, because the web axis is
                                // the section axis.
                                offsetDistabce = 0;
                            }
                        }
                    }
                }
                else
                {
                    offsetDistabce = 0;
                }

                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, offsetDirection, offsetDistabce);
            }

            else if (_horPos == HorizontalPosition.FromRight)
            {
                // FromRight mirrors FromLeft with the negated direction. In the non-symmetric
                // cases _flangeWidth and _flangeWidth2 swap roles compared with FromLeft.
                offsetDirection = _facingDirect.Negate();

                if (isPosWeb)
                {
                    if (_beamType == SectionShape.LRight
                        || _beamType == SectionShape.TInvertSym
                        || _beamType == SectionShape.TNonSym
                        || _beamType == SectionShape.LLeft180
                        || _beamType == SectionShape.TSym)
                    {
                        offsetDistabce = _width / 2 - _flangeWidth;
                    }
                    else
                    {
                        if (_beamType == SectionShape.TInvertNonSym)
                        {
                            offsetDistabce = _width / 2 - _flangeWidth2;
                        }
                        else
                        {
                            offsetDistabce = _width / 2;
                        }
                    }
                }
                else
                {
                    offsetDistabce = _width / 2;
                }

                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, offsetDirection, offsetDistabce);

            }

            else if (_horPos == HorizontalPosition.FromLeftByTop)
            {
                // FromLeftByTop uses the same shape table as FromLeft but skips the web check, so
                // it always measures to a web face for these shapes.
                if (_beamType == SectionShape.LLeft
                    || _beamType == SectionShape.TInvertSym
                    || _beamType == SectionShape.TInvertNonSym
                    || _beamType == SectionShape.LRight180
                    || _beamType == SectionShape.TSym)
                {
                    offsetDistabce = _width / 2 - _flangeWidth;
                }
                else
                {
                    if (_beamType == SectionShape.TNonSym)
                    {
                        offsetDistabce = _width / 2 - _flangeWidth2;
                    }
                    else
                    {
                        offsetDistabce = _width / 2;
                    }
                }

                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, offsetDirection, offsetDistabce);

            }

            // Top positions move the curve half the height along _normal, putting it on the top
            // face; Center moves it by zero; bottom positions move it the same distance along the
            // negated normal.
            if (_verPos == VerticalPosition.TopCover || _verPos == VerticalPosition.TopStirrup)
            {
                normalDistace = _height / 2;
                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, normalDirection, normalDistace);
            }

            else if (_verPos == VerticalPosition.Center)
            {
                normalDistace = 0;
                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, normalDirection, normalDistace);
            }

            else if (_verPos == VerticalPosition.BottomCover || _verPos == VerticalPosition.BottomStirrup)
            {
                normalDirection = _normal.Negate();

                normalDistace = _height / 2;
                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, normalDirection, normalDistace);

            }

            else if (_verPos == VerticalPosition.SeatTopCover || _verPos == VerticalPosition.SeatTopStirrup)
            {
                // Seat positions stop at the flange step: height 800 and flange 200 give 400 − 200
                // = 200 from the centre. The move is downward for LRight, LLeft and TInvertSym,
                // and upward for the other shapes.
                if (_beamType == SectionShape.LRight || _beamType == SectionShape.LLeft || _beamType == SectionShape.TInvertSym)
                {
                    normalDirection = _normal.Negate();
                }

                normalDistace = _height / 2 - _flangeHeight;
                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, normalDirection, normalDistace);

            }

            // If _horPos or _verPos matches none of the branches, the curve keeps that axis
            // unchanged.
            return curve;
        }

        private Curve GetMainOriginalCurveOffsetByCover()
        {
            // baseCurve keeps the face-level curve before any cover is applied; it is only used
            // for the length comparison at the end.
            var curve = GetOriginalCurveByBeamType();
            var baseCurve = curve;

            // Only half the stirrup bend diameter is added, as a radius, to the stirrup-based
            // offsets.
            var stirrupBenDiam = _stirrupBendDiam / 2;
            var offsetDirection = _facingDirect;
            double offsetDistabce;

            if (_horPos == HorizontalPosition.FromLeft || _horPos == HorizontalPosition.FromLeftByTop)
            {
                // The previous step moved along _facingDirect to the left face, so stepping back
                // into the section uses the negated direction.
                offsetDirection = _facingDirect.Negate();

                if (_verPos == VerticalPosition.TopStirrup 
                    || _verPos == VerticalPosition.BottomStirrup 
                    || _verPos == VerticalPosition.SeatTopStirrup)
                {
                    // Bars placed against the stirrup go in by cover + stirrup diameter + bend
                    // radius, for example 30 + 10 + 20 = 60.
                    offsetDistabce = _leftCover + _stirrupDiam + stirrupBenDiam;
                }
                else
                {
                    // Cover-based bars go in by cover + bar radius + stirrup diameter, for example
                    // 30 + 10 + 10 = 50.
                    offsetDistabce = _leftCover + _mainDiam / 2 + _stirrupDiam;
                }
                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, offsetDirection, offsetDistabce);
            }
            else if (_horPos == HorizontalPosition.FromRight)
            {
                // FromRight had moved along the negated direction, so here _facingDirect points
                // back inward. FromCenter gets no side offset in this method.
                if (_verPos == VerticalPosition.TopStirrup 
                    || _verPos == VerticalPosition.BottomStirrup 
                    || _verPos == VerticalPosition.SeatTopStirrup)
                {
                    offsetDistabce = _rightCover + _stirrupDiam + stirrupBenDiam;
                }
                else
                {
                    offsetDistabce = _rightCover + _mainDiam / 2 + _stirrupDiam;
                }
                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, offsetDirection, offsetDistabce);
            }

            // Top positions are on the top face and move down; bottom positions are on the bottom
            // face and move up along _normal.
            offsetDirection = _normal;

            if (_verPos == VerticalPosition.TopCover || _verPos == VerticalPosition.SeatTopCover)
            {
                offsetDirection = _normal.Negate();
                // A negative _verDist is used as the whole distance, without cover or diameter.
                // Otherwise the distance is cover + _verDist + radius, for example 40 + 0 + 10 =
                // 50 downward.
                offsetDistabce = _verDist < 0 ? _verDist : _topCover + _verDist + _mainDiam / 2;
            }
            else if (_verPos == VerticalPosition.TopStirrup || _verPos == VerticalPosition.SeatTopStirrup)
            {
                offsetDirection = _normal.Negate();
                offsetDistabce = _verDist < 0 ? _verDist : _topCover + _verDist + _mainDiam / 2 + _stirrupDiam;
            }
            else if (_verPos == VerticalPosition.BottomCover)
            {
                // Bottom-cover bars rise from the bottom face along _normal by cover + _verDist +
                // radius.
                offsetDistabce = _verDist < 0 ? _verDist : _botCover + _verDist + _mainDiam / 2;
            }
            else if (_verPos == VerticalPosition.BottomStirrup)
            {
                offsetDistabce = _verDist < 0 ? _verDist : _botCover + _verDist + _mainDiam / 2 + _stirrupDiam;
            }
            else
            {
                // Center and any other vertical position are simply moved by _verDist along
                // _normal.
                offsetDistabce = _verDist;
            }

            curve = CurveShapeGenerator.OffsetCurveByDirection(curve, offsetDirection, offsetDistabce);

            try
            {
                // Intersecting with the solid can return several pieces. Joining the start of the
                // first piece to the end of the last bridges any gaps, so the span covers the
                // solid from end to end.
                var intersections = _originalSolid.IntersectWithCurve(baseCurve, null);
                var intersectingCurves = new List<Curve>();

                foreach (Curve intC in intersections)
                {
                    intersectingCurves.Add(intC);
                }

                if (intersectingCurves.Count != 0)
                {
                    baseCurve = intersectingCurves.First().GetEndPoint(0)
                        .NewLine(intersectingCurves.Last().GetEndPoint(1));
                }

                // The cover-offset curve is clipped the same way, so the bar line ends on the
                // solid's end faces.
                var cutIntersections = _originalSolid.IntersectWithCurve(curve, null);
                var intersectingCutCurves = new List<Curve>();

                foreach (Curve intC in cutIntersections)
                {
                    intersectingCutCurves.Add(intC);
                }

                if (intersectingCutCurves.Count != 0)
                {
                    curve = intersectingCutCurves.First().GetEndPoint(0)
                        .NewLine(intersectingCutCurves.Last()
                            .GetEndPoint(1));
                }
            }
            catch (Exception)
            {
                // If the intersection fails, the offset curve is returned without clipping or
                // length matching.
                return curve;
            }

            // A clipped offset curve longer than the base span gets an equal change of half the
            // difference at each end. For example, base 6000 and curve 6100 give −50 at each end.
            if (curve.Length > baseCurve.Length)
            {
                var difLen = curve.Length - baseCurve.Length;
                curve = curve.LenthenCurve(-difLen / 2, -difLen / 2);
            }

            return curve;
        }

        /// <summary>
        /// Создание нестандартных групп 
        /// </summary>
        /// <returns></returns>
        public (List<List<List<Curve>>> curves, double dist, bool reverseDirection, bool isWebRebar, HorizontalPosition horPos) GetMainCurvesLayoutData()
        {
            // Получаем курву нижнего центра сечения с смещением толщиной защитного слоя
            var originalCurve = GetMainOriginalCurveOffsetByCover();
            // Both end offsets are passed negated, the same sign convention used with LenthenCurve
            // throughout this class.
            originalCurve = originalCurve.LenthenCurve(-_startOffset, -_endOffset);

            double availableWidth;
            // The web flag is computed once here and used both for the width choice and in the
            // returned tuple.
            var isWebRebar = IsPosWeb();

            if (isWebRebar || _horPos == HorizontalPosition.FromLeftByTop)
            {
                if (_verPos == VerticalPosition.TopStirrup 
                    || _verPos == VerticalPosition.BottomStirrup 
                    || _verPos == VerticalPosition.SeatTopStirrup)
                {
                    // The usable width in the web is web − both covers − two stirrup diameters −
                    // bend diameter. For example, 300 − 30 − 30 − 20 − 40 = 180.
                    availableWidth =
                        _webWidth - _leftCover - _rightCover - 2 * _stirrupDiam - _stirrupBendDiam;
                }
                else
                {
                    // With bars against the cover, a full bar diameter replaces the bend diameter:
                    // 300 − 30 − 30 − 20 − 20 = 200.
                    availableWidth =
                        _webWidth - _leftCover - _rightCover - _mainDiam - 2 * _stirrupDiam;
                }
            }
            else
            {
                if (_verPos == VerticalPosition.TopStirrup 
                    || _verPos == VerticalPosition.BottomStirrup 
                    || _verPos == VerticalPosition.SeatTopStirrup)
                {
                    availableWidth =
                        _width - _leftCover - _rightCover - 2 * _stirrupDiam - _stirrupBendDiam;
                }
                else
                {
                    // Flange bars, and anything not in the web, use the full section width with
                    // the same deductions.
                    availableWidth =
                        _width - _leftCover - _rightCover - _mainDiam - 2 * _stirrupDiam;
                }
            }

            // Направление смещения поворачивается на 180 градусов
            var reverseDirection = false;

            // FromRight starts from the right face, so the bars are spread along _facingDirect
            // instead of its negation. The flag is returned so the caller knows the direction.
            if (_horPos == HorizontalPosition.FromRight)
            {
                reverseDirection = true;
            }
            else if (_horPos == HorizontalPosition.FromCenter)
            {
                // FromCenter replaces the width with spacing × (count − 1). It shifts the curve by
                // half of that along _facingDirect, so spreading back along the negated direction
                // stays centred. For example, 4 bars at 100 give a width of 300 and a shift of
                // 150. For 1 or 2 bars the width is _horDist and the shift is half of it.
                availableWidth =
                    _count > 2 ? _horDist * (_count - 1) : _horDist;

                var offsetDist =
                    _count > 2 ? _horDist * (_count - 1) / 2 : _horDist / 2;

                originalCurve = CurveShapeGenerator
                    .OffsetCurveByDirection(originalCurve, _facingDirect, offsetDist);
            }

            var offsetList = new List<Curve>();
            var curvesGroups = new List<List<Curve>>(); // mended: one list per bar, not per group

            // RangeByCount turns the usable width and the bar count into one offset distance per
            // bar.
            var distances = availableWidth.RangeByCount(_count);
            // Without reversal the bars are spread along the negated facing direction, which moves
            // away from a left face and, for FromCenter, back across the shifted line.
            var direction = reverseDirection ? _facingDirect : _facingDirect.Negate();

            foreach (var distance in distances)
            {
                // Each distance gives a parallel copy of the cover-offset curve, one per bar.
                var resultCurve = originalCurve.OffsetCurveByDirection(direction, distance);
                offsetList.Add(resultCurve);
            }

            foreach (var baseCurve in offsetList)
            {
                // Each bar gets its own list of straight segments and legs, clipped against the
                // beam solid.
                var barTypeCurves = GetBarShapeCurves(baseCurve, _originalSolid);
                curvesGroups.Add(barTypeCurves);
            }

            // The per-bar lists are wrapped in a single outer list, then grouped first by length
            // and then by distance using the CurveShapeGenerator helpers.
            var result = CurveShapeGenerator
                .GetColumnCurvesGroupByLength(new List<List<List<Curve>>> { curvesGroups })
                .GetCurvesGroupByDistance();


            // The returned distance is the usable width, which for FromCenter is the spacing-based
            // value rather than the section-based one.
            return (result, availableWidth, reverseDirection, isWebRebar, _horPos);
        }


        /// <summary>
        /// Определеить рейнфорсмент в ребре или полке
        /// </summary>
        private bool IsPosWeb()
        {
            // Only the shape and position pairs listed below can set the flag; every other
            // combination leaves it false.
            var posIsWeb = false;
            if (_verPos == VerticalPosition.TopCover || _verPos == VerticalPosition.TopStirrup)
            {
                if (_beamType == SectionShape.LLeft || _beamType == SectionShape.LRight ||
                    _beamType == SectionShape.TInvertSym)
                {
                    // Top bars in these shapes are in the web while _verDist is within the web
                    // height. For example, web 500 and _verDist 300 give true.
                    posIsWeb = _verDist <= _webHeight;
                }

                else if (_beamType == SectionShape.LLeft180 ||
                         _beamType == SectionShape.LRight180 || _beamType == SectionShape.TSym)
                {
                    // For flipped shapes the top part is the flange, so the web starts once
                    // _verDist reaches the flange height.
                    posIsWeb = _verDist >= _flangeHeight;
                }

                else if (_beamType == SectionShape.TInvertNonSym)
                {
                    // With two web heights, the smaller one limits the web zone.
                    var minValue = _webHeight <= _webHeight2 ? _webHeight : _webHeight2;
                    posIsWeb = _verDist <= minValue;
                }
                else if (_beamType == SectionShape.TNonSym)
                {
                    var minValue = _flangeHeight <= _flangeHeight2 ? _flangeHeight : _flangeHeight2;
                    posIsWeb = _verDist >= minValue;
                }
            }
            else if (_verPos == VerticalPosition.Center)
            {
                if (_beamType == SectionShape.LLeft || _beamType == SectionShape.LRight ||
                    _beamType == SectionShape.TInvertSym)
                {
                    // Center measures from mid-height: height 800 and _verDist −100 give 300,
                    // which is at least a 200 flange, so the result is true.
                    posIsWeb =  _height / 2 + _verDist >= _flangeHeight;
                }
                else if (_beamType == SectionShape.LLeft180 ||
                         _beamType == SectionShape.LRight180 || _beamType == SectionShape.TSym)
                {
                    posIsWeb = _height / 2 + _verDist <= _webHeight;
                }
                else if (_beamType == SectionShape.TInvertNonSym)
                {
                    var minValue = _flangeHeight <= _flangeHeight2 ? _flangeHeight : _flangeHeight2;
                    posIsWeb = _height / 2 + _verDist >= minValue;
                }
                else if (_beamType == SectionShape.TNonSym)
                {
                    var minValue = _webHeight <= _webHeight2 ? _webHeight : _webHeight2;
                    posIsWeb = _height / 2 + _verDist <= minValue;
                }
            }
            else if (_verPos == VerticalPosition.BottomCover || _verPos == VerticalPosition.BottomStirrup)
            {
                if (_beamType == SectionShape.LLeft || _beamType == SectionShape.LRight ||
                    _beamType == SectionShape.TInvertSym)
                {
                    // Bottom bars count as web only when strictly above the flange height; the
                    // other comparisons here include equality.
                    posIsWeb = _verDist > _flangeHeight;
                }
                else if (_beamType == SectionShape.LLeft180 ||
                         _beamType == SectionShape.LRight180 || _beamType == SectionShape.TSym)
                {
                    posIsWeb = _verDist <= _webHeight;
                }
                else if (_beamType == SectionShape.TInvertNonSym)
                {
                    var minValue = _flangeHeight <= _flangeHeight2 ? _flangeHeight : _flangeHeight2;
                    posIsWeb = _verDist >= minValue;
                }
                else if (_beamType == SectionShape.TNonSym)
                {
                    var minValue = _webHeight <= _webHeight2 ? _webHeight : _webHeight2;
                    posIsWeb = _verDist <= minValue;
                }
            }
            else if (_verPos == VerticalPosition.SeatTopCover)
            {
                if (_beamType == SectionShape.LLeft || _beamType == SectionShape.LRight ||
                    _beamType == SectionShape.TInvertSym)
                {
                    // At the seat, only a negative _verDist places the bars in the web; for other
                    // shapes the flag stays false.
                    posIsWeb = _verDist < 0;
                }
            }
            else if (_verPos == VerticalPosition.SeatTopStirrup)
            {
                if (_beamType == SectionShape.LLeft || _beamType == SectionShape.LRight ||
                    _beamType == SectionShape.TInvertSym)
                {
                    posIsWeb = _verDist < 0;
                }
            }


            // FromLeftByTop forces the web flag for these three shapes, whatever the vertical
            // checks gave.
            if (_horPos == HorizontalPosition.FromLeftByTop)
            {
                if (_beamType == SectionShape.LLeft || _beamType == SectionShape.LRight ||
                    _beamType == SectionShape.TInvertSym)
                {
                    posIsWeb = true;
                }
            }

            return posIsWeb;
        }

        /// <summary>
        /// Создание курвы формы стержня
        /// </summary>
        private List<Curve> GetBarShapeCurves(Curve mainCurve, Solid cutSolid)
        {
            // barRadius is the main bar radius; it is subtracted where legs meet the main segment.
            var result = new List<Curve>();
            var barRadius = _mainDiam / 2;

            // Прямой стержень
            if (_barShape == BarShape.Straight)
            {
                // A straight bar is the single curve passed in, with no legs and no length change.
                result.Add(mainCurve);
            }
            // Первый крюк
            else if (_layoutDirection == LayoutDirection.FromStartToEnd)
            {
                var firstList = GetBarShapeCurvesAtBarEnd(mainCurve, cutSolid, CurvePartName.Start);
                result.AddRange(firstList);
                // For Type2, the main segment is rebuilt from the end of the last start-leg
                // segment to the curve end, so the leg and segment share a point. For other
                // shapes, the curve start is changed by −barRadius.
                mainCurve = _barShape == BarShape.Type2
                    ? firstList.Last().GetEndPoint(1).NewLine(mainCurve.GetEndPoint(1))
                    : mainCurve.LenthenCurve(-barRadius, 0);
                result.Add(mainCurve);
            }
            // Второй крюк
            else if (_layoutDirection == LayoutDirection.FromEndToStart)
            {
                // The end leg is built before the main segment because the Type2 segment ends at
                // the first point of that leg.
                var secondList = GetBarShapeCurvesAtBarEnd(mainCurve, cutSolid, CurvePartName.End);

                mainCurve = _barShape == BarShape.Type2
                    ? mainCurve.GetEndPoint(0).NewLine(secondList.First().GetEndPoint(0))
                    : mainCurve.LenthenCurve(0, -barRadius);

                // The main segment is added before the end legs so the list runs from start to
                // end.
                result.Add(mainCurve);
                result.AddRange(secondList);
            }
            // Два крюка
            else
            {
                // Both legs are computed from the same unchanged mainCurve. The main segment is
                // then rebuilt or changed at both ends.
                var firstList = GetBarShapeCurvesAtBarEnd(mainCurve, cutSolid, CurvePartName.Start);
                result.AddRange(firstList);
                var secondList = GetBarShapeCurvesAtBarEnd(mainCurve, cutSolid, CurvePartName.End);

                mainCurve = _barShape == BarShape.Type2
                    ? firstList.Last().GetEndPoint(1).NewLine(secondList.First().GetEndPoint(0))
                    : mainCurve.LenthenCurve(-barRadius, -barRadius);

                result.Add(mainCurve);
                result.AddRange(secondList);
            }

            return result;
        }

        /// <summary>
        /// Создание формы стержня на конкретном конце
        /// </summary>
        private List<Curve> GetBarShapeCurvesAtBarEnd(Curve mainCurve, Solid cutSolid, CurvePartName side)
        {
            // Returns up to three segments for one end, ordered so they join the main segment
            // without a jump.
            var result = new List<Curve>();

            var barRadius = _mainDiam / 2;
            var startPointDir = side == CurvePartName.Start ? _normal : _normal.Negate();
            // endPoint is a direction, not a point. At the start _handleDirect points inward along
            // the beam; at the end its negation does, so horizontal legs always run toward the
            // beam's interior.
            var endPoint = side == CurvePartName.Start ? _handleDirect : _handleDirect.Negate();
            // With a second leg (_L2 non-zero), the radius is added to _C1. For example, C1 40 and
            // radius 10 give 50.
            var dist = _L2.IsZero()
                ? _C1
                : _C1 + barRadius;

            // The offset of this end decides the method below: a non-negative value clips against
            // the solid, a negative one uses plain arithmetic from the section sizes.
            var curveStartOffset = side == CurvePartName.Start ? _startOffset : _endOffset;

            double cover;
            XYZ dir;

            // Bottom bars, and Center bars at or below mid-height, run their leg up along _normal
            // using the bottom cover. All others run down with the top cover. The stirrup variants
            // add one stirrup diameter to the cover.
            if (_verPos == VerticalPosition.BottomCover 
                || _verPos == VerticalPosition.BottomStirrup 
                || (_verPos == VerticalPosition.Center && _verDist <= 0))
            {
                dir = _normal;
                cover = _botCover;

                if (_verPos == VerticalPosition.BottomStirrup)
                {
                    cover = _botCover + _stirrupDiam;
                }
            }
            else
            {
                dir = _normal.Negate();
                cover = _topCover;

                if (_verPos == VerticalPosition.TopStirrup || _verPos == VerticalPosition.SeatTopStirrup)
                {
                    cover = _topCover + _stirrupDiam;
                }
            }

            // The sloped Type2 segment runs along _facingDirect turned 45 degrees at the start,
            // and −45 degrees and negated at the end, through GetRotatedDirection with the main
            // curve.
            var centralDirection = side == CurvePartName.Start
                ? _facingDirect.GetRotatedDirection(mainCurve, 45)
                : _facingDirect.GetRotatedDirection(mainCurve, -45).Negate();

            // The hooked end is changed by −barRadius, and startBarPoint is taken from that
            // changed end.
            mainCurve = side == CurvePartName.Start
                ? mainCurve.LenthenCurve(-barRadius, 0)
                : mainCurve.LenthenCurve(0, -barRadius);

            var startBarPoint = side == CurvePartName.Start ? mainCurve.GetEndPoint(0) : mainCurve.GetEndPoint(1);

            // The points form a chain from the leg tip p0 back to the bar at p3. Any point left
            // null drops the segments that would use it.
            XYZ p3 = null;
            XYZ p2 = null;
            XYZ p1 = null;
            XYZ p0 = null;

            if (_barShape == BarShape.Type1)
            {
                // Type1 legs start exactly at the bar end p3, go along dir to p2, and then, when
                // _L2 is set, along endPoint to p1; p0 stays null.
                p3 = startBarPoint;

                if (!_L2.IsZero())
                {
                    if (curveStartOffset >= 0 && !_C1.IsZero())
                    {
                        // A line of section height from the bar end is clipped to the solid. The
                        // first piece is then changed at its far end by −dist, so the leg stops
                        // dist short of the opposite face.
                        p2 = startBarPoint.GetCurveFromPointByDirection(_height, dir)
                            .GetCutCurvesBySolid(cutSolid)
                            .First().LenthenCurve(0, -dist).GetEndPoint(1);

                        // The second leg of _L2 − radius along the beam is also clipped, so it
                        // cannot leave the solid.
                        var tempCurve = p2.GetCurveFromPointByDirection(_L2 - barRadius, endPoint)
                            .GetCutCurvesBySolid(cutSolid).First();

                        p1 = tempCurve.GetEndPoint(1);

                    }
                    else if (_L1.IsZero())
                    {
                        // Without clipping, the leg length comes from the section. For example,
                        // height 600, cover 40, dist 10 and radius 10 give 540.
                        p2 = startBarPoint.OffsetPoint(_height - cover - dist - barRadius, dir);
                        p1 = p2.OffsetPoint(_L2 - barRadius, endPoint);
                    }
                    else
                    {
                        // A given _L1 sets the leg directly: _L1 − 2·radius when a second leg
                        // follows, and _L1 − radius when it does not.
                        p2 = startBarPoint.OffsetPoint(_L1 - 2 * barRadius, dir);
                        p1 = p2.OffsetPoint(_L2 - barRadius, endPoint);
                    }
                }
                else
                {
                    if (curveStartOffset >= 0 && !_C1.IsZero())
                    {
                        p2 = startBarPoint.GetCurveFromPointByDirection(_height, dir)
                            .GetCutCurvesBySolid(cutSolid)
                            .First().LenthenCurve(0, -dist).GetEndPoint(1);
                    }
                    else if (_L1.IsZero())
                    {
                        p2 = startBarPoint.OffsetPoint(_height - cover - dist - barRadius, dir);
                    }
                    else
                    {
                        p2 = startBarPoint.OffsetPoint(_L1 - barRadius, dir);
                    }
                }
            }
            else if (_barShape == BarShape.Type2)
            {
                // Type2 legs run p0→p1 along dir, then p1→p2 along endPoint by the _L2 length,
                // then slope from p2 back to the main curve at p3.
                if (!_L2.IsZero())
                {
                    if (!_C1.IsZero())
                    {
                        if (curveStartOffset >= 0)
                        {
                            // A line of twice the height through the bar end is clipped, the last
                            // piece is taken, and its ends are changed by −_C1 and −(_C2 +
                            // radius). The resulting ends are p0 and p1.
                            var tempCurve = startBarPoint.GetCurveFromMidPointByDirection(2 * _height, dir)
                                .GetCutCurvesBySolid(cutSolid).Last()
                                .LenthenCurve(-_C1, -_C2 - barRadius);
                            p1 = tempCurve.GetEndPoint(1);
                            p0 = tempCurve.GetEndPoint(0);
                        }
                        else
                        {
                            // Arithmetic variant: p0 lies _C1 − cover − radius from the bar end,
                            // and p1 lies a further height − _C1 − _C2 − radius. Height 600, C1
                            // 50, C2 50, cover 40 and radius 10 give 0 and 490.
                            p0 = startBarPoint.OffsetPoint(_C1 - cover - barRadius, dir);
                            p1 = p0.OffsetPoint(_height - _C1 - _C2 - barRadius, dir);
                        }

                        p2 = p1.OffsetPoint(_L2, endPoint);
                        // A probe line of main-curve length from p2 along centralDirection is
                        // intersected with the main curve to place p3. If that returns null, the
                        // sloped segment is left out.
                        var lineForIntersection = p2.GetCurveFromPointByDirection(mainCurve.Length, centralDirection);
                        p3 = mainCurve.GetCurvesIntersectionPoint(lineForIntersection);
                    }
                    else if (_L1.IsZero())
                    {
                        // With no _C1 and no _L1, p1 sits height − _C2 − cover − radius along dir,
                        // then steps back one radius against the leg direction.
                        p1 = startBarPoint.OffsetPoint(_height - _C2 - cover - barRadius, dir)
                            .OffsetPoint(barRadius, endPoint.Negate());
                        p2 = p1.OffsetPoint(_L2, endPoint);
                        var lineForIntersection = p2.GetCurveFromPointByDirection(mainCurve.Length, centralDirection);
                        p3 = mainCurve.GetCurvesIntersectionPoint(lineForIntersection);
                    }
                    else
                    {
                        if (curveStartOffset >= 0)
                        {
                            var tempCurve = startBarPoint.GetCurveFromMidPointByDirection(2 * _height, dir)
                                .GetCutCurvesBySolid(cutSolid).Last()
                                .LenthenCurve(0, -_C2 - barRadius);

                            // From the point below the _C2 face, a line of _L1 − radius is laid
                            // back against dir, reversed, and clipped; the last piece becomes the
                            // leg.
                            tempCurve = tempCurve.GetEndPoint(1)
                                .GetCurveFromPointByDirection(_L1 - barRadius, dir.Negate())
                                .CreateReversed()
                                .GetCutCurvesBySolid(cutSolid).Last();

                            // A length different from _L1 − radius means the solid cut the line
                            // short, so the start of the leg is moved by the cover.
                            if (!DoubleUtilities.IsDoublesEqual(tempCurve.Length, _L1 - barRadius))
                            {
                                tempCurve = tempCurve.LenthenCurve(cover, 0);
                            }

                            p1 = tempCurve.GetEndPoint(1);
                            p0 = tempCurve.GetEndPoint(0);
                        }
                        else
                        {
                            // Arithmetic variant: height 600, C2 50, L1 200, cover 40 and radius
                            // 10 put p0 at 290 and p1 at 480 from the bar end.
                            p0 = startBarPoint.OffsetPoint(_height - _C2 - _L1 - cover - 2 * barRadius, dir);
                            p1 = p0.OffsetPoint(_L1 - barRadius, dir);
                        }

                        // The horizontal leg here is _L2 − radius, while in the _C1 branch it is
                        // the full _L2.
                        p2 = p1.OffsetPoint(_L2 - barRadius, endPoint);
                        var lineForIntersection = p2.GetCurveFromPointByDirection(mainCurve.Length, centralDirection);
                        p3 = mainCurve.GetCurvesIntersectionPoint(lineForIntersection);
                    }
                }
                else
                {
                    // Without _L2 there is no horizontal leg: p1→p2 is the straight leg, p2→p3 is
                    // the slope, and p0 stays null.
                    if (!_C1.IsZero())
                    {
                        if (curveStartOffset >= 0)
                        {
                            var tempCurve = startBarPoint.GetCurveFromMidPointByDirection(2 * _height, dir)
                                .GetCutCurvesBySolid(cutSolid).Last()
                                .LenthenCurve(-_C1, -_C2 - barRadius);
                            p2 = tempCurve.GetEndPoint(1);
                            p1 = tempCurve.GetEndPoint(0);
                        }
                        else
                        {
                            p1 = startBarPoint.OffsetPoint(_C1 - cover - barRadius, dir);
                            p2 = p1.OffsetPoint(_height - _C1 - _C2 - barRadius, dir);
                        }

                        var lineForIntersection = p2.GetCurveFromPointByDirection(mainCurve.Length, centralDirection);
                        p3 = mainCurve.GetCurvesIntersectionPoint(lineForIntersection);
                    }
                    else if (_L1.IsZero())
                    {
                        p2 = startBarPoint.OffsetPoint(_height - _C2 - cover - barRadius, dir);
                        var lineForIntersection = p2.GetCurveFromPointByDirection(mainCurve.Length, centralDirection);
                        p3 = mainCurve.GetCurvesIntersectionPoint(lineForIntersection);
                    }
                    else
                    {
                        if (curveStartOffset >= 0)
                        {
                            var tempCurve = startBarPoint.GetCurveFromMidPointByDirection(2 * _height, dir)
                                .GetCutCurvesBySolid(cutSolid).Last()
                                .LenthenCurve(0, -_C2 - barRadius);

                            tempCurve = tempCurve.GetEndPoint(1)
                                .GetCurveFromPointByDirection(_L1 - barRadius, dir.Negate())
                                .CreateReversed()
                                .GetCutCurvesBySolid(cutSolid).Last();

                            if (!DoubleUtilities.IsDoublesEqual(tempCurve.Length, _L1 - barRadius))
                            {
                                tempCurve = tempCurve.LenthenCurve(cover, 0);
                            }
                            p2 = tempCurve.GetEndPoint(1);
                            p1 = tempCurve.GetEndPoint(0);
                        }
                        else
                        {
                            p1 = startBarPoint.OffsetPoint(_height - _C2 - _L1 - cover - 2 * barRadius, dir);
                            p2 = p1.OffsetPoint(_L1 - barRadius, dir);
                        }

                        var lineForIntersection = p2.GetCurveFromPointByDirection(mainCurve.Length, centralDirection);
                        p3 = mainCurve.GetCurvesIntersectionPoint(lineForIntersection);
                    }
                }
            }

            Curve curve0 = null;
            Curve curve1 = null;
            Curve curve2 = null;

            // Start segments run tip→bar (p0→p1→p2→p3), and end segments run bar→tip
            // (p3→p2→p1→p0), so the full list in GetBarShapeCurves is continuous.
            if (side == CurvePartName.Start)
            {
                if (p1 != null && p0 != null)
                    curve0 = p0.NewLine(p1);

                if (p1 != null && p2 != null)
                    curve1 = p1.NewLine(p2);

                if (p3 != null && p2 != null)
                    curve2 = p2.NewLine(p3);
            }
            else
            {
                if (p3 != null && p2 != null)
                    curve0 = p3.NewLine(p2);

                if (p1 != null && p2 != null)
                    curve1 = p2.NewLine(p1);

                if (p1 != null && p0 != null)
                    curve2 = p1.NewLine(p0);
            }

            // Only built segments are added. When _barShape is neither Type1 nor Type2, no points
            // are set and the list is empty.
            if (curve0 != null)
                result.Add(curve0);

            if (curve1 != null)
                result.Add(curve1);

            if (curve2 != null)
                result.Add(curve2);

            return result;
        }
    }
}
