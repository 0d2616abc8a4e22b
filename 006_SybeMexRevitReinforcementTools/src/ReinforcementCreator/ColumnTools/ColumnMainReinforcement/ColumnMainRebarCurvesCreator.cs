/*
 * Builds the centerline curves of a column's longitudinal bars for one row setting and returns
 * them grouped into sets of like bars. A vertical line spanning twice the column length is placed
 * on the section face, moved to the chosen side and height, and pulled inward by covers and
 * diameters. It is then copied across the row, or rotated around a round section, and cut against
 * the element's solid. Cut pieces may be split into cranked segments and given end offsets and end
 * hooks, then sorted by start height, length, plane and spacing. GetGroupedCurvesBySectionShape
 * drives this, rewriting the section fields for each height segment and recording handled segments
 * in GlobalToolHelper.CheckPts.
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
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SybeMex.Revit.ReinforcementTools.Services;
using SybeMex.Utilities;
using Line = Autodesk.Revit.DB.Line;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnMainReinforcement
{
    /// <summary>
    /// Holds one row's settings, copied once in the constructor, plus section fields that are
    /// rewritten while curves are made. State left by one call, such as _param, _count, _locCurve
    /// and the section fields, stays in place for the next call on the same instance.
    /// </summary>
    public class ColumnMainRebarCurvesCreator
    {
        #region Private Fields

        private readonly Element _element;
        private readonly ColumnDataCollector _elementData;

        // -------------   MainRebarConfigItem  ----------------
        private readonly RebarBarType _mainRebarType;
        /// <summary>
        /// _rowPos picks the crank and hook directions and whether a height segment gets bars at
        /// all; _horPos and _verPos pick the side and the face of the section that the row is
        /// measured from.
        /// </summary>
        private readonly RowPosition _rowPos;
        private readonly HorizontalPosition _horPos;
        private readonly VerticalPosition _verPos;
        /// <summary>
        /// True when the row set also holds a bottom or top protrusion row; in a mixed section the
        /// ordinary Bot or Top rows then give way to it and get no bars.
        /// </summary>
        private readonly bool _botProtrusRowPosExists;
        private readonly bool _topProtrusRowPosExists;

        // -------------   BeamCover model ----------------
        private readonly double _topCover;
        /// <summary>
        /// Together with _topCover, these are measured from the section faces: left and right
        /// covers move bars along the handle direction, top and bottom covers along the facing
        /// direction.
        /// </summary>
        private readonly double _botCover;
        private readonly double _leftCover;
        private readonly double _rightCover;

        // -------------   MainBarRebarConfig model ----------------
        private readonly double _rotate;
        /// <summary>
        /// _horDist is the bar spacing, used only for FromCenter rows. _verDist moves the row
        /// inward from the chosen face, and a negative value replaces the whole cover sum.
        /// </summary>
        private readonly double _horDist;
        private readonly double _verDist;
        /// <summary>
        /// _botOffset and _topOffset are the amounts passed to CurveUtils.LenthenCurve for the
        /// bottom and top ends; for the bar picked by _rebarNr they are shifted by _addOffset.
        /// </summary>
        private readonly double _botOffset;
        private readonly double _topOffset;
        private readonly double _sidesOffset;
        /// <summary>
        /// _anchorTop above zero keeps only cut pieces that reach high enough in the column. In a
        /// single-segment column it also bounds what is kept of the first curve.
        /// </summary>
        private readonly double _anchorTop;
        private readonly double _addOffset;
        /// <summary>
        /// _distFromTop and _distFromBot set how far from each bar end a crank starts. The HorDist
        /// values are the crank's sideways shift, with zero turning that crank off, and the VerDist
        /// values set the height of its inclined part.
        /// </summary>
        private readonly double _distFromTop;
        private readonly double _crankTopHorDist;
        private readonly double _crankTopVerDist;
        private readonly double _distFromBot;
        private readonly double _crankBotHorDist;
        private readonly double _crankBotVerDist;

        /// <summary>
        /// _rotateCornerBars45 turns the crank and hook of the first and last bars of top and
        /// bottom rows onto 45-degree diagonals. _measureFromBarEnd moves end offsets into the
        /// crank step whenever a crank exists.
        /// </summary>
        private readonly bool _rotateCornerBars45;
        private readonly bool _measureFromBarEnd;
        /// <summary>
        /// Chooses which bar end gets the _L1 hook: StartEnd uses the first curve's start, EndStart
        /// the last curve's end, and any other value both ends.
        /// </summary>
        private readonly LayoutDirection _layoutDirection;

        // -------------   AdNotMainBarRebarConfig model ----------------
        private readonly double _L1;
        /// <summary>
        /// Configured bar count. It is not readonly because protrusion rows of a single-segment
        /// column reset it to zero.
        /// </summary>
        private int _count;
        /// <summary>
        /// One-based bar index that takes _addOffset; zero means no bar takes it.
        /// </summary>
        private readonly int _rebarNr;

        // -------------   RoundSection model ----------------
        private SectionShape _sectionType;
        /// <summary>
        /// _normal runs along the column axis. _facingDirect is used for height moves within the
        /// section and _handleDirect for side moves.
        /// </summary>
        private readonly XYZ _normal;
        private readonly XYZ _facingDirect;
        private readonly XYZ _handleDirect;

        // -------------   SectionShape model ----------------
        private double _height;
        /// <summary>
        /// Like _sectionType and _height above, these start from the data collector.
        /// UpdateSectionShapeParametersByCutPoz overwrites them for each height segment, so later
        /// curve building uses that segment's section.
        /// </summary>
        private double _width;
        private double _flangeHeight;
        private double _flangeHeight2;
        private double _flangeWidth;
        private double _flangeWidth2;
        private double _webHeight;
        private double _webHeight2;
        private double _webWidth;

        // -------------   Diametrs ----------------
        private readonly double _mainDiam;
        private readonly double _stirrupDiam;
        private readonly double _stirrupBendDiam;

        // -------------   Temp fields ----------------
        private Solid _originalSolid;
        /// <summary>
        /// Set by GetMainOriginalCurve and read afterwards by the round rotation, the anchor
        /// filter, the crank step and the round crank direction, so those must run after it.
        /// </summary>
        private Curve _locCurve;
        /// <summary>
        /// A fraction of the column length. Zero selects the default face centre; other values come
        /// from UpdateSectionShapeParametersByCutPoz.
        /// </summary>
        private double _param;

        // -------------   RotateCornerBars45 direction ----------------
        private XYZ _botLeftToTopRightDir;
        /// <summary>
        /// Both diagonals are set only when _rotateCornerBars45 is on, inside
        /// GetOriginalCutCurvesWithCrank. GetCrankOrBendDirection reads them, so it must run after
        /// that step.
        /// </summary>
        private XYZ _botRightToTopLeftDir;

        /// <summary>
        /// Width across which a straight row is spread, left in place by the last
        /// GetMultipleOriginalMainCurves call. For FromCenter rows it equals the spacing times the
        /// number of bars minus one.
        /// </summary>
        public double ArrayLength;

        #endregion Private Fields

        #region Ctor

        /// <summary>
        /// Creator main bars
        /// </summary>
        public ColumnMainRebarCurvesCreator(Element element, ColumnDataCollector elementData, ColumnMainBarConfig mainBarConfig,
            ColumnMainItemInConfig rebarConfig, BeamCover covers, RebarBarType mainRebarType,
            RebarBarType stirrupRebarType, bool botCutRowPosExists, bool topCutRowPosExists)
        {
            _element = element;
            _elementData = elementData;

            // -------------   Bar main Config model ----------------
            _mainRebarType = mainRebarType;
            // Row placement comes from the per-row item, while corner rotation and the measuring
            // mode come from the shared main bar config.
            _rowPos = rebarConfig.RowPos;
            _horPos = rebarConfig.HorPos;
            _verPos = rebarConfig.VerPos;
            _botProtrusRowPosExists = botCutRowPosExists;
            _topProtrusRowPosExists = topCutRowPosExists;

            // -------------   BeamCover model ----------------
            _topCover = covers.Top;
            _botCover = covers.Bottom;
            _leftCover = covers.Left;
            _rightCover = covers.Right;

            // -------------   MainBarRebarConfig model ----------------
            _rotate = rebarConfig.Rotate;
            _horDist = rebarConfig.HorDist;
            _verDist = rebarConfig.VerDist;
            _botOffset = rebarConfig.StartOffset;
            _topOffset = rebarConfig.EndOffset;
            _sidesOffset = rebarConfig.SidesOffset;
            _anchorTop = rebarConfig.AnchorTop;
            _addOffset = rebarConfig.AdditionalOffset;
            _distFromTop = rebarConfig.DistFromTop;
            _crankTopHorDist = rebarConfig.CrankTopHorDist;
            _crankTopVerDist = rebarConfig.CrankTopVerDist;
            _distFromBot = rebarConfig.DistFromBot;
            _crankBotHorDist = rebarConfig.CrankBotHorDist;
            _crankBotVerDist = rebarConfig.CrankBotVerDist;

            _rotateCornerBars45 = mainBarConfig.RotateCornerBars45;
            _measureFromBarEnd = mainBarConfig.MeasureFromBarEnd;
            _layoutDirection = rebarConfig.LayoutDirection;

            // -------------   AdNotMainBarRebarConfig model ----------------
            _L1 = rebarConfig.L1;
            _count = rebarConfig.Count;
            _rebarNr = rebarConfig.RebarNr;

            // -------------   RoundSection model ----------------
            _sectionType = _elementData.SectionType;
            _normal = _elementData.Normal;
            _facingDirect = _elementData.FacingDirect;
            _handleDirect = _elementData.HandleDirect;

            // -------------   SectionShape model ----------------
            _height = _elementData.Height;
            _width = _elementData.Width;
            _flangeHeight = _elementData.FlangeHeight;
            _flangeHeight2 = _elementData.FlangeHeight2;
            _flangeWidth = _elementData.FlangeWidth;
            _flangeWidth2 = _elementData.FlangeWidth2;
            _webHeight = _elementData.WebHeight;
            _webHeight2 = _elementData.WebHeight2;
            _webWidth = _elementData.WebWidth;

            // -------------   Diametrs ----------------
            _mainDiam = mainRebarType?.BarModelDiameter ?? 0;
            _stirrupDiam = stirrupRebarType?.BarModelDiameter ?? 0;
            _stirrupBendDiam = stirrupRebarType?.StirrupTieBendDiameter ?? 0;
        }

        #endregion Ctor

        /// <summary>
        /// Returns a line through the section face centre along _normal, reaching one column length
        /// each way. It therefore spans the column wherever the centre lies, and the later solid
        /// cut trims it to the concrete. Any exception yields null.
        /// </summary>
        private Curve GetMainOriginalCurve()
        {
            try
            {
                // Stored in _locCurve as a side effect that later methods depend on.
                _locCurve = _elementData.GetLocationCurve();

                // A nonzero _param samples the face at that fraction of the length, so a height
                // segment with another section gets its own centre.
                var facadeFaceCenterPoint = _param == 0
                    ? _elementData.GetFaceCenterPointByWidthHeight()
                    : _elementData.GetFaceCenterPointByWidthHeightAtParam(_param);

                // Example: for a column 3.0 long, the line runs from 3.0 below the centre point to
                // 3.0 above it, 6.0 in all. A null location curve gives zero offsets,
                // Line.CreateBound throws for the zero-length line, and the method returns null.
                var botPoint = PointUtils.OffsetPoint(facadeFaceCenterPoint, _locCurve?.Length ?? 0, _normal.Negate());
                var topPoint = PointUtils.OffsetPoint(facadeFaceCenterPoint, _locCurve?.Length ?? 0, _normal);
                return Line.CreateBound(botPoint, topPoint);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Moves the face-centre line onto the chosen side or web edge along the handle direction,
        /// and onto the chosen face along the facing direction, before any cover is taken off.
        /// </summary>
        private Curve GetOriginalCurveBySectionType()
        {
            var curve = GetMainOriginalCurve();
            // Left placements move against the handle direction and right placements along it.
            var dir = _handleDirect.Negate();
            var defaultFacingDirect = _facingDirect;
            double offsetValue;
            // Whether the row lies in the web of an L or T profile decides if the side edges come
            // from the web rather than the full width.
            var isPosWeb = IsPosWeb();

            if (_horPos == HorizontalPosition.FromLeft)
            {
                // Example: width 600 and _flangeWidth 200 at a web position give 600/2 - 200 =
                // 100, which stops at the web's edge instead of the outer edge at 300.
                if (isPosWeb)
                {
                    if (_sectionType == SectionShape.LLeft ||
                        _sectionType == SectionShape.TInvertSym ||
                        _sectionType == SectionShape.TInvertNonSym ||
                        _sectionType == SectionShape.LRight180 ||
                        _sectionType == SectionShape.TSym) offsetValue = _width / 2 - _flangeWidth;
                    else if (_sectionType == SectionShape.TNonSym) offsetValue = _width / 2 - _flangeWidth2;
                    else offsetValue = _width / 2;
                }
                else
                {
                    offsetValue = _width / 2;
                }

                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, dir, offsetValue);
            }
            else if (_horPos == HorizontalPosition.FromCenter)
            {
                // FromCenter stays at the middle, except for web positions of shapes with an
                // off-centre web, which move to the web's middle.
                if (isPosWeb)
                {
                    if (_sectionType == SectionShape.LLeft ||
                        _sectionType == SectionShape.LRight180)
                    {
                        dir = _handleDirect;
                        // Example: width 600 and web width 200 give (600 - 200) / 2 = 200. LLeft
                        // and LRight180 move along the handle direction; LRight and LLeft180 move
                        // against it.
                        offsetValue = (_width - _webWidth) / 2;
                    }
                    else if (_sectionType == SectionShape.LRight ||
                             _sectionType == SectionShape.LLeft180) offsetValue = (_width - _webWidth) / 2;
                    else if (_sectionType == SectionShape.TInvertNonSym) offsetValue = _width / 2 - (_flangeWidth + _webWidth / 2);
                    else if (_sectionType == SectionShape.TNonSym) offsetValue = _width / 2 - (_flangeWidth2 + _webWidth / 2);
                    else offsetValue = 0;
                }
                else
                {
                    offsetValue = 0;
                }

                // A zero offset leaves the line at the face centre.
                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, dir, offsetValue);
            }
            else if (_horPos == HorizontalPosition.FromRight)
            {
                // Right placement mirrors the left one, taking the flange width from the other
                // side for the non-symmetric T shapes.
                dir = _handleDirect;
                if (isPosWeb)
                {
                    if (_sectionType == SectionShape.LRight ||
                        _sectionType == SectionShape.TInvertSym ||
                        _sectionType == SectionShape.TNonSym ||
                        _sectionType == SectionShape.LLeft180 ||
                        _sectionType == SectionShape.TSym) offsetValue = _width / 2 - _flangeWidth;
                    else if (_sectionType == SectionShape.TInvertNonSym) offsetValue = _width / 2 - _flangeWidth2;
                    else offsetValue = _width / 2;
                }
                else
                {
                    offsetValue = _width / 2;
                }

                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, dir, offsetValue);
            }
            else if (_horPos == HorizontalPosition.FromLeftByTop)
            {
                // FromLeftByTop uses the left web-edge offsets without consulting IsPosWeb, and
                // keeps the negated handle direction.
                if (_sectionType == SectionShape.LLeft ||
                        _sectionType == SectionShape.TInvertSym ||
                        _sectionType == SectionShape.TInvertNonSym ||
                        _sectionType == SectionShape.LRight180 ||
                        _sectionType == SectionShape.TSym) offsetValue = _width / 2 - _flangeWidth;
                    else if (_sectionType == SectionShape.TNonSym) offsetValue = _width / 2 - _flangeWidth2;
                    else offsetValue = _width / 2;

                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, dir, offsetValue);
            }

            // Top and bottom placements move half the section height to the chosen face. Center
            // stays at mid-height, except on a round section, where it goes to the top of the
            // circle so the cover step and the rotation can place the ring.
            if (_verPos == VerticalPosition.TopCover || _verPos == VerticalPosition.TopStirrup)
            {
                offsetValue = _height / 2;
                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, defaultFacingDirect, offsetValue);
            }
            else if (_verPos == VerticalPosition.Center)
            {
                offsetValue = _sectionType == SectionShape.Round ? _height / 2 : 0;
                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, defaultFacingDirect, offsetValue);
            }
            else if (_verPos == VerticalPosition.BottomCover || _verPos == VerticalPosition.BottomStirrup)
            {
                defaultFacingDirect = _facingDirect.Negate();
                offsetValue = _height / 2;
                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, defaultFacingDirect, offsetValue);
            }
            else if (_verPos == VerticalPosition.SeatTopCover || _verPos == VerticalPosition.SeatTopStirrup)
            {
                // Seat positions sit at the flange's inner face, height/2 - _flangeHeight from the
                // centre; for example, 600 and 200 give 100. The offset is measured downward for
                // LRight, LLeft and TInvertSym and upward for the other shapes.
                if (_sectionType == SectionShape.LRight ||
                    _sectionType == SectionShape.LLeft ||
                    _sectionType == SectionShape.TInvertSym) defaultFacingDirect = _facingDirect.Negate();

                offsetValue = _height / 2 - _flangeHeight;
                curve = CurveShapeGenerator.OffsetCurveByDirection(curve, defaultFacingDirect, offsetValue);
            }

            return curve;
        }

        /// <summary>
        /// Pulls the edge line from GetOriginalCurveBySectionType inward by covers and diameters so
        /// that it becomes the first bar's centerline. FromCenter rows get no side move here.
        /// </summary>
        private Curve GetMainOriginalCurveOffsetByCover()
        {
            var origCurve = GetOriginalCurveBySectionType();
            // Half the stirrup bend diameter, used in place of half the main diameter for
            // positions measured to the stirrup.
            var stirrupBendDiam2X = _stirrupBendDiam / 2;
            var dir = _handleDirect;
            double offsetValue;

            // Example: left cover 30, main diameter 20, stirrup 8 and no side offset give 30 + 10
            // + 8 = 48 inward along the handle direction. A stirrup position with bend diameter 32
            // gives 30 + 8 + 16 = 54.
            if (_horPos == HorizontalPosition.FromLeft || _horPos == HorizontalPosition.FromLeftByTop)
            {
                if (_verPos == VerticalPosition.TopStirrup || _verPos == VerticalPosition.BottomStirrup ||
                    _verPos == VerticalPosition.SeatTopStirrup)
                    offsetValue =
                        _leftCover +
                        _stirrupDiam +
                        stirrupBendDiam2X +
                        _sidesOffset;
                else
                    offsetValue =
                        _leftCover +
                        _mainDiam / 2 +
                        _stirrupDiam +
                        _sidesOffset;

                origCurve = CurveShapeGenerator.OffsetCurveByDirection(origCurve, dir, offsetValue);
            }
            else if (_horPos == HorizontalPosition.FromRight)
            {
                dir = _handleDirect.Negate();
                if (_verPos == VerticalPosition.TopStirrup || _verPos == VerticalPosition.BottomStirrup ||
                    _verPos == VerticalPosition.SeatTopStirrup)
                    offsetValue =
                        _rightCover +
                        _stirrupDiam +
                        stirrupBendDiam2X +
                        _sidesOffset;
                else
                    offsetValue =
                        _rightCover +
                        _mainDiam / 2 +
                        _stirrupDiam +
                        _sidesOffset;

                origCurve = CurveShapeGenerator.OffsetCurveByDirection(origCurve, dir, offsetValue);
            }

            // Vertical moves go along the facing direction for bottom faces and against it for top
            // and seat faces, each time back toward the section's middle.
            dir = _facingDirect;

            if (_verPos == VerticalPosition.TopCover || _verPos == VerticalPosition.SeatTopCover)
            {
                dir = _facingDirect.Negate();
                offsetValue = _verDist < 0 ? _verDist : 
                    _topCover 
                    + _verDist 
                    + _mainDiam / 2;
            }
            else if (_verPos == VerticalPosition.TopStirrup || _verPos == VerticalPosition.SeatTopStirrup)
            {
                dir = _facingDirect.Negate();
                offsetValue = _verDist < 0 ? _verDist : 
                    _topCover 
                    + _verDist 
                    + _mainDiam / 2 
                    + _stirrupDiam;
            }
            else if (_verPos == VerticalPosition.BottomCover)
            {
                offsetValue = _verDist < 0 ? _verDist : 
                    _botCover 
                    + _verDist 
                    + _mainDiam / 2;
            }
            else if (_verPos == VerticalPosition.BottomStirrup)
            {
                offsetValue = _verDist < 0 ? _verDist : 
                    _botCover 
                    + _verDist 
                    + _mainDiam / 2 
                    + _stirrupDiam;
            }
            else if (_sectionType == SectionShape.Round)
            {
                // Round sections were moved to the top of the circle, so this pulls the bar in by
                // the cover and diameters to its ring radius.
                dir = _facingDirect.Negate();
                offsetValue =
                    _topCover +
                    _mainDiam / 2 +
                    _stirrupDiam;
            }
            else
            {
                // Other Center placements move by _verDist alone, along the facing direction.
                offsetValue = _verDist;
            }

            origCurve = CurveShapeGenerator.OffsetCurveByDirection(origCurve, dir, offsetValue);

            return origCurve;
        }

        /// <summary>
        /// Получить оригинальные кривые для осевых арматурных стержней с расчетом их количества и с учетом рассчитанного вылета.
        /// </summary>
        /// <param name="count">Кол-во стержней</param>
        private List<Curve> GetMultipleOriginalMainCurves(int count)
        {
            // This call also sets _locCurve through GetMainOriginalCurve; the round branch below
            // reads it.
            var mainOriginalCurve = GetMainOriginalCurveOffsetByCover();

            // A count of zero or less returns this empty list.
            var multipleCurves = new List<Curve>();

            //  Получить кривые на различное расстояние на основе количества арматурных стерженей
            if (count > 0)
            {
                if (_sectionType == SectionShape.Round)
                    for (var i = 0; i < count; i++)
                    {
                        // Angles are in degrees. Example: with 8 bars and _rotate 0, bar 0 gets
                        // 360, a full turn back to its own place, and bar 1 gets 315, which puts
                        // it 45 degrees from bar 0.
                        var angle = 360 - 360.0 / count * i + _rotate;

                        var point = _locCurve.GetEndPoint(0);
                        // The rotation turns about _normal through the location curve's start
                        // point, so the copies form a ring around that point.
                        var transform = Transform.CreateRotationAtPoint(_normal, (-angle) * Math.PI / 180, point);

                        var transformedCurve = mainOriginalCurve.CreateTransformed(transform);
                        multipleCurves.Add(transformedCurve);
                    }
                else
                {
                    // Bars in the web spread across the web width; all other bars spread across
                    // the full width.
                    if(IsPosWeb() || _horPos == HorizontalPosition.FromLeftByTop)
                    {
                        // Example: width 600, covers 30 and 30, main diameter 20, stirrup 8 and no
                        // side offset give 600 - 60 - 20 - 16 = 504 between the outer bar centres.
                        if (_verPos == VerticalPosition.TopStirrup || _verPos == VerticalPosition.BottomStirrup ||
                            _verPos == VerticalPosition.SeatTopStirrup)
                            //  Расстановка арматуры по ширине при H-Center
                            ArrayLength =
                             _webWidth
                             - _leftCover
                             - _rightCover
                             - 2 * _stirrupDiam
                             - _stirrupBendDiam
                             - 2 * _sidesOffset;
                        else
                            //  Расстановка арматуры по ширине при H-Center
                            ArrayLength =
                            _webWidth
                            - _leftCover
                            - _rightCover
                            - _mainDiam
                            - 2 * _stirrupDiam
                            - 2 * _sidesOffset;
                    }
                    else if (_verPos == VerticalPosition.TopStirrup || _verPos == VerticalPosition.BottomStirrup ||
                        _verPos == VerticalPosition.SeatTopStirrup)
                        //  Расстановка арматуры по ширине при H-Center
                        ArrayLength =
                            _width
                            - _leftCover
                            - _rightCover
                            - 2 * _stirrupDiam
                            - _stirrupBendDiam
                            - 2 * _sidesOffset;
                    else
                        //  Расстановка арматуры по ширине при H-Center
                        ArrayLength =
                        _width
                        - _leftCover
                        - _rightCover
                        - _mainDiam
                        - 2 * _stirrupDiam
                        - 2 * _sidesOffset;

                    // The row spreads from the first bar's side toward the other side: along the
                    // handle direction from the left, and against it from the right.
                    var dir = _handleDirect;
                    if (_horPos == HorizontalPosition.FromRight) dir = _handleDirect.Negate();
                    if (_horPos == HorizontalPosition.FromCenter)
                    {
                        // Example: 4 bars at _horDist 100 give an ArrayLength of 300 and a shift
                        // of 150 against the handle direction, centring the row. 2 bars give 100
                        // and 50.
                        ArrayLength = count > 2 ? _horDist * (count - 1) : _horDist;

                        var delta = count > 2 ? _horDist * (count - 1) / 2 : _horDist / 2;
                        mainOriginalCurve =
                            CurveShapeGenerator.OffsetCurveByDirection(mainOriginalCurve, _handleDirect.Negate(), delta);
                    }

                    // A lone bar, or a centred row with zero spacing, yields one curve rather than
                    // several copies stacked in the same place.
                    if (count == 1 || (_horPos == HorizontalPosition.FromCenter && _horDist == 0))
                    {
                        multipleCurves.Add(mainOriginalCurve);
                    }
                    else
                    {
                        // One curve is made for each offset that CurveShapeGenerator.RangeByCount
                        // returns over ArrayLength, each measured from the first bar along dir.
                        foreach (var offset in CurveShapeGenerator.RangeByCount(ArrayLength, count).ToList())
                        {
                            var transCurve = CurveShapeGenerator.OffsetCurveByDirection(mainOriginalCurve, dir, offset);
                            multipleCurves.Add(transCurve);
                        }
                    }
                }
            }

            return multipleCurves;
        }

        /// <summary>
        /// Получить оригинальные кривые для осевых арматурных стержней с расчетом их количества и с учетом рассчитанного вылета + выполнить "обрезание" по обрезам
        /// </summary>
        /// <param name="count">Кол-во стержней</param>
        private List<List<RebarCurve>> GetRebarCurvesCutBySolid(int count)
        {
            // сначала получим оригинальные кривые всей длины

            var originalCurves = GetMultipleOriginalMainCurves(count);

            // Отсетим все кривые, чтобы их длина соотвествовала длине элемента и коллиниарно ей соответствовала
            var multipleCurves = new List<List<RebarCurve>>();
            // The solid is kept in a field. Cutting can split one line into several pieces, and
            // each piece becomes its own bar list holding one RebarCurve.
            _originalSolid = _elementData.GetInstanceSolid();

            foreach (var origCurve in originalCurves)
                try
                {
                    // IntersectWithCurve returns the parts of the line that lie inside the solid.
                    var curves = _originalSolid.IntersectWithCurve(origCurve, null);

                    foreach (var curve in curves)
                    {
                        // Если в конфигурации арматуры задано anchorTop > 0, значит стержень полностью анкерится в верх и ему необходимо вытянуть длину от торца железобетонного элемента
                        //      к торцу защитного слоя, так как позволяет точка пересечения
                        if(_anchorTop > 0)
                        {
                            // Only pieces whose top reaches 75% of the column length above its
                            // base are kept. For a column from Z 0 to 3.0, a piece ending at 2.4
                            // (0.8) is kept and one ending at 2.0 (about 0.67) is dropped.
                            var maxVal = Math.Round(curve.GetEndPoint(1).Z, 4);
                            var lenCurve = Math.Round(_locCurve.Length, 4);
                            var startPoint = Math.Round(_locCurve.GetEndPoint(0).Z, 4);
                            var midLenCurve = (maxVal - startPoint) / lenCurve;
                            if(midLenCurve >= 0.75)
                                multipleCurves.Add(new List<RebarCurve>()
                                {
                                    new RebarCurve()
                                    {
                                        Curve = curve
                                    }
                                });
                        }
                        else
                            multipleCurves.Add(new List<RebarCurve>()
                            {
                                new RebarCurve()
                                {
                                    Curve = curve
                                }
                            });
                    }

                    // _rebarNr counts from 1, so bar 3 matches index 2; both _addOffset and
                    // _rebarNr must be nonzero.
                    var isAfterRebNr = _addOffset != 0 && _rebarNr != 0 && _rebarNr - 1 == originalCurves.IndexOf(origCurve);

                    // The flag goes on the first curve of the last list added so far.
                    if (multipleCurves.Any())
                        multipleCurves.Last()[0].AddOffset = isAfterRebNr;
                }
                catch (Exception)
                {
                    // When cutting throws, the whole uncut line is kept as one bar.
                    multipleCurves.Add(new List<RebarCurve>()
                    {
                        new RebarCurve()
                        {
                            Curve = origCurve
                        }
                    });
                }

            return multipleCurves;
        }

        private List<List<RebarCurve>> GetOriginalCutCurvesWithCrank(int count)
        {
            var originallyCutCurves = GetRebarCurvesCutBySolid(count);

            // Marks the first and last bar lists; a single list is marked first only.
            for (var i = 0; i < originallyCutCurves.Count; i++)
            {
                if (i == 0) originallyCutCurves[i][0].IsFirst = true;
                else if (i == originallyCutCurves.Count - 1) originallyCutCurves[i][0].IsLast = true;
            }

            // ------------ Повернуть стержни (карнизные) в угловых столбца -----------
            if (_rotateCornerBars45)
            {
                // The two corner diagonals are the facing direction turned by -45 and +45 degrees
                // about _normal.
                var locCurveDir = Line.CreateUnbound(_locCurve.GetEndPoint(0), _facingDirect);
                _botLeftToTopRightDir = CurveShapeGenerator.GetRotatedDirection(_normal, locCurveDir, -45.0);
                _botRightToTopLeftDir = CurveShapeGenerator.GetRotatedDirection(_normal, locCurveDir, 45.0);
            }

            // ------------ Вычислить координаты и создать кривые для кранка -----------
            if (!_crankTopHorDist.IsZero() || !_crankBotHorDist.IsZero())
            {
                // Declared outside the loop and cleared for each bar, so a bar whose segment is
                // outside the top or bottom band gets no crank points.
                XYZ startPtTop = null, midPtTop = null, endPtTop = null;
                XYZ startPtBot = null, midPtBot = null, endPtBot = null;
                for (int i = 0; i < originallyCutCurves.Count; i++)
                {
                    startPtTop = midPtTop = endPtTop = null;
                    startPtBot = midPtBot = endPtBot = null;
                    XYZ startPtOrig, endPtOrig;
                    double locCurveLenth, locCurveMinZ, curveTopPercOfTotalLength;
                    bool isFirst, isLast;
                    XYZ crankDirection;
                    RebarCurve topRebarCurve = null;
                    RebarCurve botRebarCurve = null;
                    RebarCurve remTopRebarCurve = null;
                    RebarCurve remBotRebarCurve = null;
                    RebarCurve remMidRebarCurve = null;

                    // если измерение от конца стержня
                    if (_measureFromBarEnd)
                    {
                        // With _measureFromBarEnd, offsets are applied here to the whole cut line
                        // before crank points are taken from its ends.
                        // GetGroupedCurvesBySectionShape then skips them.
                        var isAfterRebNr = originallyCutCurves[i][0].AddOffset;

                        // For the flagged bar, the top offset drops by _addOffset and the bottom
                        // offset grows by it. Example: offsets of 50 and 50 with _addOffset 20
                        // become 30 at the top and 70 at the bottom.
                        var topOffset = isAfterRebNr ? _topOffset - _addOffset : _topOffset;
                        var botOffset = isAfterRebNr ? _botOffset + _addOffset : _botOffset;

                        // Anchored bars change only the top end; all other bars get both ends
                        // changed by the negated offsets.
                        if (_anchorTop > 0)
                            // удлинить кривую по направлению обхода по оси
                            originallyCutCurves[i][0].Curve =
                                CurveUtils.LenthenCurve(originallyCutCurves[i][0].Curve, default, topOffset);
                        else
                            // удлинить кривую по направлению обхода по оси
                            originallyCutCurves[i][0].Curve =
                                CurveUtils.LenthenCurve(originallyCutCurves[i][0].Curve, -botOffset, -topOffset);
                    }

                    startPtOrig = originallyCutCurves[i][0].Curve.GetEndPoint(0); // Нижняя точка
                    endPtOrig = originallyCutCurves[i][0].Curve.GetEndPoint(1); // Верхняя точка

                    // endPtOrigZ holds the bottom end's rounded height and startPtOrigZ the top
                    // end's.
                    var endPtOrigZ = Math.Round(startPtOrig.Z, 4);
                    var startPtOrigZ = Math.Round(endPtOrig.Z, 4);

                    locCurveLenth = Math.Round(_locCurve.Length, 4);
                    locCurveMinZ = Math.Round(_locCurve.GetEndPoint(0).Z, 4);

                    // Both heights become fractions of the column length measured from its base.
                    // Example: base 0, length 3.0 and a bar from 0.3 to 2.7 give 0.1 and 0.9, so
                    // both cranks apply.
                    curveTopPercOfTotalLength = (startPtOrigZ - locCurveMinZ) / locCurveLenth;
                    var curveBotPercOfTotalLength = (endPtOrigZ - locCurveMinZ) / locCurveLenth;

                    isFirst = originallyCutCurves[i][0].IsFirst;
                    isLast = originallyCutCurves[i][0].IsLast;

                    // Round sections crank along the line between the bar and the column axis;
                    // other sections use the row's direction from GetCrankOrBendDirection.
                    crankDirection =
                        _sectionType == SectionShape.Round
                            ? GetCrankOrBentDirectionForRoundSection(originallyCutCurves[i][0].Curve)
                            : GetCrankOrBendDirection(isFirst, isLast);

                    // -------------   Верхний кранк ----------------
                    if (curveTopPercOfTotalLength >= 0.85 && !_crankTopHorDist.IsZero())
                    {
                        // Example: top at 3.0, _distFromTop 0.5, _crankTopVerDist 0.1,
                        // _crankTopHorDist 0.05. midPtTop lies 0.5 below the top, startPtTop 0.05
                        // aside at the top, and endPtTop 0.4 below startPtTop. The incline from
                        // midPtTop to endPtTop rises 0.1 while moving 0.05 aside.
                        midPtTop = PointUtils.OffsetPoint(endPtOrig, _distFromTop, _normal.Negate());
                        startPtTop = PointUtils.OffsetPoint(endPtOrig, _crankTopHorDist, crankDirection);
                        endPtTop = PointUtils.OffsetPoint(startPtTop, _distFromTop - _crankTopVerDist, _normal.Negate());
                    }

                    // -------------   Нижний кранк ----------------
                    if (curveBotPercOfTotalLength <= 0.15 && !_crankBotHorDist.IsZero())
                    {
                        // The bottom crank mirrors the top one, working upward from the bottom
                        // end.
                        midPtBot = PointUtils.OffsetPoint(startPtOrig, _distFromBot, _normal);
                        startPtBot = PointUtils.OffsetPoint(startPtOrig, _crankBotHorDist, crankDirection);
                        endPtBot = PointUtils.OffsetPoint(startPtBot, _distFromBot - _crankBotVerDist, _normal);
                    }

                    // -------------   Создать части стержня для кранков ----------------
                    topRebarCurve = null;
                    botRebarCurve = null;
                    remTopRebarCurve = null;
                    remBotRebarCurve = null;
                    remMidRebarCurve = null;

                    // With both cranks, the bar becomes, from the bottom: shifted bottom leg,
                    // lower incline, straight middle, upper incline, shifted top leg.
                    if (midPtTop != null && startPtBot != null)
                    {
                        // The legs are built inside try because Line.CreateBound throws for lines
                        // that are too short. For example, when _distFromBot equals
                        // _crankBotVerDist the leg has zero length and is left out.
                        try
                        {
                            topRebarCurve = new RebarCurve
                            {
                                Curve = Line.CreateBound(startPtBot, endPtBot),
                                IsFirst = isFirst,
                                IsLast = isLast
                            };
                        }
                        catch
                        {
                            // ignored
                        }

                        remMidRebarCurve = new RebarCurve
                        {
                            Curve = Line.CreateBound(midPtTop, endPtTop),
                            IsFirst = isFirst,
                            IsLast = isLast
                        };

                        remBotRebarCurve = new RebarCurve
                        {
                            Curve = Line.CreateBound(endPtBot, midPtBot),
                            IsFirst = isFirst,
                            IsLast = isLast
                        };

                        // The top leg carries the cut line's AddOffset flag.
                        try
                        {
                            botRebarCurve = new RebarCurve
                            {
                                Curve = Line.CreateBound(endPtTop, startPtTop),
                                AddOffset = originallyCutCurves[i][0].AddOffset,
                                IsFirst = isFirst,
                                IsLast = isLast
                            };
                        }
                        catch
                        {
                            // ignored
                        }

                        remTopRebarCurve = new RebarCurve
                        {
                            Curve = Line.CreateBound(midPtBot, midPtTop),
                            IsFirst = isFirst,
                            IsLast = isLast
                        };

                        // The list is rebuilt from bottom to top. A leg no longer than a third of
                        // the main bar's standard bend diameter is dropped.
                        originallyCutCurves[i].Clear();
                        if (topRebarCurve != null && topRebarCurve.Curve.Length >
                            _mainRebarType.StandardBendDiameter / 3.0) originallyCutCurves[i].Add(topRebarCurve);

                        originallyCutCurves[i].Add(remBotRebarCurve);
                        originallyCutCurves[i].Add(remTopRebarCurve);
                        originallyCutCurves[i].Add(remMidRebarCurve);

                        if (botRebarCurve != null && botRebarCurve.Curve.Length >
                            _mainRebarType.StandardBendDiameter / 3.0) originallyCutCurves[i].Add(botRebarCurve);
                    }
                    else if (midPtTop != null)
                    {
                        // Top crank only: a straight part from the bottom end up to midPtTop, then
                        // the incline, then the top leg.
                        remMidRebarCurve = new RebarCurve
                        {
                            Curve = Line.CreateBound(midPtTop, endPtTop),
                            IsFirst = isFirst,
                            IsLast = isLast
                        };

                        try
                        {
                            botRebarCurve = new RebarCurve
                            {
                                Curve = Line.CreateBound(endPtTop, startPtTop),
                                AddOffset = originallyCutCurves[i][0].AddOffset,
                                IsFirst = isFirst,
                                IsLast = isLast
                            };
                        }
                        catch
                        {
                            // ignored
                        }

                        remTopRebarCurve = new RebarCurve
                        {
                            Curve = Line.CreateBound(startPtOrig, midPtTop),
                            IsFirst = isFirst,
                            IsLast = isLast
                        };

                        originallyCutCurves[i].Clear();
                        originallyCutCurves[i].Add(remTopRebarCurve);

                        originallyCutCurves[i].Add(remMidRebarCurve);
                        if (botRebarCurve != null && botRebarCurve.Curve.Length >
                            _mainRebarType.StandardBendDiameter / 3.0) originallyCutCurves[i].Add(botRebarCurve);
                    }

                    else if (startPtBot != null)
                    {
                        // Bottom crank only: the bottom leg, the incline, then a straight part
                        // from midPtBot up to the top end, which carries the AddOffset flag.
                        try
                        {
                            topRebarCurve = new RebarCurve
                            {
                                Curve = Line.CreateBound(startPtBot, endPtBot),
                                IsFirst = isFirst,
                                IsLast = isLast
                            };
                        }
                        catch
                        {
                            // ignored
                        }

                        remMidRebarCurve = new RebarCurve
                        {
                            Curve = Line.CreateBound(midPtBot, endPtOrig),
                            AddOffset = originallyCutCurves[i][0].AddOffset,
                            IsFirst = isFirst,
                            IsLast = isLast
                        };

                        remBotRebarCurve = new RebarCurve
                        {
                            Curve = Line.CreateBound(endPtBot, midPtBot),
                            IsFirst = isFirst,
                            IsLast = isLast
                        };

                        originallyCutCurves[i].Clear();
                        if (topRebarCurve != null && topRebarCurve.Curve.Length >
                            _mainRebarType.StandardBendDiameter / 3.0) originallyCutCurves[i].Add(topRebarCurve);

                        originallyCutCurves[i].Add(remBotRebarCurve);
                        originallyCutCurves[i].Add(remMidRebarCurve);
                    }
                }
            }

            return originallyCutCurves;
        }

        /// <summary>
        /// Runs the same steps as GetRebarCurvesGrouped but on plain curves through
        /// CurveShapeGenerator, so the first, last and AddOffset flags are dropped. Used for the
        /// 8-bar layout and for the single-group path.
        /// </summary>
        private List<List<List<Curve>>> GetMainBarMultipleCurvesGrouped(int count)
        {
            var originalCurves = GetOriginalCutCurvesWithCrank(count);
            var multiOriginalCurves = new List<List<Curve>>();

            for (var i = 0; i < originalCurves.Count; i++)
            {
                var curves = new List<Curve>();
                for (var j = 0; j < originalCurves[i].Count; j++)
                    curves.Add(originalCurves[i][j].Curve);
                multiOriginalCurves.Add(curves);
            }

            // Groups first by start height. Round sections stop there; other sections are split
            // further by length, plane and spacing.
            var groupedByCoordCurvesList = CurveShapeGenerator.GetCurvesGroupByCoord(multiOriginalCurves, false);

            if (_sectionType == SectionShape.Round) return groupedByCoordCurvesList;

            return CurveShapeGenerator.GetCurvesGroupByDistance(
                CurveShapeGenerator.GetCurvesGroupByCurvesPlane(
                    CurveShapeGenerator.GetColumnCurvesGroupByLength(
                        groupedByCoordCurvesList, false)), 0d);
        }

        /// <summary>
        /// Groups flagged RebarCurve lists with this class's own grouping methods, so IsFirst,
        /// IsLast and AddOffset carry through to GetGroupedCurvesBySectionShape.
        /// </summary>
        private List<List<List<RebarCurve>>> GetRebarCurvesGrouped(int count)
        {
            var originalCutCurves = GetOriginalCutCurvesWithCrank(count);

            var groupedByCoordCurvesList = GetCurvesGroupByCoord(originalCutCurves, false);

            if (_sectionType == SectionShape.Round) return groupedByCoordCurvesList;

            var groupedByLengthCurvesList = GetColumnCurvesGroupByLength(groupedByCoordCurvesList);
            var groupedByCurvesPlaneCurvesList = GetCurvesGroupByCurvesPlane(groupedByLengthCurvesList);
            return GetCurvesGroupByDistance(groupedByCurvesPlaneCurvesList);
        }

        #region Curves grouping

        /// <summary>
        /// Returns groups of bars, each bar a list of joined curves, after end offsets and hooks,
        /// with each group holding bars of like shape.
        /// </summary>
        public List<List<List<Curve>>> GetGroupedCurvesBySectionShape()
        {
            // An 8-bar layout finds the height segments; the count chosen per segment is used when
            // the real bars are made.
            var count = 8;

            var multiOriginalCurves = GetMainBarMultipleCurvesGrouped(count);
            var multipleCurves = new List<List<List<Curve>>>();

            // More than one group is handled segment by segment; a single group treats the column
            // as one piece.
            if (multiOriginalCurves.Count > 1)
                for (var i = 0; i < multiOriginalCurves.Count; i++)
                {
                    // Heights of the group's first curve, rounded to 7 places, identify the
                    // segment. New bars are matched to it below by their mid and top heights.
                    var checkZMin = Math.Round(multiOriginalCurves[i][0][0].GetEndPoint(0).Z, 7);
                    var checkZMid = Math.Round(CurveUtils.GetMiddlePointOfCurve(multiOriginalCurves[i][0][0]).Z, 7);
                    var checkZMax = Math.Round(multiOriginalCurves[i][0][0].GetEndPoint(1).Z, 7);

                    var posName = PositionName.Undefined;

                    if(_rowPos == RowPosition.Bot1 || 
                       _rowPos == RowPosition.Bot2 || 
                       _rowPos == RowPosition.Bot3 ||
                       _rowPos == RowPosition.BotProtrusion)
                    {
                        posName = PositionName.Bottom;
                    }
                    else if (_rowPos == RowPosition.Top1 || 
                       _rowPos == RowPosition.Top2 || 
                       _rowPos == RowPosition.Top3 ||
                       _rowPos == RowPosition.TopProtrusion)
                    {
                        posName = PositionName.Top;
                    }

                    var checkPt = new ColumnCheckPoint()
                    {
                        MidPtZ = checkZMid,
                        Pos = posName,
                        HorOffset = _horDist,
                        VerOffset = _verDist,
                        SideOffset = _sidesOffset
                    };

                    // Called before the duplicate check, so the section fields and _param change
                    // to this segment's section even when the segment is then skipped.
                    var isRemakeSectionShapeParameters = UpdateSectionShapeParametersByCutPoz(
                        checkZMin,
                        checkZMid,
                        checkZMax, 
                        posName);

                    // GlobalToolHelper.CheckPts is held outside this instance. A segment already
                    // recorded with the same row side, mid height and offsets is not built again.
                    if (!GlobalToolHelper.CheckPts.Exists(x =>
                            x.Pos == checkPt.Pos &&
                            x.MidPtZ == checkPt.MidPtZ &&
                            x.HorOffset == checkPt.HorOffset &&
                            x.VerOffset == checkPt.VerOffset &&
                            x.SideOffset == checkPt.SideOffset))
                    {
                        // L and T profiles: protrusion rows always get bars. Ordinary Bot or Top
                        // rows get bars only where the segment's section is mixed and no
                        // protrusion row exists for that side.
                        if (_sectionType == SectionShape.LLeft ||
                            _sectionType == SectionShape.LLeft180 ||
                            _sectionType == SectionShape.LRight ||
                            _sectionType == SectionShape.LRight180 ||
                            _sectionType == SectionShape.TInvertSym ||
                            _sectionType == SectionShape.TSym)
                        {
                            if (_rowPos == RowPosition.BotProtrusion)
                            {
                                count = _count;
                                GlobalToolHelper.CheckPts.Add(checkPt);
                            }
                            else if (_rowPos == RowPosition.TopProtrusion)
                            {
                                count = _count;
                                GlobalToolHelper.CheckPts.Add(checkPt);
                            }
                            else if (_rowPos == RowPosition.Bot1 || _rowPos == RowPosition.Bot2 || _rowPos == RowPosition.Bot3)
                            {
                                if (isRemakeSectionShapeParameters)
                                {
                                    if(_botProtrusRowPosExists)
                                    {
                                        count = 0;
                                    }
                                    else
                                    {
                                        count = _count;
                                        GlobalToolHelper.CheckPts.Add(checkPt);
                                    }
                                }
                                else
                                {
                                    count = 0;
                                }
                            } 
                            else if (_rowPos == RowPosition.Top1 || _rowPos == RowPosition.Top2 || _rowPos == RowPosition.Top3)
                            {
                                if (isRemakeSectionShapeParameters)
                                {
                                    if (_topProtrusRowPosExists)
                                    {
                                        count = 0;
                                    }
                                    else
                                    {
                                        count = _count;
                                        GlobalToolHelper.CheckPts.Add(checkPt);
                                    }
                                }
                                else
                                {
                                    count = 0;
                                }
                            }
                        }
                        else if (_sectionType == SectionShape.Rect)
                        {
                            // Rectangular segments give ordinary rows the configured count and
                            // protrusion rows none; every other shape gets none. A segment is
                            // recorded only when it gets bars.
                            if (_rowPos == RowPosition.BotProtrusion || _rowPos == RowPosition.TopProtrusion)
                            {
                                count = 0;
                            }
                            else
                            {
                                count = _count;
                                GlobalToolHelper.CheckPts.Add(checkPt);
                            }
                        }
                        else
                        {
                            count = 0;
                        }

                        // Bars are made again with the chosen count and the section as just
                        // updated; a count of 0 yields no curves.
                        var multiCurves = GetRebarCurvesGrouped(count);

                        foreach (var curvesList in multiCurves)
                        {
                            var checkZfMin = CurveUtils.GetMiddlePointOfCurve(curvesList[0][0].Curve);
                            var checkZfMax = curvesList[0][0].Curve.GetEndPoint(1);
                            var checkZfMinZ = Math.Round(checkZfMin.Z, 7);
                            var checkZfMaxZ = Math.Round(checkZfMax.Z, 7);

                            // Keeps only groups whose first bar's mid and top heights match this
                            // segment, dropping the bars of other segments made in this run.
                            if (checkZfMinZ != checkZMid || checkZfMaxZ != checkZMax) continue;
                            {
                                var barCurves = new List<List<Curve>>();
                                for (var j = 0; j < curvesList.Count; j++)
                                {
                                    var index = curvesList[j].Count - 1;

                                    // End offsets are applied here unless the crank step already
                                    // applied them, which happens when _measureFromBarEnd is set
                                    // and a crank exists.
                                    if (_measureFromBarEnd && _crankTopHorDist.IsZero() && _crankBotHorDist.IsZero() ||
                                        !_measureFromBarEnd)
                                    {
                                        var isAfterRebNr = curvesList[j][0].AddOffset;

                                        var topOffset = isAfterRebNr ? _topOffset - _addOffset : _topOffset;
                                        var botOffset = isAfterRebNr ? _botOffset + _addOffset : _botOffset;

                                        if (_anchorTop > 0)
                                        {
                                            // With several curves only the last curve's end moves,
                                            // so the crank shape below it stays in place.
                                            if (curvesList[j].Count > 1)
                                                curvesList[j][index].Curve = CurveUtils.LenthenCurve(curvesList[j][index].Curve, default, topOffset);
                                            else
                                                curvesList[j][0].Curve =
                                                    CurveUtils.LenthenCurve(curvesList[j][0].Curve, default, topOffset);
                                        }
                                        else if (curvesList[j].Count > 1)
                                        {
                                            // The first curve's start and the last curve's end
                                            // take the offsets; inner segments keep their lengths.
                                            curvesList[j][0].Curve =
                                                CurveUtils.LenthenCurve(curvesList[j][0].Curve, -botOffset, default);
                                            curvesList[j][index].Curve =
                                                CurveUtils.LenthenCurve(curvesList[j][index].Curve, default, -topOffset);
                                        }
                                        else
                                        {
                                            curvesList[j][0].Curve =
                                                CurveUtils.LenthenCurve(curvesList[j][0].Curve, -botOffset, -topOffset);
                                        }
                                    }

                                    var barCurve = new List<Curve>();
                                    curvesList[j].ForEach(x => barCurve.Add(x.Curve));
                                    barCurves.Add(barCurve);

                                    // ---------  Если указан контур торца арматурного стержня ("Загиб под углом, У1") то обновляем кривую

                                    var isFirst = curvesList[j][0].IsFirst;
                                    var isLast = curvesList[j][0].IsLast;

                                    // GetBendCurvesAtEnd inserts into the list it receives, and
                                    // that list is already in barCurves, so the hook appears there
                                    // even though the returned reference is not stored.
                                    barCurve = GetBendCurvesAtEnd(barCurve, isFirst, isLast);
                                }

                                multipleCurves.Add(barCurves);
                            }
                        }
                    }
                }
            else
            {
                // Single-group path: protrusion rows get no bars, and the field itself is reset to
                // zero.
                if (_rowPos == RowPosition.BotProtrusion || _rowPos == RowPosition.TopProtrusion)
                {
                    _count = 0; // колл-во стержней = 0
                }

                // With a configured count of 8 the first layout is reused; otherwise the layout is
                // made again.
                multipleCurves = (_count == count)
                    ? multiOriginalCurves
                    : GetMainBarMultipleCurvesGrouped(_count);

                foreach (var curves in multipleCurves)
                    for (var i = 0; i < curves.Count; i++)
                    {
                        var index = curves[i].Count - 1;

                        if (_measureFromBarEnd && _crankTopHorDist.IsZero() && _crankBotHorDist.IsZero() ||
                            !_measureFromBarEnd)
                        {
                            // Here the _rebarNr match uses the bar's index within its group, not
                            // within the whole row.
                            var topOffset = _addOffset != 0
                                            && _rebarNr != 0
                                            && _rebarNr - 1 == i
                                ? _topOffset - _addOffset
                                : _topOffset;

                            var botOffset = _addOffset != 0
                                            && _rebarNr != 0
                                            && _rebarNr - 1 == i
                                ? _botOffset + _addOffset
                                : _botOffset;

                            if (_anchorTop > 0)
                            {
                                // lenCurve is the first curve's length beyond _anchorTop, or 0
                                // when the curve is no longer than that. Example: 3.0 with
                                // _anchorTop 0.8 gives 2.2, which is passed negated for the start
                                // end.
                                var lenCurve = curves[i][0].Length > _anchorTop ? curves[i][0].Length - _anchorTop : 0;

                                if (curves[i].Count > 1)
                                {
                                    curves[i][0] = CurveUtils.LenthenCurve(curves[i][0], -lenCurve, default);
                                    curves[i][index] = CurveUtils.LenthenCurve(curves[i][index], default, topOffset);
                                }
                                else
                                    curves[i][0] = CurveUtils.LenthenCurve(curves[i][0], -lenCurve, topOffset);
                            }
                            else if (curves[i].Count > 1)
                            {
                                curves[i][0] = CurveUtils.LenthenCurve(curves[i][0], -botOffset, default);
                                curves[i][index] = CurveUtils.LenthenCurve(curves[i][index], default, -topOffset);
                            }
                            else
                            {
                                var curve = CurveUtils.LenthenCurve(curves[i][0], -botOffset, -topOffset);
                                curves[i][0] = curve;
                            }
                        }

                        // ---------  Если указан контур торца арматурного стержня ("Загиб под углом, У1") то обновляем кривую
                        var isFirst = i == 0;
                        // First and last are decided by index within the group.
                        var isLast = i == curves.Count - 1;
                        curves[i] = GetBendCurvesAtEnd(curves[i], isFirst, isLast);
                    }
            }

            // Offsets, hooks and cranks can make bars in one group differ, so the result is
            // flattened and grouped again.
            if (!_addOffset.IsZero() || !_L1.IsZero() || !_crankTopHorDist.IsZero() || !_crankBotHorDist.IsZero())
                return GetGroupedCurves(multipleCurves);
            return multipleCurves;
        }


        /// <summary>
        /// Определить находится ли позиция профиля на стенке для корректной работы напрвления кранка при измерении от конца арматурного стержня
        /// </summary>
        private bool IsPosWeb()
        {
            // Shapes not listed below stay false.
            var isPosWeb = false;
           
            // Top placements compare _verDist with _webHeight for LLeft, LRight and TInvertSym,
            // and with _flangeHeight for their 180 and TSym counterparts.
            if (_verPos == VerticalPosition.TopCover || _verPos == VerticalPosition.TopStirrup)
            {
                if (_sectionType == SectionShape.LLeft ||
                    _sectionType == SectionShape.LRight ||
                    _sectionType == SectionShape.TInvertSym)
                {
                    isPosWeb = _verDist <= _webHeight;
                }
                else if (_sectionType == SectionShape.LLeft180 ||
                         _sectionType == SectionShape.LRight180 ||
                         _sectionType == SectionShape.TSym)
                {
                    isPosWeb = _verDist >= _flangeHeight;
                }
                else if (_sectionType == SectionShape.TInvertNonSym)
                {
                    // Non-symmetric T shapes use the smaller of their two heights.
                    var depthMin = _webHeight <= _webHeight2 ? _webHeight : _webHeight2;
                    isPosWeb = _verDist <= depthMin;
                }
                else if (_sectionType == SectionShape.TNonSym)
                {
                    var depthMin = _flangeHeight <= _flangeHeight2 ? _flangeHeight : _flangeHeight2;
                    isPosWeb = _verDist >= depthMin;
                }
            }
            else if (_verPos == VerticalPosition.Center)
            {
                if (_sectionType == SectionShape.LLeft ||
                    _sectionType == SectionShape.LRight ||
                    _sectionType == SectionShape.TInvertSym)
                {
                    // Center placements measure from mid-height. Example: height 600, _verDist 0
                    // and _flangeHeight 200 give 300 >= 200, a web position for LLeft.
                    isPosWeb = _height / 2 + _verDist >= _flangeHeight;
                }
                else if (_sectionType == SectionShape.LLeft180 ||
                         _sectionType == SectionShape.LRight180 ||
                         _sectionType == SectionShape.TSym)
                {
                    isPosWeb = _height / 2 + _verDist <= _webHeight;
                }
                else if (_sectionType == SectionShape.TInvertNonSym)
                {
                    var depthMin = _flangeHeight <= _flangeHeight2 ? _flangeHeight : _flangeHeight2;
                    isPosWeb = _height / 2 + _verDist >= depthMin;
                }
                else if (_sectionType == SectionShape.TNonSym)
                {
                    var depthMin = _webHeight <= _webHeight2 ? _webHeight : _webHeight2;
                    isPosWeb = _height / 2 + _verDist <= depthMin;
                }
            }
            else if (_verPos == VerticalPosition.BottomCover || _verPos == VerticalPosition.BottomStirrup)
            {
                if (_sectionType == SectionShape.LLeft ||
                    _sectionType == SectionShape.LRight ||
                    _sectionType == SectionShape.TInvertSym)
                {
                    isPosWeb = _verDist > _flangeHeight;
                }
                else if (_sectionType == SectionShape.LLeft180 ||
                         _sectionType == SectionShape.LRight180 ||
                         _sectionType == SectionShape.TSym)
                {
                    isPosWeb = _verDist <= _webHeight;
                }
                else if (_sectionType == SectionShape.TInvertNonSym)
                {
                    var depthMin = _flangeHeight <= _flangeHeight2 ? _flangeHeight : _flangeHeight2;
                    isPosWeb = _verDist >= depthMin;
                }
                else if (_sectionType == SectionShape.TNonSym)
                {
                    var depthMin = _webHeight <= _webHeight2 ? _webHeight : _webHeight2;
                    isPosWeb = _verDist <= depthMin;
                }
            }


            else if (_verPos == VerticalPosition.SeatTopCover)
            {
                // Seat placements count as web only when _verDist is negative.
                if (_sectionType == SectionShape.LLeft ||
                    _sectionType == SectionShape.LRight ||
                    _sectionType == SectionShape.TInvertSym) isPosWeb = _verDist < 0;
            }
            else if (_verPos == VerticalPosition.SeatTopStirrup)
            {
                if (_sectionType == SectionShape.LLeft ||
                    _sectionType == SectionShape.LRight ||
                    _sectionType == SectionShape.TInvertSym) isPosWeb = _verDist < 0;
            }

            // FromLeftByTop always counts as web for LLeft, LRight and TInvertSym, whatever the
            // vertical test gave.
            if (_horPos == HorizontalPosition.FromLeftByTop)
            {
                if (_sectionType == SectionShape.LLeft ||
                    _sectionType == SectionShape.LRight ||
                    _sectionType == SectionShape.TInvertSym ||
                    _sectionType == SectionShape.TInvertSym)
                {
                    isPosWeb = true;
                }
            }

            return isPosWeb;
        }

        /// <summary>
        /// Groups bar lists by where their first curve starts: by rounded X and Y when hor is true,
        /// otherwise by Z rounded to 4 places. Each group holds every matching list, and groups
        /// appear in the order first found.
        /// </summary>
        private List<List<List<RebarCurve>>> GetCurvesGroupByCoord(List<List<RebarCurve>> rebCurves, bool hor = true)
        {
            var groupedByCoord = new List<List<List<RebarCurve>>>();

            double checkX = 0;
            double checkY = 0;
            double checkZ = 0;

            foreach (var curves in rebCurves)
            {
                if (hor)
                {
                    if (checkX != Math.Round(curves[0].Curve.GetEndPoint(0).X, 7) ||
                        checkY != Math.Round(curves[0].Curve.GetEndPoint(0).Y, 7))
                    {
                        checkX = Math.Round(curves[0].Curve.GetEndPoint(0).X, 7);
                        checkY = Math.Round(curves[0].Curve.GetEndPoint(0).Y, 7);

                        // Coordinates that already have a group are skipped, since FindAll already
                        // collected all their bars.
                        if (!groupedByCoord.Exists(x =>
                            x.Exists(y =>
                                Math.Round(y[0].Curve.GetEndPoint(0).X, 7) == checkX &&
                                Math.Round(y[0].Curve.GetEndPoint(0).Y, 7) == checkY)))
                        {
                            var groupedByCoordCurvesList = rebCurves.FindAll(x =>
                                Math.Round(x[0].Curve.GetEndPoint(0).X, 7) == checkX &&
                                Math.Round(x[0].Curve.GetEndPoint(0).Y, 7) == checkY).ToList();
                            groupedByCoord.Add(groupedByCoordCurvesList);
                        }
                    }
                }
                else
                {
                    // checkZ starts at 0, and a start Z of 0 is always rechecked, so bars at
                    // height 0 still form a group; the Exists test keeps a height from being
                    // grouped twice.
                    if (checkZ != Math.Round(curves[0].Curve.GetEndPoint(0).Z, 4) ||
                        Math.Round(curves[0].Curve.GetEndPoint(0).Z, 4) == 0)
                    {
                        checkZ = Math.Round(curves[0].Curve.GetEndPoint(0).Z, 4);

                        if (!groupedByCoord.Exists(x =>
                            x.Exists(y =>
                                Math.Round(y[0].Curve.GetEndPoint(0).Z, 4) == checkZ)))
                        {
                            var groupedByCoordCurvesList = rebCurves.FindAll(x =>
                                Math.Round(x[0].Curve.GetEndPoint(0).Z, 4) == checkZ).ToList();
                            groupedByCoord.Add(groupedByCoordCurvesList);
                        }
                    }
                }
            }

            return groupedByCoord;
        }

        // Group by curves lying on the same plane
        private List<List<List<RebarCurve>>> GetCurvesGroupByCurvesPlane(
            List<List<List<RebarCurve>>> rebCurves)
        {
            // Splits each group into runs of neighbouring bars that match. Two single-curve bars
            // always match, and bars with different curve counts never do. Otherwise both bars'
            // curves must form planar loops whose normals IsVectorsEqualAnySide accepts.
            var groupedByCurvesPlane = new List<List<List<RebarCurve>>>();

            for (var i = 0; i < rebCurves.Count; i++)
            {
                if(rebCurves[i].Count == 0)
                    continue;

                for (var j = 0; j < rebCurves[i].Count - 1; j++)
                {
                    var isEqualWithNext = false;
                    if (rebCurves[i][j].Count == 1 && rebCurves[i][j + 1].Count == 1)
                    {
                        isEqualWithNext = true;
                    }
                    else if (rebCurves[i][j].Count != rebCurves[i][j + 1].Count)
                    {
                        isEqualWithNext = false;
                    }
                    else
                    {
                        // Проверка на плоскость у одного произолйденного элемента
                        var curveLoop1 = new CurveLoop();
                        // CurveLoop.Append needs each curve to start where the previous one ended,
                        // which holds for the crank segments and hooks built here.
                        rebCurves[i][j].ForEach(x => curveLoop1.Append(x.Curve));

                        var curveLoop2 = new CurveLoop();
                        rebCurves[i][j + 1].ForEach(x => curveLoop2.Append(x.Curve));

                        // If either loop has no plane, for example when all its pieces are
                        // collinear, the pair stays unmatched.
                        if (curveLoop1.HasPlane() && curveLoop2.HasPlane())
                        {
                            var plane1 = curveLoop1.GetPlane();
                            var plane2 = curveLoop2.GetPlane();

                            isEqualWithNext = plane1.Normal.IsVectorsEqualAnySide(plane2.Normal);
                        }
                    }

                    // On a mismatch, bars 0 to j form a group and are removed from the input list
                    // itself, and j restarts at 0. Example: curve counts 1, 1, 2, 2 split after
                    // the second bar.
                    if (!isEqualWithNext || j == rebCurves[i].Count - 1)
                    {
                        groupedByCurvesPlane.Add(rebCurves[i].Take(j + 1).ToList());

                        rebCurves[i].RemoveRange(0, j + 1);
                        j = -1;
                    }
                }

                // The bars left after the last split become this input group's final group.
                if (rebCurves[i].Count == 1)
                {
                    groupedByCurvesPlane.Add(new List<List<RebarCurve>> { rebCurves[i][0] });
                }
                else if (rebCurves[i].Count != 0)
                {
                    groupedByCurvesPlane.Add(rebCurves[i]);
                }
            }

            return groupedByCurvesPlane;
        }

        // Group by same curves
        private List<List<List<RebarCurve>>> GetColumnCurvesGroupByLength(
            List<List<List<RebarCurve>>> rebCurves)
        {
            // Keys are the bar lists themselves, so lookups go by reference. Each total sums curve
            // lengths rounded to 6 places.
            var keyValuePairs = new Dictionary<List<RebarCurve>, double>();
            var groupedByValue = new List<List<List<RebarCurve>>>();

            foreach (var outerlist in rebCurves)
            {
                if(outerlist.Count == 0) continue;

                foreach (var curveList in outerlist)
                {
                    var length = 0.0;
                    curveList.ForEach(x => length += Math.Round(x.Curve.Length, 6));

                    keyValuePairs.Add(curveList, length);
                }
            }

            // Group by curve lenth
            var checkedValues = new List<double>();
            double checkLength = 0;
            double checkZ = 0;
            foreach (var keyValuePair in keyValuePairs)
            {
                // Grouping runs across all input groups. Each bar not yet grouped starts a group
                // of every bar with the same total length and exactly the same unrounded start Z.
                if ((checkLength != keyValuePair.Value ||
                    checkZ != keyValuePair.Key.First().Curve.GetEndPoint(0).Z) &&
                    !groupedByValue.Exists(g => g.Contains(keyValuePair.Key)))
                {
                    checkLength = keyValuePair.Value;
                    checkZ = keyValuePair.Key.First().Curve.GetEndPoint(0).Z;

                    checkedValues.Add(checkZ);

                    var sameLengthAndStartZ = new List<List<RebarCurve>>();

                    keyValuePairs.FindAllExt(x =>
                            x.Value == checkLength && x.Key.First().Curve.GetEndPoint(0).Z == checkZ)
                        .ToList()
                        .ForEach(x => sameLengthAndStartZ.Add(x.Key));

                    groupedByValue.Add(sameLengthAndStartZ);
                }
            }

            return groupedByValue;
        }



        // Group by neighboring curves where between two neighbors distance is equal
        private List<List<List<RebarCurve>>> GetCurvesGroupByDistance(
            List<List<List<RebarCurve>>> rebCurves)
        {
            // Splits each group into runs of equal spacing. The gap between bars j and j+1 is
            // compared with the gap between j+1 and j+2, using first curves and rounding to 3
            // places.
            var groupedByMultipleNearestCurves = new List<List<List<RebarCurve>>>();

            for (var i = 0; i < rebCurves.Count; i++)
            {
                if(rebCurves[i].Count == 0)
                    continue;

                for (var j = 0; j < rebCurves[i].Count - 2; j++)
                {
                    var distBetric = Math.Round(
                        CurveUtils.GetDistanceBetweenParallelLines(rebCurves[i][j][0].Curve, rebCurves[i][j + 1][0].Curve),
                        3);
                    var nextDistBetric = Math.Round(
                        CurveUtils.GetDistanceBetweenParallelLines(rebCurves[i][j + 1][0].Curve, rebCurves[i][j + 2][0].Curve),
                        3);

                    // Example: gaps of 100, 100 and 150 over four bars differ at j = 1, so bars 0
                    // to 2 form a group and bar 3 stands alone. Groups of fewer than three bars
                    // skip the loop and stay whole; the input lists are trimmed in place.
                    if (distBetric != nextDistBetric || j == rebCurves[i].Count - 2)
                    {
                        groupedByMultipleNearestCurves.Add(rebCurves[i].Take(j + 2).ToList());
                        rebCurves[i].RemoveRange(0, j + 2);
                        j = -1;
                    }
                }

                if (rebCurves[i].Count == 1)
                {
                    groupedByMultipleNearestCurves.Add(new List<List<RebarCurve>> { rebCurves[i][0] });
                }
                else if (rebCurves[i].Count == 2)
                {
                    groupedByMultipleNearestCurves.Add(rebCurves[i]);
                }
                else if (rebCurves[i].Count != 0)
                {
                    groupedByMultipleNearestCurves.Add(rebCurves[i]);
                }
            }

            return groupedByMultipleNearestCurves;
        }

        /// <summary>
        /// Direction of a crank (isCrank true) or an end hook (false) for non-round sections. Top
        /// rows crank against the facing direction and hook along it, and bottom rows do the
        /// reverse. Centre rows crank sideways for their first and last bars and along the facing
        /// direction between them.
        /// </summary>
        private XYZ GetCrankOrBendDirection(bool isFirst, bool isLast, bool isCrank = true)
        {
            XYZ defaultFacingDirect;

            if (isCrank)
            {
                if (_rowPos == RowPosition.Top1 || _rowPos == RowPosition.Top2 || _rowPos == RowPosition.Top3)
                    defaultFacingDirect = _facingDirect.Negate();
                else if (_rowPos == RowPosition.Center || _rowPos == RowPosition.Center2 || _rowPos == RowPosition.Center3 || _rowPos == RowPosition.Center4)
                    defaultFacingDirect = isFirst ? _handleDirect : isLast ? _handleDirect.Negate() : _facingDirect;
                else
                    defaultFacingDirect = _facingDirect;
            }
            else
            {
                if (_rowPos == RowPosition.Top1 || _rowPos == RowPosition.Top2 || _rowPos == RowPosition.Top3)
                    defaultFacingDirect = _facingDirect;
                else if (_rowPos == RowPosition.Bot1 || _rowPos == RowPosition.Bot2 || _rowPos == RowPosition.Bot3)
                    defaultFacingDirect = _facingDirect.Negate();
                else
                    defaultFacingDirect = isFirst ? _handleDirect.Negate() : _handleDirect;
            }

            // With corner rotation, the first and last bars of top and bottom rows switch to the
            // 45-degree diagonals, with crank and hook pointing opposite ways. These fields are
            // null until GetOriginalCutCurvesWithCrank sets them.
            if (_rotateCornerBars45 && (isFirst | isLast))
            {
                if (_rowPos == RowPosition.Top1 || _rowPos == RowPosition.Top2 || _rowPos == RowPosition.Top3)
                {
                    if (isFirst) defaultFacingDirect = isCrank ? _botRightToTopLeftDir.Negate() : _botRightToTopLeftDir;
                    else if (isLast) defaultFacingDirect = isCrank ? _botLeftToTopRightDir.Negate() : _botLeftToTopRightDir;
                }
                else if (_rowPos == RowPosition.Bot1 || _rowPos == RowPosition.Bot2 || _rowPos == RowPosition.Bot3)
                {
                    if (isFirst) defaultFacingDirect = isCrank ? _botLeftToTopRightDir : _botLeftToTopRightDir.Negate();
                    else if (isLast) defaultFacingDirect = isCrank ? _botRightToTopLeftDir : _botRightToTopLeftDir.Negate();
                }
            }

            return defaultFacingDirect;
        }

        /// <summary>
        /// Round sections crank along the negated translation vector that CurveUtils gives between
        /// the column axis and the bar, and hook along the unnegated vector; _locCurve must already
        /// be set.
        /// </summary>
        private XYZ GetCrankOrBentDirectionForRoundSection(Curve mainCurve, bool isCrank = true)
        {
            var translateVectorBetweenParallelLines = CurveUtils.GetTranslateVectorBetweenParallelLines(_locCurve, mainCurve);
            return isCrank
                ? translateVectorBetweenParallelLines.Negate()
                : translateVectorBetweenParallelLines;
        }

        /// <summary>
        /// Flattens all groups into one bar list and regroups it by start height, length, plane and
        /// spacing with CurveShapeGenerator, so bars reshaped by offsets, cranks or hooks end up
        /// with like bars.
        /// </summary>
        private List<List<List<Curve>>> GetGroupedCurves(List<List<List<Curve>>> multiOriginalCurves)
        {
            var originCurves = new List<List<Curve>>();
            multiOriginalCurves.ForEach(x => originCurves.AddRange(x));

            var groupedCurves = CurveShapeGenerator.GetCurvesGroupByDistance(
                CurveShapeGenerator.GetCurvesGroupByCurvesPlane(
                    CurveShapeGenerator.GetCurvesGroupByLength(
                        CurveShapeGenerator.GetCurvesGroupByCoord(originCurves, false))), 0d);

            return groupedCurves;
        }

        /// <summary>
        /// Samples the column's section at the bottom, middle and top of one height segment and
        /// copies one sample's shape into the section fields and _param. Returns true only when the
        /// samples mix rectangular and non-rectangular shapes.
        /// </summary>
        private bool UpdateSectionShapeParametersByCutPoz(double startZ, double midZ, double endZ, PositionName posName)
        {
            var locCurve = _elementData.GetLocationCurve();
            var locCurveLenth = Math.Round(locCurve.Length, 7);
            var locCurveMinZ = Math.Round(locCurve.GetEndPoint(0).Z, 7);

            // Heights become fractions of the column length, with the start nudged up and the end
            // down by 0.1% so the samples fall inside the segment. Example: a column from Z 0 of
            // length 3.0 and a segment from 1.5 to 3.0 give 0.5005, 0.75 and 0.999.
            var paramStartZ = Math.Abs((startZ - locCurveMinZ) / locCurveLenth) * 1.001;
            var paramMidZ = Math.Abs((midZ - locCurveMinZ) / locCurveLenth);
            var paramEndZ = Math.Abs((endZ - locCurveMinZ) / locCurveLenth) * 0.999;

            // Each ColumnDataCollector reads the element's section at its fraction.
            var min = new ColumnDataCollector(_element, paramStartZ, false);
            var mid = new ColumnDataCollector(_element, paramMidZ, false);
            var max = new ColumnDataCollector(_element, paramEndZ, false);

            var minType = min.SectionType;
            var midType = mid.SectionType;
            var maxType = max.SectionType;

            // isSymSect is true when any sample is rectangular and isAsymSect when any sample is
            // not, so both hold only for a mixed segment.
            var isSymSect = minType == SectionShape.Rect ||
                            midType == SectionShape.Rect ||
                            maxType == SectionShape.Rect;

            var isAsymSect = minType != SectionShape.Rect ||
                             midType != SectionShape.Rect ||
                             maxType != SectionShape.Rect;

            var isProfileSect = minType == SectionShape.LLeft ||
                                minType == SectionShape.LLeft180 ||
                                minType == SectionShape.LRight ||
                                minType == SectionShape.LRight180 ||
                                minType == SectionShape.TInvertSym ||
                                minType == SectionShape.TSym;

            var isProfileProfSect = midType == SectionShape.LLeft ||
                                    midType == SectionShape.LLeft180 ||
                                    midType == SectionShape.LRight ||
                                    midType == SectionShape.LRight180 ||
                                    midType == SectionShape.TInvertSym ||
                                    midType == SectionShape.TSym;

            var isReMakeSectionShape = false;

            if (isSymSect && isAsymSect)
            {
                // In a mixed segment, a protrusion row on this side takes the first sample among
                // the six listed L and T shapes, bottom then middle, falling back to the top.
                // Otherwise the first rectangular sample is taken.
                if ((posName == PositionName.Top && _topProtrusRowPosExists) ||
                    (posName == PositionName.Bottom && _botProtrusRowPosExists))
                {
                    if (isProfileSect)
                    {
                        _sectionType = min.SectionType;
                        _height = min.Height;
                        _width = min.Width;
                        _flangeHeight = min.FlangeHeight;
                        _flangeHeight2 = min.FlangeHeight2;
                        _flangeWidth = min.FlangeWidth;
                        _flangeWidth2 = min.FlangeWidth2;
                        _webHeight = min.WebHeight;
                        _webHeight2 = min.WebHeight2;
                        _webWidth = min.WebWidth;
                        _param = paramStartZ;
                    }
                    else if (isProfileProfSect)
                    {
                        _sectionType = mid.SectionType;
                        _height = mid.Height;
                        _width = mid.Width;
                        _flangeHeight = mid.FlangeHeight;
                        _flangeHeight2 = mid.FlangeHeight2;
                        _flangeWidth = mid.FlangeWidth;
                        _flangeWidth2 = mid.FlangeWidth2;
                        _webHeight = mid.WebHeight;
                        _webHeight2 = mid.WebHeight2;
                        _webWidth = mid.WebWidth;
                        _param = paramMidZ;
                    }
                    else
                    {
                        _sectionType = max.SectionType;
                        _height = max.Height;
                        _width = max.Width;
                        _flangeHeight = max.FlangeHeight;
                        _flangeHeight2 = max.FlangeHeight2;
                        _flangeWidth = max.FlangeWidth;
                        _flangeWidth2 = max.FlangeWidth2;
                        _webHeight = max.WebHeight;
                        _webHeight2 = max.WebHeight2;
                        _webWidth = max.WebWidth;
                        _param = paramEndZ;
                    }
                }
                else if (minType == SectionShape.Rect)
                {
                    _sectionType = min.SectionType;
                    _height = min.Height;
                    _width = min.Width;
                    _flangeHeight = min.FlangeHeight;
                    _flangeHeight2 = min.FlangeHeight2;
                    _flangeWidth = min.FlangeWidth;
                    _flangeWidth2 = min.FlangeWidth2;
                    _webHeight = min.WebHeight;
                    _webHeight2 = min.WebHeight2;
                    _webWidth = min.WebWidth;
                    _param = paramStartZ;
                }
                else if (midType == SectionShape.Rect)
                {
                    _sectionType = mid.SectionType;
                    _height = mid.Height;
                    _width = mid.Width;
                    _flangeHeight = mid.FlangeHeight;
                    _flangeHeight2 = mid.FlangeHeight2;
                    _flangeWidth = mid.FlangeWidth;
                    _flangeWidth2 = mid.FlangeWidth2;
                    _webHeight = mid.WebHeight;
                    _webHeight2 = mid.WebHeight2;
                    _webWidth = mid.WebWidth;
                    _param = paramMidZ;
                }
                else
                {
                    _sectionType = max.SectionType;
                    _height = max.Height;
                    _width = max.Width;
                    _flangeHeight = max.FlangeHeight;
                    _flangeHeight2 = max.FlangeHeight2;
                    _flangeWidth = max.FlangeWidth;
                    _flangeWidth2 = max.FlangeWidth2;
                    _webHeight = max.WebHeight;
                    _webHeight2 = max.WebHeight2;
                    _webWidth = max.WebWidth;
                    _param = paramEndZ;
                }

                isReMakeSectionShape = true;
            }
            else
            {
                // A uniform segment takes the top sample's section.
                _sectionType = max.SectionType;
                _height = max.Height;
                _width = max.Width;
                _flangeHeight = max.FlangeHeight;
                _flangeHeight2 = max.FlangeHeight2;
                _flangeWidth = max.FlangeWidth;
                _flangeWidth2 = max.FlangeWidth2;
                _webHeight = max.WebHeight;
                _webHeight2 = max.WebHeight2;
                _webWidth = max.WebWidth;
                _param = paramEndZ;
            }

            return isReMakeSectionShape;
        }

        /// <summary>
        /// Adds a straight end hook to a bar's curve list in place and returns that same list; does
        /// nothing when _L1 is zero.
        /// </summary>
        private List<Curve> GetBendCurvesAtEnd(List<Curve> originCurves, bool isFirst, bool isLast)
        {
            if (!_L1.IsZero())
            {
                var direction = _sectionType == SectionShape.Round ? GetCrankOrBentDirectionForRoundSection(originCurves[0], false) : GetCrankOrBendDirection(isFirst, isLast, false);
                Curve curve1 = null;
                Curve curve2 = null;
                // Example: _L1 200 and main diameter 20 give a hook length of 190. The bar's first
                // or last curve is first passed -10 to LenthenCurve, and the hook attaches at that
                // curve's new end.
                var l = _L1 - _mainDiam / 2;

                // Centre rows get hooks only on their first and last bars; every other row, and
                // every round section, gets them on all bars.
                if (_rowPos != RowPosition.Center 
                    && _rowPos != RowPosition.Center2 
                    && _rowPos != RowPosition.Center3
                    && _rowPos != RowPosition.Center4
                    || isFirst || isLast || _sectionType == SectionShape.Round)
                {
                    // подмена первой кривой на +L1 в НАПРАВЛЕНИИ ВХОДА В КОЛОННУ ДЛЯ С НЕ КОНЦА работает только для прямоугольных колонн, для круглых - изгиб стержня идет вовнутрь колонны
                    if (_layoutDirection == LayoutDirection.StartEnd)
                    {
                        // Удлинить стержень 
                        originCurves[0] = CurveUtils.LenthenCurve(originCurves[0], -_mainDiam / 2, default);

                        // Смещение точки с учетом диаметра стержня и длинны крючка
                        var newStartPoint = originCurves[0].GetEndPoint(0);
                        // The hook runs from the point l along direction back to the bar's start,
                        // so it joins the first curve end to start.
                        curve1 = Line.CreateBound(PointUtils.OffsetPoint(newStartPoint, l, direction),newStartPoint);
                    }
                    // подмена последней кривой на +L1 В НАПРАВЛЕНИИ ВЫХОДА ИЗ КОЛОННЫ ДЛЯ __С КОНЦА___
                    else if (_layoutDirection == LayoutDirection.EndStart)
                    {
                        // Удлинить стержень 
                        originCurves[originCurves.Count - 1] = CurveUtils.LenthenCurve(
                            originCurves.Last(), default, -_mainDiam / 2);
                        // Дополнительная кривая
                        curve2 = CurveUtils.GetCurveFromPointByDirection(
                            originCurves.Last().GetEndPoint(1), l, direction);
                    }
                    // подмена первой кривой на +L1 В НАПРАВЛЕНИИ ВЫХОДА ИЗ КОЛОННЫ ДЛЯ __С НАЧАЛА___
                    //    и подмена последней кривой на +L1 В НАПРАВЛЕНИИ ВХОДА ИЗ КОЛОННЫ ДЛЯ __С НАЧАЛА___
                    else
                    {
                        // Подмена первой сначала 
                        originCurves[0] = CurveUtils.LenthenCurve(originCurves[0], -_mainDiam / 2, default);
                        var newStartPoint = originCurves[0].GetEndPoint(0);
                        curve1 = Line.CreateBound(PointUtils.OffsetPoint(newStartPoint, l, direction), newStartPoint);

                        // Удлинить стержень 
                        originCurves[originCurves.Count - 1] = CurveUtils.LenthenCurve(originCurves.Last(), default, -_mainDiam / 2);
                        // Дополнительная кривая
                        curve2 = CurveUtils.GetCurveFromPointByDirection(originCurves.Last().GetEndPoint(1), l, direction);
                    }

                    // Inserting at the front and appending at the back keep the list ordered from
                    // the hook's start to the other end.
                    if (curve1 != null) originCurves.Insert(0, curve1);
                    if (curve2 != null) originCurves.Add(curve2);
                }
            }

            return originCurves;
        }

        #endregion
    }
}
