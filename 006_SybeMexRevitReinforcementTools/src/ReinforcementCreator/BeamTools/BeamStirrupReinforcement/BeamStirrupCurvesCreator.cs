/*
 * Builds the stirrup outlines at the start of a beam and turns the stirrup layout settings into
 * groups of positioned copies of those outlines. The constructor copies section sizes, covers, bar
 * types and zone settings from the data collector, the stirrup config and the main bar data, and
 * GetStirrupCurvesLayoutData is the only public method. That method picks one outline builder by
 * bar shape and row position: either loops inset from the concrete perimeter, or O, U, inverted U
 * or single-leg outlines bounded by two chosen main bars. Every builder first calls
 * GetBeamStartCenterPoint, which clips lines against the beam solid and stores the usable length
 * in _beamLengthShort, so the spacing arithmetic that follows must run after a builder. The result
 * lists, for each group, a bar count, a spacing and a from-start flag, and holds the outlines
 * copied to each kept group offset along the beam.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SybeMex.CollectionExtensions;
using SybeMex.Geometry;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SybeMex.Utilities;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamStirrupReinforcement
{
    public class BeamStirrupCurvesCreator
    {
        /// <summary>
        /// Supplies the section shape, the three direction vectors, the section sizes, the location
        /// curve and the instance solid; only the curve and the solid are read after construction.
        /// </summary>
        private readonly BeamDataCollector _elementData;

        private readonly RebarBarType _rebarType;
        /// <summary>
        /// Read only when _barDiamMax exceeds _barDiam, to widen the stirrup in
        /// AdjustStirrupWidthByCover.
        /// </summary>
        private readonly RebarBarType _rebarTypeMax;
        private readonly string _rebarStartHook;
        private readonly string _rebarEndHook;

        private readonly BarLayoutType _layoutType;
        private readonly BarShape _barShape;
        private readonly RowPosition _refBars;
        private readonly double _topCover;
        private readonly double _botCover;
        private readonly double _leftCover;
        private readonly double _rightCover;
        /// <summary>
        /// The sign of _topExtension picks the formula used for the top level and the stirrup
        /// height: a positive value raises the top leg above the cover line, and zero or less uses
        /// the cover-based formulas.
        /// </summary>
        private readonly double _topExtension;
        private readonly double _uShapeLength;
        /// <summary>
        /// Zone lengths as fractions of _beamLengthShort; the layout code tests each of them
        /// against 0 and 1 to choose between three-zone, one-zone and two-zone spacing.
        /// </summary>
        private readonly double _l1;
        private readonly double _l2;
        private readonly double _l3;
        /// <summary>
        /// Spacings for the three zones; _step2 is also the spacing for OneBar layouts and for the
        /// middle span of other layouts, and a zero step makes its group count fall back to 1.
        /// </summary>
        private readonly double _step1;
        private readonly double _step2;
        private readonly double _step3;
        private readonly double _startOffset;
        private readonly double _endOffset;
        private readonly bool _centered;

        /// <summary>
        /// Offsets of the main bars from the section centre along _facingDirect, read by 1-based
        /// bar number in GetStirrupCornerPoints.
        /// </summary>
        private readonly List<double> _distFromCenter;
        private readonly double _verDist;
        private readonly double _mainBarDiam;
        /// <summary>
        /// 1-based index into _distFromCenter; the constructor maps numbers above the list size to
        /// 1.
        /// </summary>
        private readonly int _firstBar;
        private int _sndBar;

        private readonly SectionShape _beamType;
        private readonly XYZ _normal;
        private readonly XYZ _facingDirect;
        private readonly XYZ _handleDirect;

        private readonly double _height;
        private readonly double _width;

        private readonly double _flangeHeight;
        private readonly double _flangeWidth;
        private readonly double _webWidth;

        /// <summary>
        /// Set only by GetBeamStartCenterPoint, so it stays 0 until an outline builder has run; all
        /// layout offsets and counts are computed from it.
        /// </summary>
        private double _beamLengthShort;
        /// <summary>
        /// Zero when no bar type is given, which removes every half-diameter adjustment from the
        /// outline formulas.
        /// </summary>
        private readonly double _barDiam;
        private readonly double _barDiamMax;

        /// <summary>
        /// Only copies values; no geometry is computed until GetStirrupCurvesLayoutData is called.
        /// </summary>
        public BeamStirrupCurvesCreator(BeamDataCollector elementData, StirrupItemInConfig rebarConfig,
            BeamCover covers, RebarBarType rebarType, RebarBarType rebarTypeMax, 
            (List<double> DistFromCenter, double VerDist, double  MainBarDiam) mainBarData)
        {
            _elementData = elementData;

            _rebarType = rebarType;
            _rebarTypeMax = rebarTypeMax;
            _rebarStartHook = rebarConfig.StartHookType.Id;
            _rebarEndHook = rebarConfig.EndHookType.Id;

            _layoutType = rebarConfig.LayoutType;
            _barShape = rebarConfig.BarShape;
            _refBars = rebarConfig.RowPos;
            _topCover = covers.Top;
            _botCover = covers.Bottom;
            _leftCover = covers.Left;
            _rightCover = covers.Right;
            _topExtension = rebarConfig.TopExtension;
            _uShapeLength = rebarConfig.UShapeLength;
            _l1 = rebarConfig.L1;
            _l2 = rebarConfig.L2;
            _l3 = rebarConfig.L3;
            _step1 = rebarConfig.StepL1;
            _step2 = rebarConfig.StepL2;
            _step3 = rebarConfig.StepL3;
            _startOffset = rebarConfig.StartOffset;
            _endOffset = rebarConfig.EndOffset;
            _centered = rebarConfig.Centered;

            _distFromCenter = mainBarData.DistFromCenter;
            _verDist = mainBarData.VerDist;
            _mainBarDiam = mainBarData.MainBarDiam;
            // With three main bars, a FirstBar of 5 becomes 1, while a FirstBar of 2 is kept.
            _firstBar = rebarConfig.FirstBar > _distFromCenter.Count ? 1 : rebarConfig.FirstBar;
            _sndBar = rebarConfig.SecondBar > _distFromCenter.Count ? 1 : rebarConfig.SecondBar;

            _beamType = _elementData.BeamType;
            _normal = _elementData.Normal;
            _facingDirect = _elementData.FacingDirect;
            _handleDirect = _elementData.HandleDirect;

            _height = _elementData.Height;
            _width = _elementData.Width;

            _flangeHeight = _elementData.FlangeHeight;
            _flangeWidth = _elementData.FlangeWidth;
            _webWidth = _elementData.WebWidth;

            // A missing type gives a zero diameter, and so _barDiamMax > _barDiam is false
            // whenever rebarTypeMax is null.
            _barDiam = rebarType?.BarModelDiameter ?? 0;
            _barDiamMax = rebarTypeMax?.BarModelDiameter ?? 0;
        }

        //По точке середины верхней грани
        private XYZ GetBeamStartCenterPoint()
        {
            // Finds where the stirrup section starts along the beam and how long the span is. It
            // offsets a line through the face centre up to the top cover level and down to the
            // bottom cover level, clips both lines to the beam solid, keeps the shorter one,
            // writes its length to _beamLengthShort and returns its start point moved back to the
            // height of the face centre point.
            var crv = _elementData.GetLocationCurve();
            var ptCenter = _elementData.GetFaceCenterPointByWidthHeight();

            // The probe line runs crv.Length to each side of the centre point, twice the location
            // curve length in total, so it passes through the whole solid whichever way the centre
            // lies along the beam.
            var halfCrv = PointUtils.OffsetPoint(ptCenter, crv.Length, _handleDirect.Negate());
            var ptCrv = PointUtils.OffsetPoint(ptCenter, crv.Length, _handleDirect);
            var lineCrv = LineUtils.NewLineBound(halfCrv, ptCrv);


            // With a height of 0.6 and a top cover of 0.05, the top probe sits 0.25 above the
            // centre line.
            var topDist = _height / 2 - _topCover;
            var botDist = _height / 2 - _botCover;
            var topLine = CurveShapeGenerator.OffsetCurveByDirection(lineCrv, _normal, topDist);
            var botLine = CurveShapeGenerator.OffsetCurveByDirection(lineCrv, _normal.Negate(), botDist);
            var solid = _elementData.InstanceSolid;
            var curves = new List<Curve>();

            try
            {
                // The line is clipped to the solid from the first segment's start to the last
                // segment's end, so any gaps between segments are bridged. If the intersection
                // throws, both levels fall back to the span of the location curve.
                var intersTop = solid.IntersectWithCurve(topLine, null);
                var curvespossTop = new List<Curve>();
                foreach (Curve curve in intersTop)
                {
                    curvespossTop.Add(curve);
                }
                // When the solid gives no intersection segments, the unclipped probe line is kept,
                // and its length is then twice the location curve length.
                if (curvespossTop.Count != 0)
                {
                    topLine = LineUtils.NewLineBound(curvespossTop.First().GetEndPoint(0),
                     curvespossTop.Last().GetEndPoint(1));
                }
                var intersBot = solid.IntersectWithCurve(botLine, null);
                curves = new List<Curve>();
                foreach (Curve curve in intersBot)
                {
                    curves.Add(curve);
                }
                if (curves.Count != 0)
                {
                    botLine = LineUtils.NewLineBound(curves.First().GetEndPoint(0),
                        curves.Last().GetEndPoint(1));
                } 
            }
            catch (Exception)
            {
                // The location curve ends are projected onto the probe line and sorted by their
                // coordinate along _handleDirect, so GetEndPoint(0) of the span line is the end
                // lying further toward -_handleDirect.
                var ends = new[] { crv.GetEndPoint(0), crv.GetEndPoint(1) }
                    .Select(p => lineCrv.Project(p).XYZPoint)
                    .OrderBy(p => (p - ptCenter).DotProduct(_handleDirect)).ToList();
                var spanLine = LineUtils.NewLineBound(ends[0], ends[1]);
                topLine = CurveShapeGenerator.OffsetCurveByDirection(spanLine, _normal, topDist);
                botLine = CurveShapeGenerator.OffsetCurveByDirection(spanLine, _normal.Negate(), botDist);
            }
            
            // The shorter clipped level is used, so every stirrup group fits along both the top
            // and the bottom cover lines.
            if (topLine.Length <= botLine.Length)
            {
                // Moving back by the same distance that offset the probe line returns the point to
                // the face centre level, at the start of the clipped span.
                ptCenter = PointUtils.OffsetPoint(topLine.GetEndPoint(0), topDist, _normal.Negate());
                _beamLengthShort = topLine.Length;
            }
            else
            {
                ptCenter = PointUtils.OffsetPoint(botLine.GetEndPoint(0), botDist, _normal);
                _beamLengthShort = botLine.Length;
            }

            return ptCenter;
        }

        /// <summary>
        /// Used for the None row position, which the stirrup table offers for stirrups that refer
        /// to no main bar row (named FromEdge here before it was mended). The outline follows the concrete perimeter inset by
        /// the covers and ignores bar positions. A rectangle gives one closed loop; L and
        /// inverted-T sections give two, one for the web and one for the flange.
        /// </summary>
        private List<List<Curve>> GetOShapeCurvesAtStartByPerimeter()
        {
            // The point returned here and the _beamLengthShort written as a side effect are both
            // used by the layout code that runs next.
            var ptCenter = GetBeamStartCenterPoint();
            var crvLists = new List<List<Curve>>();

            if (_beamType == SectionShape.Rect)
            {
                // Starts at the top corner on the -_facingDirect side of the section and moves
                // inward along _facingDirect by _rightCover plus half a bar diameter, which puts
                // pt1 on the stirrup centreline.
                var pt1 = PointUtils.OffsetPoint(PointUtils.OffsetPoint(PointUtils
                        .OffsetPoint(ptCenter, _width / 2, _facingDirect.Negate()),
                    _height / 2, _normal), _rightCover + _barDiam / 2, _facingDirect);

                // Example with height 0.6, covers 0.05, bar diameter 0.01 and no top extension:
                // topDist is 0.055, so pt1 ends 0.245 above the centre; a top extension of 0.1
                // gives -0.095, lifting pt1 0.095 above the concrete top.
                var topDist = _topExtension > 0 ? -(_topExtension - _barDiam / 2) : _topCover + _barDiam / 2 - _topExtension;
                pt1 = PointUtils.OffsetPoint(pt1, topDist, _normal.Negate());


                // With the same numbers hDist is 0.6 - 0.05 - 0.05 - 0.01 = 0.49, so pt2 lies at
                // -0.245, half a bar diameter above the bottom cover line.
                var hDist = _topExtension > 0 ? _height - _botCover - _barDiam + _topExtension : _height - _topCover - _botCover - _barDiam + _topExtension;
                var pt2 = PointUtils.OffsetPoint(pt1, hDist, _normal.Negate());

                // A width of 0.3 gives a horizontal leg of 0.3 - 0.05 - 0.05 - 0.01 = 0.19 between
                // bar centrelines.
                var pt3 = PointUtils.OffsetPoint(pt2, _width
                                                      - _leftCover - _rightCover - _barDiam, _facingDirect);
                var pt4 = PointUtils.OffsetPoint(pt1, _width - _leftCover - _rightCover - _barDiam, _facingDirect);

                var line1 = LineUtils.NewLineBound(pt1, pt2);
                var line2 = LineUtils.NewLineBound(pt2, pt3);
                var line3 = LineUtils.NewLineBound(pt3, pt4);
                var line4 = LineUtils.NewLineBound(pt4, pt1);

                // The loop runs pt1, pt2, pt3, pt4 and back to pt1; half a bar diameter is passed
                // for the start of line1 and for the end of line4, the two ends that meet at pt1.
                line1 = CurveUtils.LenthenCurve(line1, _barDiam / 2, 0);
                line4 = CurveUtils.LenthenCurve(line4, 0, _barDiam / 2);

                var line1Crv = new List<Curve> { line1, line2, line3, line4 };
                crvLists.Add(line1Crv);
            }
            else if (_beamType == SectionShape.LRight || _beamType == SectionShape.LLeft || _beamType == SectionShape.TInvertSym)
            {
                // The web loop starts at the section edge for LLeft and at _flangeWidth in from
                // the edge for LRight and TInvertSym; its legs use _webWidth in place of _width.
                var pt11 = PointUtils.OffsetPoint(PointUtils
                    .OffsetPoint(_beamType == SectionShape.LLeft ? PointUtils.OffsetPoint(ptCenter, _width / 2, _facingDirect.Negate()) : PointUtils.OffsetPoint(ptCenter, _width / 2 - _flangeWidth, _facingDirect.Negate()),
                        _height / 2, _normal), _rightCover + _barDiam / 2, _facingDirect);

                var topDist = _topExtension > 0 ? -(_topExtension - _barDiam / 2) : _topCover + _barDiam / 2 - _topExtension;
                pt11 = PointUtils.OffsetPoint(pt11, topDist, _normal.Negate());


                var hDist = _topExtension > 0 ? _height - _botCover - _barDiam + _topExtension : _height - _topCover - _botCover - _barDiam + _topExtension;
                var pt22 = PointUtils.OffsetPoint(pt11, hDist, _normal.Negate());

                var pt33 = PointUtils.OffsetPoint(pt22, _webWidth - _leftCover - _rightCover - _barDiam, _facingDirect);
                var pt44 = PointUtils.OffsetPoint(pt11, _webWidth - _leftCover - _rightCover - _barDiam, _facingDirect);

                // The flange loop starts at the web loop's lower far corner (shifted by
                // _flangeWidth except for LRight), rises to the flange top less the covers and
                // runs back across the full section width.
                var pt2 = _beamType == SectionShape.LRight ? pt33 : PointUtils.OffsetPoint(pt33, _flangeWidth, _facingDirect);
                var pt3 = PointUtils.OffsetPoint(pt2, _flangeHeight - _topCover - _botCover  - _barDiam, _normal);
                var pt4 = PointUtils.OffsetPoint(pt3, _width - _leftCover - _rightCover
                    - _barDiam, _facingDirect.Negate());
                var pt1 = PointUtils.OffsetPoint(pt2, _width - _leftCover - _rightCover - _barDiam, _facingDirect.Negate());

                // The flange loop is moved two bar diameters along the beam, so with a 0.012 bar
                // it lies 0.024 beyond the web loop instead of in the same plane.
                pt4 = PointUtils.OffsetPoint(pt4, 2 * _barDiam, _handleDirect);
                pt1 = PointUtils.OffsetPoint(pt1, 2 * _barDiam, _handleDirect);
                pt2 = PointUtils.OffsetPoint(pt2, 2 * _barDiam, _handleDirect);
                pt3 = PointUtils.OffsetPoint(pt3, 2 * _barDiam, _handleDirect);

                var line11 = LineUtils.NewLineBound(pt11, pt22);
                var line22 = LineUtils.NewLineBound(pt22, pt33);
                var line33 = LineUtils.NewLineBound(pt33, pt44);
                var line44 = LineUtils.NewLineBound(pt44, pt11);

                var line1 = LineUtils.NewLineBound(pt1, pt2);
                var line2 = LineUtils.NewLineBound(pt2, pt3);
                var line3 = LineUtils.NewLineBound(pt3, pt4);
                var line4 = LineUtils.NewLineBound(pt4, pt1);

                line11 = CurveUtils.LenthenCurve(line11, _barDiam / 2, 0);
                line44 = CurveUtils.LenthenCurve(line44, 0, _barDiam / 2);

                line1 = CurveUtils.LenthenCurve(line1, _barDiam / 2, 0);
                line4 = CurveUtils.LenthenCurve(line4, 0, _barDiam / 2);

                var line1Crv = new List<Curve> { line11, line22, line33, line44 };
                var line2Crv = new List<Curve> { line1, line2, line3, line4 };
                crvLists.Add(line1Crv);
                crvLists.Add(line2Crv);
            }

            return crvLists;
        }

        //Контур хомута если по позиции
        private (XYZ, XYZ, XYZ, XYZ) GetStirrupCornerPoints()
        {
            // Computes the four corners of a stirrup bounded by two main bars. The corner order in
            // the returned tuple is top and bottom on the second bar's side, then bottom and top
            // on the first bar's side, and every bar-position outline builder depends on this
            // order.
            var ptCenter = GetBeamStartCenterPoint();
            var barDiam = _barDiam;
            // Half the bend diameter of the stirrup type keeps the stirrup inner face clear of the
            // main bar's edge at the bend.
            var bendRad = _rebarType.StirrupTieBendDiameter / 2;
            var height = _height;

            // The two bar numbers are sorted so the lower number always maps to the +_facingDirect
            // corner and the higher number to the -_facingDirect corner.
            var firstBar = _firstBar <= _sndBar ? _firstBar : _sndBar;
            var sndBar = _firstBar <= _sndBar ? _sndBar : _firstBar;
            // Bar numbers are 1-based, so bar 1 reads element 0.
            double distByFirstBar = _distFromCenter[firstBar - 1];
            double distBySecondBar = _distFromCenter[sndBar - 1];
            //Проверяем есть ли нужда в уменьшении высоты хомута в зависимости от:
            //  1)расстояния центра стержня от центра хомута
            //  2)диаметра стержня и радиуса гиба хомута
            (height, ptCenter) = CheckStirrupPtPosByBeamType(barDiam, bendRad, distByFirstBar, 
                distBySecondBar, height, ptCenter);

            // stirrupOffSetByNormal is the height of the top leg above the centre point, and
            // stirrupHeight is the drop from that leg to the bottom leg.
            double stirrupOffSetByNormal;
            double stirrupHeight;
           
            //Выбираем отступ по Normal
            //Если указано вертикальное смещение
            if (_verDist < 0)
                //Если указана одна из 123 позиций верхнего стержня
                if (_refBars == RowPosition.Top1 || _refBars == RowPosition.Top2 || _refBars == RowPosition.Top3 ||
                    _refBars == RowPosition.SeatTop1 || _refBars == RowPosition.SeatTop2 || _refBars == RowPosition.SeatTop3)
                {
                    stirrupOffSetByNormal = height / 2 - _verDist + barDiam / 2 + _mainBarDiam / 2;
                    stirrupHeight = height - _botCover - _verDist + _mainBarDiam / 2;
                    if (_barShape == BarShape.UShapeInverted)
                    {
                        stirrupHeight = _uShapeLength - _verDist + barDiam / 2 + _mainBarDiam / 2;
                    }
                }//Если стержень в позиции ниже
                else
                {
                    stirrupOffSetByNormal = height / 2 - _topCover - barDiam / 2;
                    stirrupHeight = height - _topCover - _verDist + _mainBarDiam / 2;
                    if (_barShape == BarShape.UShapeInverted)
                    {
                        stirrupOffSetByNormal = - height / 2 + _verDist + barDiam / 2 + _mainBarDiam / 2;
                        stirrupHeight = _uShapeLength;
                    }
                }        
            else //Если не указано, то относительно первых 123 позиций верхнего ряда
                if (_refBars == RowPosition.Top1 || _refBars == RowPosition.Top2 || _refBars == RowPosition.Top3 ||
                    _refBars == RowPosition.SeatTop1 || _refBars == RowPosition.SeatTop2 || _refBars == RowPosition.SeatTop3)
                {
                    // Example with height 0.6, top cover 0.05, bottom cover 0.05, bar diameter
                    // 0.01, verDist 0 and no extension: the top leg is 0.245 above the centre and
                    // the height is 0.49, matching the perimeter outline.
                    stirrupOffSetByNormal = _topExtension > 0
                        ? height / 2 + _topExtension - barDiam / 2
                        : height / 2 - (_topCover + barDiam / 2) - _verDist;

                    stirrupHeight = _topExtension > 0
                        ? height - _botCover - barDiam + _topExtension
                        : height - _topCover - _botCover - barDiam - _verDist;
                    if (_barShape == BarShape.UShapeInverted)
                    {
                        stirrupHeight = _topExtension > 0 ? _uShapeLength + _topExtension - barDiam / 2 : _uShapeLength;
                    }

                }
                else//Иначе вниз
                {
                    stirrupOffSetByNormal = _topExtension > 0
                        ? height / 2 + _topExtension - barDiam / 2
                        : height / 2 - (_topCover + barDiam / 2);

                    stirrupHeight = _topExtension > 0
                        ? height - _botCover - barDiam + _topExtension
                        : height - _topCover - _botCover - barDiam - _verDist;
                    if (_barShape == BarShape.UShapeInverted)
                    {
                        stirrupOffSetByNormal = _topExtension > 0 ? height / 2 + _topExtension - barDiam / 2 : -height / 2 + _botCover
                            + barDiam * 1.5 + _verDist + _mainBarDiam;
                        stirrupHeight = _topExtension > 0 ? _uShapeLength + _topExtension - barDiam / 2 : _uShapeLength;
                    }
                    
                }

            // Example with bars at 0.1 and -0.1, a 0.01 stirrup and a 0.04 bend diameter (radius
            // 0.02): the legs lie at 0.125 and -0.125, so the stirrup is 0.25 wide between
            // centrelines.
            double stirrupOffSetByFacing = distByFirstBar + barDiam / 2 + bendRad;
            double stirrupOffSetByFacingShort = distBySecondBar - barDiam / 2 - bendRad;

            // pt2 and pt1 are the top and bottom of the leg on the second bar's side; pt4 and pt3
            // are the top and bottom on the first bar's side.
            var pt2 = PointUtils.OffsetPoint(ptCenter, stirrupOffSetByNormal, _normal);
            pt2 = PointUtils.OffsetPoint(pt2, stirrupOffSetByFacingShort, _facingDirect);
            var pt1 = PointUtils.OffsetPoint(pt2, stirrupHeight, _normal.Negate());

            var pt4 = PointUtils.OffsetPoint(ptCenter, stirrupOffSetByNormal, _normal);
            pt4 = PointUtils.OffsetPoint(pt4, stirrupOffSetByFacing, _facingDirect);
            var pt3 = PointUtils.OffsetPoint(pt4, stirrupHeight, _normal.Negate());

            // Widening is considered only when a larger maximum bar type is given; otherwise the
            // corners stay on the bar-based positions.
            if (_barDiamMax > _barDiam)
            {
                (pt2, pt1, pt3, pt4) = AdjustStirrupWidthByCover(pt2, pt1, pt3, pt4, height);
            }

            // The corners leave in the order pt2, pt1, pt3, pt4, so a caller unpacking them as
            // pt1..pt4 gets top, bottom, bottom, top.
            return (pt2, pt1, pt3, pt4);
        }

        /// <summary>
        /// Builds a closed loop from the corners: down the second-bar side, across the bottom, up
        /// the first-bar side and back across the top.
        /// </summary>
        private List<Curve> GetOShapeCurveAtStartByBarPos()
        {
            (var pt1, var pt2, var pt3, var pt4) = GetStirrupCornerPoints();
            Curve line1;
            Curve line2;
            Curve line3;
            Curve line4;

            // Coincident corners, as with zero height or width, make the line constructor throw;
            // null is returned then, and the layout method turns any null outline into empty
            // results.
            try
            {
                line1 = LineUtils.NewLineBound(pt1, pt2);
                line2 = LineUtils.NewLineBound(pt2, pt3);
                line3 = LineUtils.NewLineBound(pt3, pt4);
                line4 = LineUtils.NewLineBound(pt4, pt1);
            }
            catch (Exception)
            {
                return null;
            }

            // As in the perimeter loop, the first and last segments are lengthened at their shared
            // corner by half a bar diameter.
            line1 = CurveUtils.LenthenCurve(line1, _barDiam / 2, 0);
            line4 = CurveUtils.LenthenCurve(line4, 0, _barDiam / 2);

            return new List<Curve> { line1, line2, line3, line4 };
        }

        /// <summary>
        /// The same corners without the top leg give a U that opens upward: down, across the
        /// bottom, up.
        /// </summary>
        private List<Curve> GetUShapeVerCurveAtStartByBarPos()
        {
            (var pt1, var pt2, var pt3, var pt4) = GetStirrupCornerPoints();
            Curve line1;
            Curve line2;
            Curve line3;

            try
            {
                line1 = LineUtils.NewLineBound(pt1, pt2);
                line2 = LineUtils.NewLineBound(pt2, pt3);
                line3 = LineUtils.NewLineBound(pt3, pt4);
            }
            catch (Exception)
            {
                return null;
            }

            // Each open end is lengthened only when its hook id differs from "-1".
            if (_rebarStartHook != "-1")
            {
                line1 = CurveUtils.LenthenCurve(line1, _barDiam / 2, 0);
            }
            if (_rebarEndHook != "-1")
            {
                line3 = CurveUtils.LenthenCurve(line3, 0, _barDiam / 2);
            }
            return new List<Curve> { line1, line2, line3 };
        }

        /// <summary>
        /// Walks the corners from the first-bar bottom, up, across the top and down the second-bar
        /// side, which gives a U that opens downward.
        /// </summary>
        private List<Curve> GetUShapeVerInverseCurveAtStartByBarPos()
        {
            (var pt1, var pt2, var pt3, var pt4) = GetStirrupCornerPoints();
            Curve line1;
            Curve line2;
            Curve line3;

            try
            {
                line1 = LineUtils.NewLineBound(pt3, pt4);
                line2 = LineUtils.NewLineBound(pt4, pt1);
                line3 = LineUtils.NewLineBound(pt1, pt2);
            }
            catch (Exception)
            {
                return null;
            }

            if (_rebarStartHook != "-1")
            {
                line1 = CurveUtils.LenthenCurve(line1, _barDiam / 2, 0);
            }
            if (_rebarEndHook != "-1")
            {
                line3 = CurveUtils.LenthenCurve(line3, 0, _barDiam / 2);
            }
            return new List<Curve> { line1, line2, line3 };
        }

        /// <summary>
        /// Only the first-bar side leg, from its bottom corner to its top corner, is kept as a
        /// single straight bar.
        /// </summary>
        private Curve GetIShapeCurveAtStartByBarPos()
        {
            (var pt1, var pt2, var pt3, var pt4) = GetStirrupCornerPoints();
            Curve line;

            try
            {
                line = LineUtils.NewLineBound(pt3, pt4);
            }
            catch (Exception)
            {
                return null;
            }

            if (_rebarStartHook != "-1")
            {
                line = CurveUtils.LenthenCurve(line, _barDiam / 2, 0);
            }
            if (_rebarEndHook != "-1")
            {
                line = CurveUtils.LenthenCurve(line, 0, _barDiam / 2);
            }
            return line;
        }

        /// <summary>
        /// Returns four lists: outline copies nested by loop and group, the bar count of each
        /// group, its spacing, and a flag telling whether the group is laid out from the start.
        /// Group offsets are measured along handleDirect from the start outline.
        /// </summary>
        public (List<List<List<Curve>>> CurvesPosList, List<int> BarCntListAtPos,
            List<double> DistBetweenAtPosList, List<bool> IsOffsetFromStart) GetStirrupCurvesLayoutData()
        {
            var curves = new List<List<Curve>>();

            // Perimeter outlines exist only for O shapes with no reference row; for the other
            // shapes with no reference row, curves stays empty and no outline copies are produced.
            switch (_barShape)
            {
                case BarShape.OShape:

                    if (_refBars == RowPosition.None)
                    {
                        curves = GetOShapeCurvesAtStartByPerimeter();
                    }
                    else
                    {
                        curves = new List<List<Curve>> { GetOShapeCurveAtStartByBarPos() };
                    }

                    break;

                case BarShape.UShape:

                    if (_refBars != RowPosition.None)
                    {
                        curves = new List<List<Curve>> { GetUShapeVerCurveAtStartByBarPos() };
                    }

                    break;

                case BarShape.UShapeInverted:

                    if (_refBars != RowPosition.None)
                    {
                        curves = new List<List<Curve>> { GetUShapeVerInverseCurveAtStartByBarPos() };
                    }

                    break;

                case BarShape.IShape:

                    if (_refBars != RowPosition.None)
                    {
                        curves = new List<List<Curve>> { new List<Curve> { GetIShapeCurveAtStartByBarPos() } };
                    }

                    break;
            }

            // A null outline from any builder yields four empty lists instead of partial data.
            if (curves.Exists(x => x == null))
            {
                return (new List<List<List<Curve>>>(), new List<int>(), new List<double>(), new List<bool>());
            }

            var distBetweenAtPosList = new List<double>();
            var barCntListAtPos = new List<int>();
            var barOffestListAtPos = new List<double>();
            var offeftFromStart = new List<bool>();
            // Local copy, because the OneBar layout placed at the beam end reverses it, and the
            // final offsetting loop uses whichever direction is in force.
            var handleDirect = _handleDirect;

            // OneBar spaces bars at _step2; an _l1 of 1 places the group from the start offset,
            // any other value places it from the end.
            if (_layoutType == BarLayoutType.OneBar)
            {
                if (DoubleUtilities.IsDoublesEqual(_l1, 1))
                {
                    barOffestListAtPos.Add(_startOffset);
                    offeftFromStart.Add(true);
                }
                else
                {
                    // The outlines are moved in place to the far end of the span, and offsets then
                    // run backward along the negated direction, so the group is placed _endOffset
                    // in from the end.
                    foreach (var curveList in curves)
                    {
                        if (curves.Count > 1)
                        {

                            for (int i = 0; i < curveList.Count; i++)
                            {
                                // With two loops the move is shortened by two bar diameters, which
                                // keeps the loop shifted 2×bar diameter along the beam inside the
                                // span.
                                curveList[i] = CurveShapeGenerator.OffsetCurveByDirection(curveList[i], handleDirect,
                                    _beamLengthShort - (curves.Count) * _barDiam);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < curveList.Count; i++)
                            {
                                curveList[i] = CurveShapeGenerator.OffsetCurveByDirection(curveList[i], handleDirect, _beamLengthShort);
                            }
                        }
                    }

                    barOffestListAtPos.Add(_endOffset);
                    handleDirect = _handleDirect.Negate();
                    offeftFromStart.Add(false);
                }
                // Example with length 6, offsets of 0.05 each and a step of 0.2: 5.9 / 0.2 = 29.5,
                // rounded up to 30 bars.
                var distByL = _beamLengthShort - _startOffset - _endOffset;
                var rebarCount = !DoubleUtilities.IsZero(_step2) ? Math.Ceiling(distByL / _step2) : 1;
                barCntListAtPos.Add(ConvertDoubleToInt32(rebarCount));
                distBetweenAtPosList.Add(_step2);
            }
            else if (_layoutType == BarLayoutType.ThreeSteps)
            {
                // ThreeSteps splits the span into start, middle and end zones of lengths _l1, _l2
                // and _l3 times _beamLengthShort.
                var distByStart = _beamLengthShort - _startOffset - _endOffset;

                var distByStep1 = _beamLengthShort * _l1 - _startOffset;
                var distByStep2 = _beamLengthShort * _l2;
                var distByStep3 = _beamLengthShort * _l3 - _endOffset;

                // All three zones are used only when every fraction is non-zero; otherwise one
                // zone spans the whole length or two zones share it.
                if (!DoubleUtilities.IsZero(_l1) && !DoubleUtilities.IsZero(_l2) && !DoubleUtilities.IsZero(_l3))
                {

                    // Rounding to four places before Ceiling stops floating noise such as
                    // 14.00000001 from adding an extra interval.
                    var dist1 = Math.Ceiling(Math.Round(distByStep1 / _step1, 4));

                    var dist3 = Math.Ceiling(Math.Round(distByStep3 / _step3,4));

                    var tempDistByStep1 = !DoubleUtilities.IsZero(_step1) ? _step1 * dist1 : distByStep1;
                    var tempDistByStep3 = !DoubleUtilities.IsZero(_step3) ? _step3 * dist3 : distByStep3;

                    // The middle zone is what remains after the start and end zones are rounded up
                    // to whole steps, with their offsets included when their step is non-zero.
                    var mainStep = _beamLengthShort - (!DoubleUtilities.IsZero(_step1) ? tempDistByStep1 + _startOffset : tempDistByStep1)
                                                    - (!DoubleUtilities.IsZero(_step3) ? tempDistByStep3 + _endOffset : tempDistByStep3);
                                                   
                    var store = Math.Round(mainStep / _step2, 4);
                    var dist1Bar = !DoubleUtilities.IsZero(_step1) ? ConvertDoubleToInt32(dist1) + 1 : 1;
                    // Convert.ToInt32 rounds half to even. Example with length 6, fractions
                    // 0.25/0.5/0.25, steps 0.1/0.2/0.1 and offsets 0.05: each end zone gets 15
                    // intervals and 16 bars, mainStep is 2.9, store is 14.5 and the middle count
                    // is 14.
                    var distMidBar = !DoubleUtilities.IsZero(_step2) ? Math.Ceiling(store) == store ? ConvertDoubleToInt32(store) - 1 : ConvertDoubleToInt32(store) : 1;
                    var distEndBar = !DoubleUtilities.IsZero(_step3) ? ConvertDoubleToInt32(dist3) + 1 : 1;

                    // In that example 13 gaps of 0.2 cover 2.6 of the 2.9, leaving 0.3; one middle
                    // bar is dropped only if half the residue is below an end step and the residue
                    // is at most _step2.
                    double tempDistBarsEq2 = !DoubleUtilities.IsZero(_step2) ? _step2 * (distMidBar - 1): mainStep;
                    double residue = mainStep - tempDistBarsEq2;
                    if (residue / 2 < _step1 || residue / 2 < _step3)
                    {
                        if (residue <= _step2)
                        {
                            distMidBar = distMidBar - 1;
                            tempDistBarsEq2 = _step2 * (distMidBar - 1);
                        }
                    }
                    var newOffset1 = _startOffset;
                    // The middle group starts after the start zone with the leftover split evenly
                    // on both sides; in the example 0.05 + 1.5 + 0.15 = 1.7.
                    var newOffset2 = _startOffset + tempDistByStep1 + (mainStep - tempDistBarsEq2) / 2;
                    if (curves.Count > 1)
                    {
                        // curves.Count / 2 is integer division, so two loops pull the middle group
                        // back by one bar diameter.
                        newOffset2 = _startOffset + tempDistByStep1 + (mainStep - tempDistBarsEq2) / 2 - curves.Count / 2 * _barDiam;
                    }
                    // The end group is anchored at the span end less _endOffset, 5.95 in the
                    // example, and is flagged as not laid out from the start.
                    var newOffset3 = curves.Count == 1 ? _beamLengthShort - _endOffset : _beamLengthShort - _endOffset - (curves.Count) * _barDiam;


                    // Groups are appended in start, middle, end order, so index j matches across
                    // all four lists.
                    if (dist1Bar > 0)
                    {
                        barCntListAtPos.Add(dist1Bar);
                        barOffestListAtPos.Add(newOffset1);
                        offeftFromStart.Add(true);
                        distBetweenAtPosList.Add(_step1);
                    }
                    if (distMidBar > 0)
                    {
                        barCntListAtPos.Add(distMidBar);
                        barOffestListAtPos.Add(newOffset2);
                        offeftFromStart.Add(true);
                        distBetweenAtPosList.Add(_step2);
                    }
                    if (distEndBar > 0)
                    {
                        barCntListAtPos.Add(distEndBar);
                        barOffestListAtPos.Add(newOffset3);
                        offeftFromStart.Add(false);
                        distBetweenAtPosList.Add(_step3);
                    }
                }
                else if (DoubleUtilities.IsDoublesEqual(_l1, 1))
                {
                    // With two loops the zone length is recomputed from the span less both offsets
                    // and two bar diameters.
                    if(curves.Count != 1)
                    {
                        distByStep1 = (distByStart - curves.Count * _barDiam) * _l1;
                    }
                    
                    // When the zone is not a whole number of steps, the bars follow from the start
                    // and one extra bar with zero spacing is added at the end. Example: 5.95 / 0.2
                    // = 29.75 gives 30 bars from 0.05 plus one at 5.95.
                    if (Math.Ceiling(Math.Round(distByStep1 / _step1, 4)) != Math.Round(distByStep1 / _step1, 4))
                    {
                        var dist1 = Math.Ceiling(Math.Round(distByStep1 / _step1, 4));
                        var dist1Bar = !DoubleUtilities.IsZero(_step1) ? ConvertDoubleToInt32(dist1) : 1;
                        var dist2Bar = 1;

                        var newOffset1 = _startOffset;
                        var newOffset2 = curves.Count == 1 ? _beamLengthShort - _endOffset : _beamLengthShort - _endOffset - (curves.Count) * _barDiam;

                        barCntListAtPos.Add(dist1Bar);
                        barCntListAtPos.Add(dist2Bar);
                        barOffestListAtPos.Add(newOffset1);
                        barOffestListAtPos.Add(newOffset2);
                        offeftFromStart.Add(true);
                        offeftFromStart.Add(false);
                        distBetweenAtPosList.Add(_step1);
                        distBetweenAtPosList.Add(0);
                    }
                    else
                    {
                        // A whole number of steps fits exactly, so one group of intervals + 1 bars
                        // reaches the far end and no separate end bar is needed.
                        var dist1 = Math.Ceiling(Math.Round(distByStep1 / _step1, 4));
                        var dist1Bar = !DoubleUtilities.IsZero(_step1) ? ConvertDoubleToInt32(dist1) + 1 : 1;

                        var newOffset1 = _startOffset;

                        barCntListAtPos.Add(dist1Bar);
                        barOffestListAtPos.Add(newOffset1);
                        offeftFromStart.Add(true);
                        distBetweenAtPosList.Add(_step1);
                    }
                }
                else if (DoubleUtilities.IsDoublesEqual(_l2, 1))
                {
                    // Same arrangement as the _l1 = 1 case, spaced at _step2.
                    if (curves.Count != 1)
                    {
                        distByStep2 = (distByStart - curves.Count * _barDiam) * _l2;
                    }
                    if (Math.Ceiling(Math.Round(distByStep2 / _step2, 4)) != Math.Round(distByStep2 / _step2, 4))
                    {
                        var dist2 = Math.Ceiling(Math.Round(distByStep2 / _step2, 4));
                        var dist2Bar = !DoubleUtilities.IsZero(_step2) ? ConvertDoubleToInt32(dist2) : 1;
                        var dist3Bar = 1;

                        var newOffset1 = _startOffset;
                        var newOffset2 = curves.Count == 1 ? _beamLengthShort - _endOffset : _beamLengthShort - _endOffset - (curves.Count) * _barDiam;

                        barCntListAtPos.Add(dist2Bar);
                        barCntListAtPos.Add(dist3Bar);
                        barOffestListAtPos.Add(newOffset1);
                        barOffestListAtPos.Add(newOffset2);
                        offeftFromStart.Add(true);
                        offeftFromStart.Add(false);
                        distBetweenAtPosList.Add(_step2);
                        distBetweenAtPosList.Add(0);
                    }
                    else
                    {
                        var dist2 = Math.Ceiling(Math.Round(distByStep2 / _step2, 4));
                        var dist2Bar = !DoubleUtilities.IsZero(_step2) ? ConvertDoubleToInt32(dist2) + 1 : 1;

                        var newOffset1 = _startOffset;

                        barCntListAtPos.Add(dist2Bar);
                        barOffestListAtPos.Add(newOffset1);
                        offeftFromStart.Add(true);
                        distBetweenAtPosList.Add(_step2);
                    }
                }
                else if (DoubleUtilities.IsDoublesEqual(_l3, 1))
                {
                    // Same arrangement as the _l1 = 1 case, spaced at _step3.
                    if (curves.Count != 1)
                    {
                        distByStep3 = (distByStart - curves.Count * _barDiam) * _l3;
                    }
                    if (Math.Ceiling(Math.Round(distByStep3 / _step3, 4)) != Math.Round(distByStep3 / _step3, 4))
                    {
                        var dist3 = Math.Ceiling(Math.Round(distByStep3 / _step3, 4));
                        var dist3Bar = !DoubleUtilities.IsZero(_step3) ? ConvertDoubleToInt32(dist3): 1;
                        var dotBar = 1;

                        var newOffset1 = _startOffset;
                        var newOffset2 = curves.Count == 1 ? _beamLengthShort - _endOffset : _beamLengthShort - _endOffset - (curves.Count) * _barDiam;

                        barCntListAtPos.Add(dist3Bar);
                        barCntListAtPos.Add(dotBar);
                        barOffestListAtPos.Add(newOffset1);
                        barOffestListAtPos.Add(newOffset2);
                        offeftFromStart.Add(true);
                        offeftFromStart.Add(false);
                        distBetweenAtPosList.Add(_step3);
                        distBetweenAtPosList.Add(0);
                    }
                    else
                    {
                        var dist3 = Math.Ceiling(Math.Round(distByStep3 / _step3, 4));
                        var dist3Bar = !DoubleUtilities.IsZero(_step3) ? ConvertDoubleToInt32(dist3) + 1: 1;

                        var newOffset3 = _startOffset;

                        barCntListAtPos.Add(dist3Bar);
                        barOffestListAtPos.Add(newOffset3);
                        offeftFromStart.Add(true);
                        distBetweenAtPosList.Add(_step3);
                    }
                }
                else if (DoubleUtilities.IsZero(_l1))
                {
                    // With no start zone, a _step2 group starts at the start offset and covers
                    // distByStep2 rounded up to whole steps, and a _step3 group fills the rest
                    // from the end.
                    var dist2_1 = Math.Ceiling(Math.Round((distByStep2 - _startOffset) / _step2,4));
                    var tempDist2_1 = !DoubleUtilities.IsZero(_step2) ? _step2 * dist2_1: distByStep2;

                    var dist3_1 = Math.Ceiling(Math.Round((_beamLengthShort - tempDist2_1 - _endOffset) / _step3, 4));

                    // The bar at the zone boundary goes to the group with the smaller step.
                    // Example with length 6, _l2 0.5, steps 0.2 and 0.1, offsets 0.05: 15
                    // intervals at 0.2 and 30 at 0.1 give 15 and 31 bars.
                    var b1Bar = !DoubleUtilities.IsZero(_step2) ? _step2 >= _step3 ? ConvertDoubleToInt32(dist2_1) : ConvertDoubleToInt32(dist2_1) + 1 : 1;
                    var b2Bar = !DoubleUtilities.IsZero(_step3) ? _step2 >= _step3 ? ConvertDoubleToInt32(dist3_1) + 1 : ConvertDoubleToInt32(dist3_1) : 1;

                    var newOffset1 = _startOffset;
                    var newOffset2 = curves.Count == 1 ? _beamLengthShort - _endOffset : _beamLengthShort - _endOffset - (curves.Count) * _barDiam;

                    barCntListAtPos.Add(b1Bar);
                    barCntListAtPos.Add(b2Bar);
                    barOffestListAtPos.Add(newOffset1);
                    barOffestListAtPos.Add(newOffset2);
                    offeftFromStart.Add(true);
                    offeftFromStart.Add(false);
                    distBetweenAtPosList.Add(_step2);
                    distBetweenAtPosList.Add(_step3);
                }
                else if (DoubleUtilities.IsZero(_l2))
                {
                    // With no middle zone, the start zone uses _step1 and the end zone _step3, and
                    // the boundary bar again goes to the finer group.
                    var dist1_2 = Math.Ceiling(Math.Round(distByStep1 / _step1, 4));
                    var tempDist1_2 = !DoubleUtilities.IsZero(_step1) ? _step1 * dist1_2 : distByStep1;

                    var dist3_2 = Math.Ceiling(Math.Round((_beamLengthShort - tempDist1_2 - _endOffset) / _step3, 4));

                    var b1Bar = !DoubleUtilities.IsZero(_step1) ? _step1 >= _step3 ? ConvertDoubleToInt32(dist1_2) : ConvertDoubleToInt32(dist1_2) + 1: 1;
                    var b2Bar = !DoubleUtilities.IsZero(_step3) ? _step1 >= _step3 ? ConvertDoubleToInt32(dist3_2) + 1 : ConvertDoubleToInt32(dist3_2) : 1;

                    var newOffset1 = _startOffset;
                    var newOffset2 = curves.Count == 1 ? _beamLengthShort - _endOffset : _beamLengthShort - _endOffset - (curves.Count) * _barDiam;

                    barCntListAtPos.Add(b1Bar);
                    barCntListAtPos.Add(b2Bar);
                    barOffestListAtPos.Add(newOffset1);
                    barOffestListAtPos.Add(newOffset2);
                    offeftFromStart.Add(true);
                    offeftFromStart.Add(false);
                    distBetweenAtPosList.Add(_step1);
                    distBetweenAtPosList.Add(_step3);
                }
                else
                {
                    // Remaining case: start zone at _step1 and the rest from the end at _step2,
                    // with the same boundary rule.
                    var dist1_3 = Math.Ceiling(Math.Round(distByStep1 / _step1, 4));
                    var tempDist1_3 = !DoubleUtilities.IsZero(_step1) ? _step1 * dist1_3 : distByStep1;
                    var dist2_3 = Math.Ceiling(Math.Round((_beamLengthShort - tempDist1_3 - _endOffset) / _step2, 4));

                    var b1Bar = !DoubleUtilities.IsZero(_step1) ? _step1 >= _step2 ? ConvertDoubleToInt32(dist1_3) : ConvertDoubleToInt32(dist1_3) + 1 : 1;
                    var b2Bar = !DoubleUtilities.IsZero(_step2) ? _step1 >= _step2 ? ConvertDoubleToInt32(dist2_3) + 1 : ConvertDoubleToInt32(dist2_3) : 1;
             
                    var newOffset1 = _startOffset;
                    var newOffset2 = curves.Count == 1 ? _beamLengthShort - _endOffset : _beamLengthShort - _endOffset - (curves.Count) * _barDiam;

                    barCntListAtPos.Add(b1Bar);
                    barCntListAtPos.Add(b2Bar);
                    barOffestListAtPos.Add(newOffset1);
                    barOffestListAtPos.Add(newOffset2);
                    offeftFromStart.Add(true);
                    offeftFromStart.Add(false);
                    distBetweenAtPosList.Add(_step1);
                    distBetweenAtPosList.Add(_step2);
     
                }
            }
            else
            {
                // The other layout type only spaces bars over the middle; each end zone is the
                // larger of its offset and its fraction of the span.
                var distL1 = _startOffset >= _beamLengthShort * _l1 ? _startOffset : _beamLengthShort * _l1;
                var distL3 = _endOffset >= _beamLengthShort * _l3 ? _endOffset : _beamLengthShort * _l3;

                var distBetween = _beamLengthShort - distL1 - distL3;
                // Compares the rounded interval count with its ceiling to find whether the middle
                // length is a whole number of _step2 steps.
                if (Math.Ceiling(Math.Round(distBetween / _step2, 4)) != Math.Round(distBetween / _step2, 4))
                {
                    
                    var dist1 = Math.Ceiling(Math.Round(distBetween / _step2, 4));
                    if (_centered)
                    {
                        var dist1Bar = ConvertDoubleToInt32(dist1);

                        // Centred spacing splits the leftover equally; with 5.9 and 0.2, 30 bars
                        // span 5.8, so the first bar sits 0.05 past distL1.
                        var newDist = (dist1 - 1) * _step2;
                        var newOffset1 = distL1 + (distBetween - newDist)/2;
                        barOffestListAtPos.Add(newOffset1);
                        barCntListAtPos.Add(dist1Bar);
                        offeftFromStart.Add(true);
                        distBetweenAtPosList.Add(_step2);
                    }
                    else
                    {
                        var dist1Bar = ConvertDoubleToInt32(dist1);
                        var dist2Bar = 1;

                        // Without centring, the bars run from distL1 and one closing bar with zero
                        // spacing is placed at the far end of the middle span.
                        var newOffset1 = distL1;
                        var newOffset2 = curves.Count == 1 ? 
                            _beamLengthShort - distL3 : 
                            _beamLengthShort - distL3 - (curves.Count) * _barDiam;

                        barCntListAtPos.Add(dist1Bar);
                        barCntListAtPos.Add(dist2Bar);
                        barOffestListAtPos.Add(newOffset1);
                        barOffestListAtPos.Add(newOffset2);
                        offeftFromStart.Add(true);
                        offeftFromStart.Add(false);
                        distBetweenAtPosList.Add(_step2);
                        distBetweenAtPosList.Add(0);

                    }
                    
                }
                else
                {                 
                    // Here the interval count is whole, so the group has count + 1 bars and its
                    // last bar lands on the far end of the middle span.
                    double testValue = Math.Ceiling(Math.Round(distBetween / _step2, 4));
                    var dist1Bar = testValue == (Math.Round(distBetween / _step2, 4)) ?  ConvertDoubleToInt32(testValue) + 1 : ConvertDoubleToInt32(testValue) ;

                    var newOffset1 = distL1;

                    barOffestListAtPos.Add(newOffset1);                    
                    barCntListAtPos.Add(dist1Bar);
                    offeftFromStart.Add(true);
                    distBetweenAtPosList.Add(_step2);
                }
            }

            //Теперь создаем список списков из кривых позиций
            var curvesPosList = new List<List<List<Curve>>>();

            // For each loop, one copy of its outline is made per group offset along handleDirect,
            // which is reversed for OneBar groups placed from the end.
            foreach (var curve in curves)
            {
                var thisCurveList = new List<List<Curve>>();

                for (int j = 0; j < barOffestListAtPos.Count; j++)
                {

                    var curveAtPosList = new List<Curve>();
                    for (int i = 0; i < curve.Count; i++)
                    {
                        var currCurveAtPos = CurveShapeGenerator.OffsetCurveByDirection(curve[i], handleDirect, barOffestListAtPos[j]);
                        curveAtPosList.Add(currCurveAtPos);
                    }
                    // && binds before ||: a copy is kept when its group count is positive, or for
                    // any OneBar layout with a non-zero _l2, even when its count is zero.
                    if (barCntListAtPos.Count != 0 && barCntListAtPos[j] > 0 || 
                        (_layoutType == BarLayoutType.OneBar && !DoubleUtilities.IsZero(_l2)))
                    {
                        thisCurveList.Add(curveAtPosList);
                    }
                    
                }
                curvesPosList.Add(thisCurveList);
            }



            // curvesPosList has one entry per loop; the count, spacing and flag lists have one
            // entry per group and are shared by all loops.
            return (curvesPosList, barCntListAtPos, distBetweenAtPosList, offeftFromStart);
        }

        /// <summary>
        /// Turns a rounded-up count into an int and returns 0 on overflow, for example when a zero
        /// step makes the division infinite.
        /// </summary>
        private int ConvertDoubleToInt32(double value)
        {
            try
            {
                // Convert.ToInt32 rounds to the nearest integer and sends halves to the even
                // neighbour, so 14.5 becomes 14 and 15.5 becomes 16.
                return Convert.ToInt32(value);
            }
            catch (OverflowException)
            {
                return 0;
            }
        }
           

        /// <summary>
        /// For L and inverted-T sections, decides whether the stirrup must stay in the flange and
        /// re-centres the point on the web. A main bar beyond the web's reachable half-width, or a
        /// SeatTop row, sets the height to the flange height and lowers the centre to mid flange
        /// height.
        /// </summary>
        private (double height, XYZ centerPt) CheckStirrupPtPosByBeamType(double barDiam, double bendRad, double distByFirstBar,
            double distBySecondBar, double height, XYZ centerPt)
        {
            if (_beamType == SectionShape.LRight)
            {
                // Half the difference between full and web width; with a width of 0.6 and a web of
                // 0.3 this is 0.15.
                var centeringDist = (_width - _webWidth) / 2;
                // Example with web 0.3, cover 0.03, bar 0.01 and bend radius 0.02: maxDist is 0.15
                // - 0.03 - 0.01 - 0.02 = 0.09, so a bar at -0.12 is outside the web.
                double maxDist = Math.Round(_webWidth / 2 - _rightCover - barDiam - bendRad,4);

                // For LRight only negative offsets, on the -_facingDirect side, are tested against
                // the web limit.
                if ((distByFirstBar < 0 && Math.Abs(Math.Round(distByFirstBar, 4)) > maxDist) ||
                    (distBySecondBar < 0 && Math.Abs(Math.Round(distBySecondBar, 4)) > maxDist) ||
                    (_refBars == RowPosition.SeatTop1 || _refBars == RowPosition.SeatTop2 || _refBars == RowPosition.SeatTop3))
                {
                    height = _flangeHeight;
                    centerPt = PointUtils.OffsetPoint(centerPt, _height / 2 - _flangeHeight / 2, _normal.Negate());
                }


                // This shift along _facingDirect is applied in every LRight case, whether or not
                // the height was reduced.
                centerPt = PointUtils.OffsetPoint(centerPt, centeringDist, _facingDirect);
            }
            else if (_beamType == SectionShape.LLeft)
            {
                var centeringDist = (_width - _webWidth) / 2;
                double maxDist = Math.Round(_webWidth / 2 - _leftCover - barDiam - bendRad, 4);
                // LLeft mirrors LRight: positive offsets are tested, and the centre is shifted
                // toward -_facingDirect.
                if ((distByFirstBar > 0 && Math.Abs(Math.Round(distByFirstBar, 4)) > maxDist) ||
                    (distBySecondBar > 0 && Math.Abs(Math.Round(distBySecondBar, 4)) > maxDist) ||
                    (_refBars == RowPosition.SeatTop1 || _refBars == RowPosition.SeatTop2 || _refBars == RowPosition.SeatTop3))
                {
                    height = _flangeHeight;
                    centerPt = PointUtils.OffsetPoint(centerPt, _height / 2 - _flangeHeight / 2, _normal.Negate());
                }
                centerPt = PointUtils.OffsetPoint(centerPt, centeringDist, _facingDirect.Negate());

            }
            else if (_beamType == SectionShape.TInvertSym)
            {
                // The symmetric inverted T has separate limits for the two sides and never shifts
                // the centre sideways.
                double maxDistMinus = Math.Round(_webWidth / 2 - _leftCover - barDiam - bendRad, 4);

                double maxDistPlus = Math.Round(_webWidth / 2 - _rightCover - barDiam - bendRad, 4);

                // Non-negative offsets are tested against the left-cover limit and negative
                // offsets against the right-cover limit.
                bool isMaxDistCrossedByFirstBar = distByFirstBar >= 0 ? Math.Abs(Math.Round(distByFirstBar, 4)) > maxDistMinus : Math.Abs(Math.Round(distByFirstBar, 4)) > maxDistPlus;
                bool isMaxDistCrossedBysndBar = distBySecondBar >= 0 ? Math.Abs(Math.Round(distBySecondBar, 4)) > maxDistMinus : Math.Abs(Math.Round(distBySecondBar, 4)) > maxDistPlus;

                if (isMaxDistCrossedByFirstBar || isMaxDistCrossedBysndBar ||
                    (_refBars == RowPosition.SeatTop1 || _refBars == RowPosition.SeatTop2 || _refBars == RowPosition.SeatTop3))
                {
                    height = _flangeHeight;
                    centerPt = PointUtils.OffsetPoint(centerPt, _height / 2 - _flangeHeight / 2, _normal.Negate());
                }
            }


            return (height, centerPt);
        }

        /// <summary>
        /// Widens a stirrup whose gap to the cover line is no larger than the growth from the
        /// larger bar type, moving each side leg out by that gap so the stirrup reaches the covers.
        /// Example: available 0.2, stirrup 0.18, gap 0.01 per side, growth 0.015, so each side
        /// moves 0.01 and the outer width becomes 0.2.
        /// </summary>
        private (XYZ, XYZ, XYZ, XYZ) AdjustStirrupWidthByCover(XYZ pt1, XYZ pt2, XYZ pt3, XYZ pt4, double height)
        {
            // Distance between the two top corners plus one bar diameter gives the outer width of
            // the stirrup.
            var barLength = Math.Round(PointUtils.GetDistance(pt1, pt4, 0) + _barDiam,4);            
            // The web width between covers is used while the full section height is kept on a
            // non-rectangular section; once the height drops to the flange, or for rectangles, the
            // full width is used.
            var barWidth = height == _height && _beamType != SectionShape.Rect ?   Math.Round(_webWidth - _leftCover 
                                       - _rightCover,4)  :  Math.Round(_width - _leftCover - _rightCover, 4);
            var freeSpaceWidth = (barWidth - barLength) / 2;

            // The growth is half the increase in bend diameter plus the whole increase in bar
            // diameter between the two types.
            var dist = (_rebarTypeMax.StirrupTieBendDiameter - _rebarType.StirrupTieBendDiameter) / 2 + (_barDiamMax - _barDiam);

            // When the gap is larger than the growth, the corners are returned unchanged.
            if (freeSpaceWidth <= dist)
            {
                pt1 = PointUtils.OffsetPoint(pt1, freeSpaceWidth, _facingDirect.Negate());
                pt2 = PointUtils.OffsetPoint(pt2, freeSpaceWidth, _facingDirect.Negate());
                pt3 = PointUtils.OffsetPoint(pt3, freeSpaceWidth, _facingDirect);
                pt4 = PointUtils.OffsetPoint(pt4, freeSpaceWidth, _facingDirect);
            }
            return (pt1, pt2, pt3, pt4);
        }
    }
}
