/*
 * Computes Revit rebar centerline curves for one row position of a corbel that projects from a
 * column, for rectangular (Rect) and bottom-cut (RectCutBot) sections. The constructor copies
 * covers, offsets, the bar diameter and corbel geometry into fields. GetMultipleCurvesGrouped
 * calls GetMultiOriginCurves, which calls GetOriginCurveByBarType to build one polyline of bound
 * lines for the chosen RowPosition. That polyline is then copied along the corbel length, width or
 * height, depending on the bar type, and copies on sloped corbels are refit by
 * AdjustCurvesByCorbelHeight or AdjustCurvesByCorbelWidth. _l1 and _totalWidth are written in the
 * first step and read later, so the builder runs before any spacing.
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
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SystemMath = System.Math;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnCorbelReinforcement
{
    /// <summary>
    /// Each instance serves a single row position of a single corbel. All geometry comes from the
    /// corbel and column collectors captured in the constructor.
    /// </summary>
    public class ColumnCorbelRebarCurvesCreator
    {
        /// <summary>
        /// Supplies the corbel's face points, section shape, directions and sizes, and its width at
        /// a height parameter.
        /// </summary>
        private readonly CorbelDataCollector _corbelData;
        /// <summary>
        /// Supplies the column location curve and the column width or height at a parameter along
        /// it; legs that run into the column are sized from these.
        /// </summary>
        private readonly ColumnDataCollector _columnData;
        /// <summary>
        /// Read for StandardBendDiameter, the threshold below which short turned-down legs are
        /// dropped or a vertical leg is not built.
        /// </summary>
        private readonly RebarBarType _rebarType;
        /// <summary>
        /// Covers stored to the bar centerline, each being the cover plus half the bar diameter, so
        /// a 0.1 cover with a 0.04 bar becomes 0.12. Only one of the four is used, picked by corbel
        /// position, to cap L1.
        /// </summary>
        private readonly double _topCover;
        private readonly double _botCover;
        private readonly double _leftCover;
        private readonly double _rightCover;
        /// <summary>
        /// Selects which shape GetOriginCurveByBarType builds and how GetMultiOriginCurves spaces
        /// its copies.
        /// </summary>
        private readonly RowPosition _barType;
        /// <summary>
        /// Number of copies of the shape along its spacing direction.
        /// </summary>
        private int _count;
        /// <summary>
        /// Front and back offsets are measured along the corbel normal, left and right offsets
        /// along the handle direction; they set where bars start and stop.
        /// </summary>
        private readonly double _fOffset;
        private readonly double _bOffset;
        private readonly double _lOffset;
        private readonly double _rOffset;
        /// <summary>
        /// Bottom and top offsets along the facing direction. On RectCutBot they are divided by
        /// cos(angle) where they are measured from the sloped bottom.
        /// </summary>
        private readonly double _botOffset;
        private readonly double _topOffset;
        /// <summary>
        /// Length of the leg anchored into the column (Bar1, Bar4) or of the vertical leg (Bar2).
        /// GetOriginCurveByBarType caps it in place, so it is not readonly.
        /// </summary>
        private double _l1;
        /// <summary>
        /// Length of the top bar's tail past the corbel's -normal face. If it is longer than the
        /// column width less the back offset, the excess is turned down as an extra leg.
        /// </summary>
        private readonly double _l2;
        private SectionShape _sectionType;
        /// <summary>
        /// Direction of the corbel width. It is compared with the column's HandleDirect to choose
        /// between the column width and the column height.
        /// </summary>
        private readonly XYZ _normal;
        /// <summary>
        /// Direction along which the corbel height is measured; top offsets apply on its positive
        /// side.
        /// </summary>
        private XYZ _facingDirect;
        /// <summary>
        /// Direction of the corbel length, used for left and right offsets and for spacing Bar1 to
        /// Bar4 copies.
        /// </summary>
        private XYZ _handleDirect;
        /// <summary>
        /// Full corbel height. _heightShort is the height at the +normal edge, and on RectCutBot
        /// the slope angle is atan((height - heightShort) / width).
        /// </summary>
        private readonly double _height;
        private readonly double _heightShort;
        private readonly double _width;
        private readonly double _length;
        private readonly PositionName _pos;
        /// <summary>
        /// Width across the corbels plus the column, computed in GetOriginCurveByBarType and reused
        /// as the reference width in AdjustCurvesByCorbelWidth.
        /// </summary>
        private double _totalWidth;
        /// <summary>
        /// When true, shapes span a second corbel width beyond the column: total width counts two
        /// corbel widths, and mirrored legs or copies are added.
        /// </summary>
        private bool _parallel;
        /// <summary>
        /// Bar model diameter, or 0 when no bar type is given. Half of it is added or subtracted
        /// throughout so that points lie on bar axes.
        /// </summary>
        private readonly double _barDiam;

        /// <summary>
        /// Only captures inputs. No geometry is computed here; corbel and column data are read
        /// again later through the collectors.
        /// </summary>
        public ColumnCorbelRebarCurvesCreator(Element element, CorbelDataCollector corbelData,
                                              ColumnDataCollector columnData, ColumnCorbelItemInConfig rebarConfig,
                                              BeamCover covers, RebarBarType rebarType, bool parallel)
        {
            _corbelData = corbelData;
            _columnData = columnData;
            _rebarType = rebarType;

            //get cover
            _barDiam = rebarType?.BarModelDiameter ?? 0;
            _topCover = covers.Top + _barDiam / 2;
            _botCover = covers.Bottom + _barDiam / 2;
            _leftCover = covers.Left + _barDiam / 2;
            _rightCover = covers.Right + _barDiam / 2;

            //get column config
            _barType = rebarConfig.RowPos;
            _count = rebarConfig.Count;
            _fOffset = rebarConfig.FOffset;
            _bOffset = rebarConfig.BOffset;
            _lOffset = rebarConfig.LOffset;
            _rOffset = rebarConfig.ROffset;
            _botOffset = rebarConfig.StartOffset;
            _topOffset = rebarConfig.EndOffset;
            _l1 = rebarConfig.L1;
            _l2 = rebarConfig.L2;

            //get element type
            _sectionType = _corbelData.SectionType;

            //get element data and position
            _normal = _corbelData.Normal;
            _facingDirect = _corbelData.FacingDirect;
            _handleDirect = _corbelData.HandleDirect;
            _height = _corbelData.Height;
            _heightShort = corbelData.HeightShort;
            _width = _corbelData.Width;
            _length = _corbelData.Length;
            _pos = _corbelData.CorbelPos;

            //check is parallel or not
            _parallel = parallel;
        }

        // Create origin curves base on bar position, E.g bar 1, bar 2, bar 3, bar 4, ...
        private List<Curve> GetOriginCurveByBarType()
        {
            //get point at column center line
            XYZ startPoint = _corbelData.GetFaceAtColumnCenterPoint();

            //get center point of column profile
            XYZ centerPoint = _corbelData.GetFaceCenterPointByWidthHeightAtParam(0.5);

            //get target height of corbel 
            double targetHeight = SystemMath.Round(startPoint.Z, 5);
            // The column width is sampled at the corbel's height rather than taken as one value
            // for the whole column.
            Curve columnLocationCurve = _columnData.GetLocationCurve();

            //get total length of column local curve, and check if column is slanted at column height
            double columnStartPointZ = SystemMath.Round(columnLocationCurve.GetEndPoint(0).Z, 5);
            double colLenth = columnLocationCurve.Length;
            // The corbel face point's height, rounded to five decimals, becomes a normalized
            // column parameter. A column starting at Z 0 with length 10 and a face point at Z 4
            // gives 0.4.
            double paramAtColMiddleFace = (targetHeight - columnStartPointZ) / colLenth;

            //get column width at middle face
            double colWidthAtMiddleFace = _normal.IsVectorsEqualAnySide(_columnData.HandleDirect)
                ? _columnData.GetElementInstanceWidthAtParameter(paramAtColMiddleFace)
                : _columnData.GetElementInstanceHeightAtParameter(paramAtColMiddleFace);

            //check multi-rebar by width
            _totalWidth = _parallel ? 2 * _width + colWidthAtMiddleFace : _width + colWidthAtMiddleFace;

            //check half-corbel by angle
            double angle = SystemMath.Atan((_height - _heightShort) / _width);

            // Cover used to cap L1, chosen by corbel position: Top uses the bottom cover, Right
            // the left cover, Bottom the top cover, and any other position the right cover.
            double cover;
            if (_pos == PositionName.Top){
                cover = _botCover;
            }
            else if (_pos == PositionName.Right){
                cover = _leftCover;
            }
            else if (_pos == PositionName.Bottom){
                cover = _topCover;
            }
            else{
                cover = _rightCover;
            }

            //init points
            XYZ point = null;
            XYZ point1 = null;
            XYZ point2 = null;
            XYZ point3 = null;
            XYZ point4 = null;
            XYZ point5 = null;

            // Legs are made only between consecutive points that are both set, so the number of
            // points filled decides the number of legs.
            List<Curve> curveList;
            // Create all origin curves base on bar type
            if (_barType == RowPosition.Bar1)
            {
                // op is true when L2 fits horizontally inside the column width less the back
                // offset, so no turned-down tail is needed.
                bool op = _l2 <= colWidthAtMiddleFace - _bOffset;
                XYZ point12 = null;
                XYZ point13 = null;

                // Add length to move to next position
                point = centerPoint.OffsetPoint(_length / 2, _handleDirect.Negate());

                // Rect: L1 is first capped at the column width less cover (column 2 and cover 0.12
                // cap it at 1.88). The bottom leg starts L1 beyond the -normal face at
                // bottom-offset level and ends fOffset plus half a bar short of the +normal face;
                // point2 rises to the top-offset level.
                if (_sectionType == SectionShape.Rect){
                    //find max length - or min length if length is negative
                    if (_l1 > colWidthAtMiddleFace - cover){
                        _l1 = colWidthAtMiddleFace - cover;
                    }

                    //add width to move to next position
                    point = point.OffsetPoint(_height / 2 - _botOffset - _barDiam / 2, _facingDirect.Negate());
                    point = point.OffsetPoint(_width / 2 + _l1, _normal.Negate());

                    //create 3 points
                    point1 = point.OffsetPoint(_width + _l1 - _fOffset - _barDiam / 2, _normal);
                    point2 = point1.OffsetPoint(_height - _botOffset - _topOffset - _barDiam, _facingDirect);
                }
                else if (_sectionType == SectionShape.RectCutBot){
                    point12 = point.OffsetPoint(_heightShort - _height / 2, _facingDirect.Negate());
                    point12 = point12.OffsetPoint(_width / 2, _normal);
                    point13 = point.OffsetPoint(_height / 2, _facingDirect.Negate());
                    point13 = point13.OffsetPoint(_width / 2, _normal.Negate());

                    //create direction vector
                    XYZ direct = (point13 - point12).Normalize();

                    //find max length - or min length if length is negative
                    double distL1 = (colWidthAtMiddleFace - cover) / SystemMath.Cos(angle);
                    // Along the slope, the cap on L1 is the column width less cover divided by
                    // cos(angle). At 45° with 1.88 of room, L1 is capped near 2.66.
                    if (_l1 > distL1){
                        _l1 = distL1;
                    }

                    // Add width and height to move to next position
                    point = point13.OffsetPoint((_botOffset + _barDiam / 2) / SystemMath.Cos(angle), _facingDirect);
                    // The start is point13 lifted by the slope-adjusted bottom offset, then moved
                    // L1 further along the slope beyond the full-height corner.
                    point = point.OffsetPoint(_l1, direct);

                    //create 3 points
                    point1 = point12.OffsetPoint((_fOffset + _barDiam / 2) / SystemMath.Cos(angle), direct);
                    // point1 sits fOffset plus half a bar in from point12 along the slope, lifted
                    // by the bottom offset. Dividing by cos(angle) turns offsets measured square
                    // to the slope into distances along the vertical or the slope.
                    point1 = point1.OffsetPoint((_botOffset + _barDiam / 2) / SystemMath.Cos(angle), _facingDirect);
                    point2 = point12.OffsetPoint(_heightShort - _topOffset - _barDiam / 2, _facingDirect);
                    // point2 is at the top-offset level above the short edge, set back fOffset
                    // plus half a bar along -normal.
                    point2 = point2.OffsetPoint(_fOffset + _barDiam / 2, _normal.Negate());
                }

                // Parallel: the top leg spans the total width to the far corbel, then drops, and a
                // last leg repeats the first leg's length. On RectCutBot that last leg follows a
                // direction taken from point14, which lies 2 × width along -normal from point12.
                if (_parallel){
                    point3 = point2.OffsetPoint(_totalWidth - 2 * _fOffset - _barDiam, _normal.Negate());
                    point4 = point1.OffsetPoint(_totalWidth - 2 * _fOffset - _barDiam, _normal.Negate());
                    if (_sectionType == SectionShape.Rect){
                        point5 = point4.OffsetPoint(point.DistanceTo(point1), _normal);
                    }
                    else if (_sectionType == SectionShape.RectCutBot){
                        XYZ point14 = point12.OffsetPoint(_width * 2, _normal.Negate());
                        XYZ direct = (point13 - point14).Normalize();
                        point5 = point4.OffsetPoint(point.DistanceTo(point1), direct);
                    }
                }
                else if (op){
                    // The top leg ends L2 beyond the -normal face: it starts at +width/2 - fOffset
                    // - half a bar and travels width + L2 - fOffset - half a bar.
                    point3 = point2.OffsetPoint(_width + _l2 - _fOffset - _barDiam / 2, _normal.Negate());
                }
                else{
                    // The top leg stops bOffset plus a bar short of the column's far side, and the
                    // rest of L2 turns down. Column 2, bOffset 0.1, bar 0.02 and L2 2.5 give a
                    // 0.61 down leg, which is dropped if it is shorter than half the standard bend
                    // diameter.
                    point3 = point2.OffsetPoint(_totalWidth - _fOffset - _bOffset - _barDiam, _normal.Negate());
                    point4 = point3.OffsetPoint(_l2 - (colWidthAtMiddleFace - _bOffset - _barDiam / 2), _facingDirect.Negate());
                    if (point3.DistanceTo(point4) < _rebarType.StandardBendDiameter / 2)
                    {
                        point4 = null;
                    }
                }
            }
            else if (_barType == RowPosition.Bar2)
            {
                bool isColWidthEnoughL2 = _l2 <= colWidthAtMiddleFace - _bOffset;
                bool isBarLenghtEnough;

                // Checks that the height, less L1, the top offset and half a bar, still leaves
                // half a standard bend diameter; RectCutBot uses the short height and a
                // slope-adjusted top offset. Height 1, L1 0.6, top offset 0.05, bar 0.02 and bend
                // 0.2 leave 0.24, so the vertical leg is built.
                isBarLenghtEnough = _sectionType == SectionShape.Rect
                    ? _height - _l1 - (_topOffset + _barDiam / 2) - _rebarType.StandardBendDiameter / 2 >= 0
                    : _heightShort - _l1 - (_topOffset + _barDiam / 2) / SystemMath.Cos(angle) -
                      _rebarType.StandardBendDiameter / 2 >= 0;

                //create start point
                point = centerPoint.OffsetPoint(_length / 2, _handleDirect.Negate());
                // Without the vertical leg, the start is not pulled in by the extra half bar along
                // the normal.
                point = isBarLenghtEnough
                    ? point.OffsetPoint(_width / 2 - _fOffset - _barDiam / 2, _normal)
                    : point.OffsetPoint(_width / 2 - _fOffset, _normal);

                if (isBarLenghtEnough)
                {
                    // point is L1 below the top-offset level and point1 is on it, so the first leg
                    // is the vertical L1 leg.
                    point = point.OffsetPoint(_height / 2 - _topOffset - _barDiam / 2 - _l1, _facingDirect);
                    point1 = point.OffsetPoint(_l1, _facingDirect);

                    if (_parallel)
                    {
                        point2 = point1.OffsetPoint(_totalWidth - 2 * _fOffset - _barDiam, _normal.Negate());
                        // Parallel: the far end drops back down by the same length, mirroring the
                        // start leg.
                        point3 = point2.OffsetPoint(point.DistanceTo(point1), _facingDirect.Negate());
                    }
                    else if (isColWidthEnoughL2)
                    {
                        point2 = point1.OffsetPoint(_width + _l2 - _fOffset - _barDiam / 2, _normal.Negate());
                    }
                    else
                    {
                        point2 = point1.OffsetPoint(_totalWidth - _fOffset - _bOffset - _barDiam, _normal.Negate());
                        point3 = point2.OffsetPoint(_l2 - (colWidthAtMiddleFace - _bOffset - _barDiam / 2), _facingDirect.Negate());
                    }
                }
                else
                {
                    // Too shallow for the vertical leg: the bar starts at the top-offset level,
                    // and the top leg with the same three tail options as Bar1 forms the whole
                    // shape.
                    point = point.OffsetPoint(_height / 2 - _topOffset - _barDiam / 2, _facingDirect);
                    if (_parallel)
                    {
                        point1 = point.OffsetPoint(_totalWidth - 2 * _fOffset, _normal.Negate());
                    }
                    else if (isColWidthEnoughL2)
                    {
                        point1 = point.OffsetPoint(_width + _l2 - _fOffset, _normal.Negate());
                    }
                    else
                    {

                        point1 = point.OffsetPoint(_totalWidth - _fOffset - _bOffset - _barDiam / 2, _normal.Negate());
                        point2 = point1.OffsetPoint(_l2 - (colWidthAtMiddleFace - _bOffset - _barDiam / 2), _facingDirect.Negate());
                        if (point1.DistanceTo(point2) < _rebarType.StandardBendDiameter / 2)
                        {
                            point2 = null;
                        }
                    }
                }
            }
            else if (_barType == RowPosition.Bar3)
            {
                bool isColWidthEnoughL2 = _l2 <= colWidthAtMiddleFace - _bOffset;

                // Bar3 is the top straight bar only. It starts fOffset in from the +normal face at
                // the top-offset level and ends like Bar2's shallow case.
                point = centerPoint.OffsetPoint(_length / 2, _handleDirect.Negate());
                point = point.OffsetPoint(_height / 2 - _topOffset - _barDiam / 2, _facingDirect);
                point = point.OffsetPoint(_width / 2 - _fOffset, _normal);
                if (_parallel)
                {
                    point1 = point.OffsetPoint(_totalWidth - 2 * _fOffset, _normal.Negate());
                }
                else if (isColWidthEnoughL2)
                {
                    point1 = point.OffsetPoint(_width + _l2 - _fOffset, _normal.Negate());
                }
                else
                {
                    point1 = point.OffsetPoint(_totalWidth - _fOffset - _bOffset - _barDiam / 2, _normal.Negate());
                    point2 = point1.OffsetPoint(_l2 - (colWidthAtMiddleFace - _bOffset - _barDiam / 2), _facingDirect.Negate());
                }
            }
            else if (_barType == RowPosition.Bar4)
            {
                point = centerPoint.OffsetPoint(_length / 2, _handleDirect.Negate());
                // Rect: L1 is capped as in Bar1. If the height leaves half a standard bend
                // diameter after both offsets, a vertical front leg runs from the top level to the
                // bottom level, followed by a bottom leg reaching L1 beyond the -normal face;
                // otherwise only the bottom leg is built.
                if (_sectionType == SectionShape.Rect)
                {
                    //find max length - or min length if length is negative
                    if (_l1 > colWidthAtMiddleFace - cover)
                        _l1 = colWidthAtMiddleFace - cover;

                    bool isBarLenghtEnough = _height - _topOffset - (_botOffset + _barDiam / 2) - _rebarType.StandardBendDiameter / 2 >= 0;
                    if (isBarLenghtEnough)
                    {
                        point = point.OffsetPoint(_width / 2 - _fOffset - _barDiam / 2, _normal);
                        point = point.OffsetPoint(_height / 2 - _topOffset, _facingDirect);

                        point1 = point.OffsetPoint(_height - _topOffset - _botOffset - _barDiam / 2, _facingDirect.Negate());
                        point2 = _parallel
                            ? point1.OffsetPoint(_totalWidth - 2 * _fOffset - _barDiam, _normal.Negate())
                            : point1.OffsetPoint(_width - _fOffset - _barDiam / 2 + _l1, _normal.Negate());

                        // Parallel: point3 is the top corner above point2, so the third leg rises
                        // on the far side and the shape becomes a U across the total width.
                        if (_parallel)
                        {
                            point3 = point.OffsetPoint(_totalWidth - 2 * _fOffset - _barDiam, _normal.Negate());
                        }
                    }
                    else
                    {
                        point = point.OffsetPoint(_width / 2 - _fOffset, _normal);
                        point = point.OffsetPoint(_height / 2 - _botOffset - _barDiam / 2, _facingDirect.Negate());

                        //create 2 points
                        point1 = _parallel
                            ? point.OffsetPoint(_totalWidth - 2 * _fOffset, _normal.Negate())
                            : point.OffsetPoint(_width - _fOffset - _barDiam / 2 + _l1, _normal.Negate());
                    }
                }
                else if (_sectionType == SectionShape.RectCutBot)
                {
                    // Same depth check as the Rect case, using the short height and a bottom
                    // offset measured square to the slope.
                    bool isBarLenghtEnough = _heightShort - _topOffset - (_botOffset + _barDiam / 2) / SystemMath.Cos(angle) - _rebarType.StandardBendDiameter / 2 >= 0;

                    XYZ point12 = point.OffsetPoint(_heightShort - _height / 2, _facingDirect.Negate());
                    point12 = point12.OffsetPoint(_width / 2, _normal);
                    XYZ point13 = point.OffsetPoint(_height / 2, _facingDirect.Negate());
                    point13 = point13.OffsetPoint(_width / 2, _normal.Negate());

                    // Create direction vector
                    XYZ direct = (point13 - point12).Normalize();

                    // Find max length - or min length if length is negative
                    double distL1 = (colWidthAtMiddleFace - cover) / SystemMath.Cos(angle);
                    if (_l1 > distL1)
                    {
                        _l1 = distL1;
                    }

                    if (isBarLenghtEnough)
                    {
                        // Corbel height at the front leg, interpolated linearly from the full
                        // height at the -normal face to heightShort at the +normal face. Height 2,
                        // heightShort 1, width 1 and fOffset plus half a bar 0.1 give 2 - 1 × 0.9
                        // = 1.1.
                        double maxHeight = _height - (_height - _heightShort) * (_width - _fOffset - _barDiam / 2) / _width;
                        point = point.OffsetPoint(_width / 2 - _fOffset - _barDiam / 2, _normal);
                        point = point.OffsetPoint(_height / 2 - _topOffset, _facingDirect);

                        // The vertical leg stops at the slope-adjusted bottom offset above the
                        // sloped bottom.
                        point1 = point.OffsetPoint(maxHeight - _topOffset - (_botOffset + _barDiam / 2) / SystemMath.Cos(angle), _facingDirect.Negate());
                        if (_parallel)
                        {
                            // direct3 replaces direct for the far-side sloped leg; point14 is
                            // placed 2 × width along -normal from point12.
                            XYZ point14 = point12.OffsetPoint(_width * 2, _normal.Negate());
                            XYZ direct3 = (point13 - point14).Normalize();
                            // The bottom leg follows the slope over the corbel's run to the front
                            // leg, plus L1 into the column.
                            point2 = point1.OffsetPoint((_width - _fOffset - _barDiam / 2) / SystemMath.Cos(angle) + _l1, direct);
                            point3 = point.OffsetPoint(_totalWidth - 2 * _fOffset - _barDiam, _normal.Negate());
                            point4 = point1.OffsetPoint(_totalWidth - 2 * _fOffset - _barDiam, _normal.Negate());
                            point5 = point4.OffsetPoint(point1.DistanceTo(point2), direct3);
                        }
                        else
                        {
                            point2 = point1.OffsetPoint((_width - _fOffset - _barDiam / 2) / SystemMath.Cos(angle) + _l1, direct);
                        }
                    }
                    else
                    {
                        // Too shallow: the shape is only the sloped bottom leg. It starts at
                        // point12, lifted by the slope-adjusted bottom offset and moved fOffset /
                        // cos(angle) along the slope.
                        point = point12.OffsetPoint((_botOffset + _barDiam / 2) / SystemMath.Cos(angle), _facingDirect);
                        point = point.OffsetPoint(_fOffset / SystemMath.Cos(angle), direct);
                        if (_parallel)
                        {
                            XYZ point14 = point12.OffsetPoint(_width * 2, _normal.Negate());
                            XYZ direct3 = (point13 - point14).Normalize();
                            // Parallel: the legs are the sloped leg, a horizontal leg across to
                            // the far side, and a far-side sloped leg of equal length along
                            // direct3.
                            point1 = point.OffsetPoint(_width - (_fOffset + _barDiam / 2) / SystemMath.Cos(angle) + _l1, direct);
                            point2 = point.OffsetPoint(_totalWidth - 2 * _fOffset - _barDiam, _normal.Negate());
                            point3 = point2.OffsetPoint(point.DistanceTo(point1), direct3);
                        }
                        else
                        {
                            point1 = point.OffsetPoint(_width - (_fOffset + _barDiam / 2) / SystemMath.Cos(angle) + _l1, direct);
                        }
                    }
                }
            }
            else if (_barType == RowPosition.Bar5)
            {
                // Bar5 is one straight bar along the corbel length at the top front. It runs from
                // lOffset in from one end to rOffset in from the other, so length 3 with both
                // offsets 0.1 gives a 2.8 bar.
                point = centerPoint.OffsetPoint(_length / 2 - _lOffset, _handleDirect.Negate());
                point = point.OffsetPoint(_width / 2 - _fOffset - _barDiam / 2, _normal);
                point = point.OffsetPoint(_height / 2 - _topOffset - _barDiam / 2, _facingDirect);

                point1 = point.OffsetPoint(_length - _lOffset - _rOffset, _handleDirect);
            }
            else if (_barType == RowPosition.Bar6)
            {
                // Bar6 is a loop in the facing and handle plane: down the +handle end, along the
                // bottom, up the -handle end, and later closed across the top. Its bottom offset
                // is divided by cos(angle) on RectCutBot.
                double botOffsetDist = _sectionType == SectionShape.RectCutBot
                    ? (_botOffset + _barDiam / 2) / SystemMath.Cos(angle)
                    : _botOffset + _barDiam / 2;

                // Starts from the face point at the column center line rather than from
                // centerPoint, at the top-offset level and rOffset plus half a bar in from the
                // +handle end.
                point = startPoint.OffsetPoint(_height / 2 - _topOffset - _barDiam / 2, _facingDirect);
                point = point.OffsetPoint(_length / 2 - _rOffset - _barDiam / 2, _handleDirect);

                point1 = point.OffsetPoint(_height - _topOffset - botOffsetDist - _barDiam / 2, _facingDirect.Negate());
                point2 = point1.OffsetPoint(_length - _lOffset - _rOffset - _barDiam, _handleDirect.Negate());
                point3 = point.OffsetPoint(_length - _lOffset - _rOffset - _barDiam, _handleDirect.Negate());
            }
            else if (_barType == RowPosition.Bar7 || _barType == RowPosition.Bar8)
            {
                // Bar7 and Bar8 are horizontal loops at the corbel bottom level. offsetDist moves
                // the start back along -normal to bOffset plus half a bar from the column's far
                // side, or from the far corbel when parallel. Width 1, column 2, bOffset 0.1 and
                // bar 0.02 give 0.5 + 2 - 0.11 = 2.39.
                double offsetDist = _parallel
                    ? 1.5 * _width + colWidthAtMiddleFace - _bOffset - _barDiam / 2
                    : _width / 2 + colWidthAtMiddleFace - _bOffset - _barDiam / 2;

                point = centerPoint.OffsetPoint(_height / 2, _facingDirect.Negate());
                point = point.OffsetPoint(_length / 2 - _lOffset - _barDiam / 2, _handleDirect.Negate());
                point = point.OffsetPoint(offsetDist, _normal.Negate());

                point1 = point.OffsetPoint(_length - _lOffset - _rOffset - _barDiam, _handleDirect);
                // point2 crosses the total width less both offsets and a bar, and point3 brings
                // the loop back level with the start along the normal.
                point2 = point1.OffsetPoint(_totalWidth - _fOffset - _bOffset - _barDiam, _normal);
                point3 = point.OffsetPoint(_totalWidth - _fOffset - _bOffset - _barDiam, _normal);
            }

            // Init curves
            curveList = new List<Curve>();

            // Create Curves
            try
            {
                // Create curves
                Curve curve1 = point != null && point1 != null ? Line.CreateBound(point, point1) : null;
                Curve curve2 = point1 != null && point2 != null ? Line.CreateBound(point1, point2) : null;
                Curve curve3 = point2 != null && point3 != null ? Line.CreateBound(point2, point3) : null;
                Curve curve4 = point3 != null && point4 != null ? Line.CreateBound(point3, point4) : null;
                Curve curve5 = point4 != null && point5 != null ? Line.CreateBound(point4, point5) : null;

                // Add curves to curveList
                if (curve1 != null) curveList.Add(curve1);
                if (curve2 != null) curveList.Add(curve2);
                if (curve3 != null) curveList.Add(curve3);
                if (curve4 != null) curveList.Add(curve4);
                if (curve5 != null) curveList.Add(curve5);

                // Adjust curves left side
                if (_barType == RowPosition.Bar7 || _barType == RowPosition.Bar6)
                {
                    // Bar6 and Bar7 get a fourth leg from point3 back to point. The first leg and
                    // this closing leg each get a half-bar LenthenCurve adjustment at the corner
                    // where the loop meets itself.
                    curve4 = Line.CreateBound(point3, point);
                    curveList[0] = curveList[0].LenthenCurve(_barDiam / 2, 0);
                    curve4 = curve4.LenthenCurve(0, _barDiam / 2);
                    curveList.Add(curve4);
                }
                else if (_barType == RowPosition.Bar8)
                {
                    // Bar8 also repeats the first leg as a fifth leg. AdjustCurvesByCorbelWidth
                    // relies on this count, since it reaches index 4.
                    curve4 = Line.CreateBound(point3, point);
                    curve5 = Line.CreateBound(point, point1);
                    curveList[0] = curveList[0].LenthenCurve(_barDiam / 2, 0);
                    curve5 = curve5.LenthenCurve(0, _barDiam / 2);
                    curveList.Add(curve4);
                    curveList.Add(curve5);
                }

            }
            catch (Exception)
            {
                // If a line creation or adjustment fails, the build ends early and returns only
                // the legs added so far, possibly none.
                return curveList;
            }

            return curveList;
        }

        /// <summary>
        /// Get multiple curves (create duplicate by bar position and count)
        /// </summary>
        /// <returns></returns>
        private List<List<List<Curve>>> GetMultiOriginCurves()
        {
            // Result layout: each inner list is one bar, each middle list is one set of spaced
            // bars, and parallel cases can add a second set.
            List<Curve> originCurves = GetOriginCurveByBarType();

            // Init List
            List<List<Curve>> curveByNumberList = new List<List<Curve>>();
            List<List<List<Curve>>> curveGroup = new List<List<List<Curve>>>();

            // Create all curve list
            if ((_barType == RowPosition.Bar1) || (_barType == RowPosition.Bar2) || (_barType == RowPosition.Bar3) || (_barType == RowPosition.Bar4)){
                //check is enough condition to bar 4 (front face contain multi-bar)
                if (_barType == RowPosition.Bar4 && _sectionType == SectionShape.RectCutBot && _parallel){
                    // On sloped parallel corbels a Bar4 is split into its two ends, legs 0 and 1
                    // and legs 3 and 4, or legs 0 and 2 on a corbel too shallow for the vertical
                    // leg, each spaced on its own; the leg joining the two ends is left out.
                    int half = originCurves.Count / 2;
                    List<Curve> originCurves1 = originCurves.Take(half).ToList();
                    List<Curve> originCurves2 = originCurves.Skip(half + 1).ToList();

                    // Each half gets its own spacing along the corbel length, starting at lOffset
                    // as in the general case.
                    List<List<Curve>> curveByNumberList1 = GetOffsetCurves(originCurves1);
                    List<List<Curve>> curveByNumberList2 = GetOffsetCurves(originCurves2);

                    curveGroup.Add(curveByNumberList1);
                    curveGroup.Add(curveByNumberList2);
                }
                else{
                    // If more than 1 rebar for each row position, offset = L/(count-1)
                    List<Curve> newCurveList = CurveShapeGenerator.GetCurvesOffsetByDirection(originCurves, _lOffset, _handleDirect);
                    // Copies run along the handle direction from lOffset to length - rOffset.
                    // Length 3, offsets 0.1 and count 3 give a 2.8 span and a 1.4 step, so bars
                    // sit at 0.1, 1.5 and 2.9; a negative span adds no set.
                    double length = _length - _lOffset - _rOffset;
                    double stepLength = _count > 1 ? (double)length / (_count - 1) : length;

                    if (length >= 0){
                        curveByNumberList.Add(newCurveList);
                        for (int i = 1; i < _count; i++){
                            newCurveList = CurveShapeGenerator.GetCurvesOffsetByDirection(newCurveList, stepLength, _handleDirect);
                            curveByNumberList.Add(newCurveList);
                        }
                        curveGroup.Add(curveByNumberList);
                    }
                }
            }
            else if (_barType == RowPosition.Bar5){
                // Bar5 is not spaced along its length. The parallel case adds one copy moved
                // across the total width less both front offsets and a bar.
                curveByNumberList.Add(originCurves);

                if (_parallel){
                    List<Curve> newCurveList = CurveShapeGenerator.GetCurvesOffsetByDirection(originCurves, _totalWidth - 2 * _fOffset - _barDiam, _normal.Negate());
                    curveByNumberList.Add(newCurveList);
                }
                curveGroup.Add(curveByNumberList);
            }
            else if (_barType == RowPosition.Bar6){
                // Bar6 loops are spaced along the normal from bOffset over width - fOffset -
                // bOffset. Width 1, both offsets 0.1 and count 3 give a 0.8 span and a 0.4 step.
                List<Curve> newCurveList = CurveShapeGenerator.GetCurvesOffsetByDirection(originCurves, _bOffset, _normal);

                double length = _width - _fOffset - _bOffset;
                bool noError = length >= 0;
                double stepLength = _count > 1 ? (double)length / (_count - 1) : length;
                if (noError)
                {
                    if (length < stepLength)
                    {
                        _count = 1;
                    }

                    // On RectCutBot each copy is made from the origin at its absolute distance and
                    // reshaped right after it is added, so index i names the new copy; the rising
                    // sloped bottom lowers each loop's height.
                    if (_sectionType == SectionShape.RectCutBot){
                        if (_count == 1){
                            curveByNumberList.Add(newCurveList);
                            AdjustCurvesByCorbelHeight(curveByNumberList, _bOffset, 0);
                        }
                        else{
                            for (int i = 0; i < _count; i++){
                                double dist = _bOffset + stepLength * i;
                                newCurveList = CurveShapeGenerator.GetCurvesOffsetByDirection(originCurves, dist, _normal);
                                curveByNumberList.Add(newCurveList);
                                AdjustCurvesByCorbelHeight(curveByNumberList, dist, i);
                            }
                        }
                    }
                    else{
                        curveByNumberList.Add(newCurveList);
                        for (int i = 1; i < _count; i++){
                            newCurveList = CurveShapeGenerator.GetCurvesOffsetByDirection(newCurveList, stepLength, _normal);
                            curveByNumberList.Add(newCurveList);
                        }
                    }

                    curveGroup.Add(curveByNumberList);

                    // Mirrored loops are made in reverse order, and the k-th from the last moves
                    // total width - 2 × (fOffset + k × step) along -normal. Total width 4, fOffset
                    // 0.1 and step 0.4 give 3.8, then 3.0.
                    if (_parallel){
                        List<List<Curve>> curveByLimitList = new List<List<Curve>>();

                        for (int i = curveByNumberList.Count - 1; i >= 0; i--){
                            int index = curveByNumberList.Count - 1 - i;
                            var dist = _totalWidth - 2 * (_fOffset + index * stepLength);
                            List<Curve> horCurveList = CurveShapeGenerator.GetCurvesOffsetByDirection(curveByNumberList[i], dist, _normal.Negate());
                            curveByLimitList.Add(horCurveList);
                        }
                        curveGroup.Add(curveByLimitList);
                    }
                }
            }
            else if (_barType == RowPosition.Bar7 || _barType == RowPosition.Bar8){
                // Bar7 and Bar8 loops are stacked upward along the facing direction from
                // botOffset, over the height less both offsets.
                List<Curve> newCurveList = CurveShapeGenerator.GetCurvesOffsetByDirection(originCurves, _botOffset, _facingDirect);

                double length = _height - _botOffset - _topOffset;
                if (length >= 0){
                    double stepLength = _count > 1 ? (double)length / (_count - 1) : length;
                    if (length < stepLength){
                        _count = 1;
                    }

                    // On RectCutBot each layer is built from the origin at its absolute height and
                    // then refit by AdjustCurvesByCorbelWidth to the corbel and column width at
                    // that height.
                    if (_sectionType == SectionShape.RectCutBot){
                        if (_count == 1){
                            curveByNumberList.Add(newCurveList);
                            AdjustCurvesByCorbelWidth(curveByNumberList, originCurves, 0);
                        }
                        else
                        {
                            for (int i = 0; i < _count; i++)
                            {
                                newCurveList = CurveShapeGenerator.GetCurvesOffsetByDirection(originCurves, stepLength * i + _botOffset, _facingDirect);
                                curveByNumberList.Add(newCurveList);
                                AdjustCurvesByCorbelWidth(curveByNumberList, originCurves, i);
                            }
                        }
                    }
                    else
                    {
                        curveByNumberList.Add(newCurveList);
                        for (int i = 1; i < _count; i++)
                        {
                            newCurveList = CurveShapeGenerator.GetCurvesOffsetByDirection(newCurveList, stepLength, _facingDirect);
                            curveByNumberList.Add(newCurveList);
                        }
                    }

                    curveGroup.Add(curveByNumberList);
                }
            }

            return curveGroup;
        }

        /// <summary>
        /// Get rebar curves grouped by distance
        /// </summary>
        /// <returns></returns>
        public List<List<List<Curve>>> GetMultipleCurvesGrouped()
        {
            // Get curves
            List<List<List<Curve>>> curves = GetMultiOriginCurves();

            // Check if bar is bar7,8
            bool isBar678 = _barType == RowPosition.Bar7 ||
                            _barType == RowPosition.Bar8;

            // Check Group by length
            if (_barType == RowPosition.Bar6 && _parallel)
            {
                // Parallel Bar6 sets are grouped with GetCurvesGroupByLength. Every other case
                // goes through GetColumnCurvesGroupByLength with the Bar7/Bar8 flag, and both
                // results are then passed to GetCurvesGroupByDistance with 0.
                return CurveShapeGenerator.GetCurvesGroupByDistance(CurveShapeGenerator.GetCurvesGroupByLength(curves), 0);
            }
            return CurveShapeGenerator.GetCurvesGroupByDistance(CurveShapeGenerator.GetColumnCurvesGroupByLength(curves, isBar678), 0);
        }

        /// <summary>
        /// Adjust curves by corbel width
        /// base on shape: rectangle and cut off bottom
        /// </summary>
        /// <param name="multiOriginCurves">massive curves list</param>
        /// <param name="originCurves">origin curve list before offset</param>
        private void AdjustCurvesByCorbelWidth(List<List<Curve>> multiOriginCurves, List<Curve> originCurves, int i)
        {
            // Both heights come from the first leg's start point, so their difference is how far
            // layer i sits above the origin layer.
            double targetHeight = originCurves[0].GetEndPoint(0).Z;
            double targetHeight1 = multiOriginCurves[i][0].GetEndPoint(0).Z;

            //calculate actual length at middle face
            double paramAtCorbelMiddleFace = (targetHeight1 - targetHeight) / _height;
            // The rise divided by the corbel height is a corbel parameter: a layer 1.0 above the
            // origin on a corbel of height 2 reads the corbel width at 0.5.
            double curCorbelWidth = _corbelData.GetCorbelInstanceWidthAtParameter(paramAtCorbelMiddleFace);
            Curve columnCurve = _columnData.GetLocationCurve();

            //get total length of column local curve, and check if column is slanted at column height
            double startPointZ = columnCurve.GetEndPoint(0).Z;
            double colCurveLength = columnCurve.Length;
            // The column parameter is found as in GetOriginCurveByBarType, but from this layer's
            // height and without rounding.
            double curHeight = (targetHeight1 - startPointZ) / colCurveLength;
            double curColWidth = _normal.IsVectorsEqualAnySide(_columnData.HandleDirect)
                ? _columnData.GetElementInstanceWidthAtParameter(curHeight)
                : _columnData.GetElementInstanceHeightAtParameter(curHeight);

            //caculate total width from column in case of 1-row-2-bar position (not for bar7-8)
            double totalWidth = _parallel ? 2 * curCorbelWidth + curColWidth : curCorbelWidth + curColWidth;

            //get to offset length
            double offsetDist = _totalWidth - totalWidth;

            //adjust cutoff bottom for bar7,8
            if (SystemMath.Round(offsetDist, 4) != 0)
            {
                // offsetDist is the origin-level total width minus this layer's total width;
                // differences that round to 0 at four decimals are skipped. On RectCutBot, Bar7
                // and Bar8 add (fOffset + half a bar) × (1/sin(angle) - 1) per side, twice when
                // parallel: about 0.041 at 45° with 0.1.
                if (_sectionType == SectionShape.RectCutBot)
                {
                    if (_barType == RowPosition.Bar7 || _barType == RowPosition.Bar8)
                    {
                        double angle = SystemMath.Atan((_height - _heightShort) / _width);
                        double dist = (_fOffset + _barDiam / 2) * (1 / SystemMath.Sin(angle) - 1);
                        offsetDist = _parallel ? offsetDist + 2 * dist : offsetDist + dist;
                    }
                }

                // Parallel: leg 0 moves along +normal and leg 2 along -normal, each by half of
                // offsetDist, and legs 1 and 3 get -offsetDist/2 at both ends through
                // LenthenCurve. Otherwise only leg 2 moves, by the full amount, and legs 1 and 3
                // are adjusted at one end.
                if (_barType == RowPosition.Bar7)
                {
                    if (_parallel)
                    {
                        multiOriginCurves[i][0] = CurveShapeGenerator.OffsetCurveByDirection(multiOriginCurves[i][0], _normal, offsetDist / 2);
                        multiOriginCurves[i][2] = CurveShapeGenerator.OffsetCurveByDirection(multiOriginCurves[i][2], _normal.Negate(), offsetDist / 2);

                        multiOriginCurves[i][1] = multiOriginCurves[i][1].LenthenCurve(-offsetDist / 2, -offsetDist / 2);
                        multiOriginCurves[i][3] = multiOriginCurves[i][3].LenthenCurve(-offsetDist / 2, -offsetDist / 2);
                    }
                    else
                    {
                        multiOriginCurves[i][2] =
                            CurveShapeGenerator.OffsetCurveByDirection(multiOriginCurves[i][2], _normal.Negate(),
                                offsetDist);

                        multiOriginCurves[i][1] = multiOriginCurves[i][1].LenthenCurve(0, -offsetDist);
                        multiOriginCurves[i][3] = multiOriginCurves[i][3].LenthenCurve(-offsetDist, 0);
                    }
                }
                else if (_barType == RowPosition.Bar8)
                {
                    // Bar8 follows Bar7's rule; when parallel it also moves leg 4, the repeated
                    // first leg, together with leg 0.
                    if (_parallel)
                    {
                        multiOriginCurves[i][0] = CurveShapeGenerator.OffsetCurveByDirection(multiOriginCurves[i][0], _normal, offsetDist / 2);
                        multiOriginCurves[i][2] = CurveShapeGenerator.OffsetCurveByDirection(multiOriginCurves[i][2], _normal.Negate(), offsetDist / 2);
                        multiOriginCurves[i][4] = CurveShapeGenerator.OffsetCurveByDirection(multiOriginCurves[i][4], _normal, offsetDist / 2);

                        multiOriginCurves[i][1] = multiOriginCurves[i][1].LenthenCurve(-offsetDist / 2, -offsetDist / 2);
                        multiOriginCurves[i][3] = multiOriginCurves[i][3].LenthenCurve(-offsetDist / 2, -offsetDist / 2);
                    }
                    else
                    {
                        multiOriginCurves[i][2] = CurveShapeGenerator.OffsetCurveByDirection(multiOriginCurves[i][2], _normal.Negate(), offsetDist);

                        multiOriginCurves[i][1] = multiOriginCurves[i][1].LenthenCurve(0, -offsetDist);
                        multiOriginCurves[i][3] = multiOriginCurves[i][3].LenthenCurve(-offsetDist, 0);
                    }
                }
            }
        }


        /// <summary>
        /// Adjust curves by corbel height
        /// base on shape: rectangle and cut off bottom
        /// </summary>
        /// <param name="multiOriginCurves">massive curves list</param>
        /// <param name="offsetDist">offset distance from curve list</param>
        private void AdjustCurvesByCorbelHeight(List<List<Curve>> multiOriginCurves, double offsetDist, int i)
        {
            // Calculate max height
            double acctHeightRatio = offsetDist / _width;
            // Corbel height at offsetDist across the width, interpolated as in the Bar4 case.
            // Height 2, heightShort 1, width 1 and offsetDist 0.3 give 1.7, so the loop loses 0.3.
            double maxHeight = _height - (_height - _heightShort) * acctHeightRatio;

            //calculate offset length
            double offsetLength = _height - maxHeight;

            //offset to curve
            if (SystemMath.Round(offsetLength, 4) != 0)
            {
                // Leg 1, the bottom, moves up along the facing direction, and the vertical legs 0
                // and 2 get -offsetLength at the ends that meet it; leg 3 at the top is unchanged.
                multiOriginCurves[i][1] = CurveShapeGenerator.OffsetCurveByDirection(multiOriginCurves[i][1], _facingDirect, offsetLength);
                multiOriginCurves[i][0] = multiOriginCurves[i][0].LenthenCurve(0, -offsetLength);
                multiOriginCurves[i][2] = multiOriginCurves[i][2].LenthenCurve(-offsetLength, 0);
            }
        }

        /// <summary>
        /// Spaces one half of a split Bar4 along the handle direction, with the same lOffset start
        /// and (length - lOffset - rOffset) / (count - 1) step as the general Bar1 to Bar4 case. A
        /// negative span returns an empty list.
        /// </summary>
        private List<List<Curve>> GetOffsetCurves(List<Curve> originCurves)
        {
            List<List<Curve>> curveList = new List<List<Curve>>();
            List<Curve> newCurveList = CurveShapeGenerator.GetCurvesOffsetByDirection(originCurves, _lOffset, _handleDirect);

            double length = _length - _lOffset - _rOffset;
            double stepLength = _count > 1 ? (double)length / (_count - 1) : length;
            if (length >= 0)
            {
                curveList.Add(newCurveList);
                for (int i = 1; i < _count; i++)
                {
                    newCurveList = CurveShapeGenerator.GetCurvesOffsetByDirection(newCurveList, stepLength, _handleDirect);
                    curveList.Add(newCurveList);
                }
            }
            return curveList;
        }

    }
}
