using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SybeMex.Geometry;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SybeMex.CollectionExtensions;
namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnStirrupReinforcement
{
    /// <summary>
    /// Class creates curves and curve lists for different settings (shapes, layouts, types) for column stirrups
    /// Класс создает кривые и списки кривых для различных настроек (форм, раскладок, типов) для хомутов колонн.
    /// </summary>
    public class ColumnStirrupCurvesCreator
    {
        /* Основные поля с данными о колонне, арматуре, размещении, ориентировке*/
        /// <summary>
        /// Base column of the element
        /// Базовая колонна, для которой создается армирование
        /// </summary>
        private readonly Element _element;
        /// <summary>
        /// Field with column data
        /// Класс сбора геометрических данных
        /// </summary>
        private readonly ColumnDataCollector _elementData;
        /// <summary>
        /// Config rebar type
        /// Базовый тип арматуры
        /// </summary>
        private readonly RebarBarType _rebarType;
        /// <summary>
        /// Config rebar type for maximal diameter
        /// Тип арматуры для максимального диаметра
        /// </summary>
        private readonly RebarBarType _rebarTypeMax;
        /// <summary>
        /// Config rebar start hook
        /// Размер крюка арматуры
        /// </summary>
        private readonly string _rebarStartHook;
        /// <summary>
        /// Config rebar end hook
        /// Размер крюка арматуры
        /// </summary>
        private readonly string _rebarEndHook;
        /// <summary>
        /// Config rebar distribution type
        /// Тип распределения арматуры
        /// </summary>
        private readonly BarLayoutType _layoutType;
        /// <summary>
        /// Config rebar shape type
        /// Тип арматуры
        /// </summary>
        private readonly BarShape _barShape;
        /// <summary>
        /// Config position points for 1st and 2nd bar
        /// Позиция стержня для первой и второй точки расчета
        /// </summary>
        private readonly RowPosition _refBars;
        /// <summary>
        /// Config cover value on the top
        /// Защитный слой сверху
        /// </summary>
        private readonly double _topCover;
        /// <summary>
        /// Config cover value on the bottom
        /// Защитный слой снизу
        /// </summary>
        private readonly double _botCover;
        /// <summary>
        /// Config cover value on the left 
        /// Защитный слой слева
        /// </summary>
        private readonly double _leftCover;
        /// <summary>
        /// Config cover value on the right
        /// Защитный слой справа
        /// </summary>
        private readonly double _rightCover;
        /// <summary>
        /// Config only TopExtension if shape is UShape(value (+) - interior, value (-) - exterior)
        /// Вылет стержня вверх для U-образной арматуры (интерьер - внутрь  + , вылет - наружу  - )
        /// </summary>
        private readonly double _topExtension;
        /// <summary>
        /// Config USahpe length 
        /// Длина U-образной арматуры
        /// </summary>
        private readonly double _uShapeLength;
        /// <summary>
        /// Config the step between two bars with count = 1 for the first group
        /// Растояние между двумя стержнями с кол-вом = 1 для первой группы
        /// </summary>
        private readonly double _l1;
        /// <summary>
        /// Config the step between two bars with count = 1 for the second group
        /// Растояние между двумя стержнями с кол-вом = 1 для второй группы
        /// </summary>
        private readonly double _l2;
        /// <summary>
        /// Config the step between two bars with count = 1 for the third group
        /// Растояние между двумя стержнями с кол-вом = 1 для третьей группы
        /// </summary>
        private readonly double _l3;
        /// <summary>
        /// Config frequency of the bars for the first group
        /// Частота стержней первой группы
        /// </summary>
        private readonly double _step1;
        /// <summary>
        /// Config frequency of the bars for the second group
        /// Частота стержней второй группы
        /// </summary>
        private readonly double _step2;
        /// <summary>
        /// Config frequency of the bars for the second group
        /// Частота стержней трентьей группы
        /// </summary>
        private readonly double _step3;
        /// <summary>
        /// Config the start offset for the column line
        /// Смещение от начала оси
        /// </summary>
        private readonly double _startOffset;
        /// <summary>
        /// Config the end offset for the column line
        /// Смещение от конца оси
        /// </summary>
        private readonly double _endOffset;
        /// <summary>
        /// Config the end offset for all bars to the top and right
        /// Смещение для всех стержней вверх и вправо
        /// </summary>
        private readonly double _offset;
        /// <summary>
        /// Config the start number of the first bar for 1 bar layout type
        /// Начальный номер первого стержня для типа размещения - 1 стержень
        /// </summary>
        private readonly int _firstBar;
        /// <summary>
        /// Config the start number of the second bar for 1 bar layout type
        /// Начальный номер второго стержня для типа размещения - 1 стержень
        /// </summary>
        private int _sndBar;
        /// <summary>
        /// Config distance from center to center for all bars ordered from botom to top
        /// Расстояния от центра до центра для всех стержней
        /// </summary>
        private readonly List<double> _distFromCenter;
        /// <summary>
        /// Config distance from center to center of the main bars
        /// Расстояние от центра до центра для главных стержней
        /// </summary>
        private readonly double _verDist;
        /// <summary>
        /// Config diameter of the main bars
        /// Диаметр главных стержней
        /// </summary>
        private readonly double _mainBarDiam;
        /// <summary>
        /// Config section shape of the main bars
        /// Тип сечения колонны
        /// </summary>
        private readonly SectionShape _mainBarSection;
        /// <summary>
        /// Config the type with min diameter
        /// Тип арматуры с минимальным диаметров
        /// </summary>
        private readonly RebarBarType _barTypeByMinDiam;
        /// <summary>
        /// Config the min as diameter 
        /// Минимальная оправка
        /// </summary> 
        private readonly double _minBendDiamByType;
        /// <summary>
        /// Column section type
        /// Тип сечения колонны
        /// </summary>
        private SectionShape _sectionType;
        /// <summary>
        /// Element normal
        /// Нормаль колонны
        /// </summary>
        private readonly XYZ _normal;
        /// <summary>
        /// Element facing direction
        /// Ориентация фасадной части колонны
        /// </summary>
        private readonly XYZ _facingDirect;
        /// <summary>
        /// Element handle direction 
        /// Ориентация боковой части колонны
        /// </summary>
        private readonly XYZ _handleDirect;
        /// <summary>
        /// Column height
        /// Высота колонны
        /// </summary>
        private double _height;
        /// <summary>
        /// Column width
        /// Ширина колонны
        /// </summary>
        private double _width;
        /// <summary>
        /// Column flange height
        /// Высота полки колонны
        /// </summary>
        private double _flangeHeight;
        /// <summary>
        /// Column second flange height
        /// Высота второй полки колонны
        /// </summary>
        private double _flangeHeight2;
        /// <summary>
        /// Column flange width
        /// Ширина полки колонны
        /// </summary>
        private double _flangeWidth;
        /// <summary>
        /// Column second flange height
        /// Ширина второй полки колонны
        /// </summary>
        private double _flangeWidth2;
        /// <summary>
        /// Column web height
        /// Высота стенки колонны
        /// </summary>
        private double _webHeight;
        /// <summary>
        /// Column web height
        /// Высота стенки колонны
        /// </summary>
        private double _webHeight2;
        /// <summary>
        /// Column web width
        /// Ширина стенки колонны
        /// </summary>
        private double _webWidth;
        /// <summary>
        /// Column long length
        /// Длина колонны
        /// </summary>
        private double _columnLengthLong;
        /// <summary>
        /// Beam solid (revit default element does not have it)
        /// Твердое тело элемента
        /// </summary>
        private readonly Solid _instanceSolid;
        /// <summary>
        /// Element location curve
        /// Кривая расположения элемента
        /// </summary>
        private readonly Curve _locCurve;
        /// <summary>
        /// Property there is any stirrups outside
        /// Свойство очистки кривых для арматуры, расположенной за пределами контура бетона
        /// </summary>
        private bool _cutStirrup;
        /// <summary>
        /// First corner point of the stirrup
        /// Первая угловая точка хомута
        /// </summary>
        private XYZ _pt1;
        /// <summary>
        /// Second corner point of the stirrup
        /// Вторая угловая точка хомута
        /// </summary>
        private XYZ _pt2;
        /// <summary>
        /// Third corner point of the stirrup
        /// Третья угловая точка хомута
        /// </summary>
        private XYZ _pt3;
        /// <summary>
        /// Fourth corner point of the stirrup
        /// Четвертая угловая точка хомута
        /// </summary>
        private XYZ _pt4;
        /// <summary>
        /// Bar diameter
        /// Диаметр арматуры
        /// </summary>
        private readonly double _barDiam;
        /// <summary>
        /// Bar diameter of a type with min diameter
        /// Диаметр арматуры типа с минимальным диаметром
        /// </summary>
        private readonly double _barDiamMin;
        /// <summary>
        /// Bar diameter of a type with max diameter
        /// Диаметр арматуры типа с максимальным диаметром
        /// </summary>
        private readonly double _barDiamMax;
        /// <summary>
        /// Default constructor of the class
        /// Конструктор класса
        /// </summary>
        /// <param name="element">Base element</param>
        /// <param name="elementData">Geometric data of the element</param>
        /// <param name="rebarConfig">Stirrup config for the element</param>
        /// <param name="covers">Element covers</param>
        /// <param name="rebarType">Revit rebar type</param>
        /// <param name="rebarTypeMax">Revit rebar type with max diameter</param>
        /// <param name="mainBarData">Main bar data: DistFromcenter /list/, verticalDistance /double/, max diameter of all main bar /double/, section of bars /SectionShape/</param>
        /// <param name="minDiamByType">RebarType with min bin diameter and its min bend diameter</param>
        public ColumnStirrupCurvesCreator(Element element, ColumnDataCollector elementData, ColumnStirrupItemInConfig rebarConfig, BeamCover covers, RebarBarType rebarType, RebarBarType rebarTypeMax, (List<double>, double, double, SectionShape) mainBarData, (RebarBarType, double) minDiamByType)
        {
            _element = element; _elementData = elementData;
            _rebarType = rebarType; _rebarTypeMax = rebarTypeMax; _rebarStartHook = rebarConfig.StartHookType.Id; _rebarEndHook = rebarConfig.EndHookType.Id;
            _layoutType = rebarConfig.LayoutType; _barShape = rebarConfig.BarShape; _refBars = rebarConfig.RowPos;
            _topCover = covers.Top; _botCover = covers.Bottom; _leftCover = covers.Left; _rightCover = covers.Right;
            _topExtension = rebarConfig.TopExtension; _uShapeLength = rebarConfig.UShapeLength;
            _l1 = rebarConfig.L1; _l2 = rebarConfig.L2; _l3 = rebarConfig.L3; _step1 = rebarConfig.StepL1; _step2 = rebarConfig.StepL2; _step3 = rebarConfig.StepL3;
            _startOffset = rebarConfig.StartOffset; _endOffset = rebarConfig.EndOffset; _offset = rebarConfig.Offset;
            // The main bar distances are negated once here, and every horizontal stirrup shift
            // later reads them with this flipped sign.
            _distFromCenter = ReverseDistsList(mainBarData.Item1);
            _verDist = mainBarData.Item2; _mainBarDiam = mainBarData.Item3;
            // A bar index larger than the number of main bars falls back to 1. Indices are
            // 1-based, and dist1 and dist2 read _distFromCenter[index - 1].
            _firstBar = rebarConfig.FirstBar > _distFromCenter.Count ? 1 : rebarConfig.FirstBar;
            // Same fallback as for the first bar. The two indices are swapped later, so either one
            // may be the larger.
            _sndBar = rebarConfig.SecondBar > _distFromCenter.Count ? 1 : rebarConfig.SecondBar;
            _mainBarSection = mainBarData.Item4;
            _barTypeByMinDiam = minDiamByType.Item1; _minBendDiamByType = minDiamByType.Item2;
            // A missing rebar type gives a diameter of 0, so the cover and bend offsets then
            // shrink to the cover values alone.
            _barDiam = rebarType?.BarModelDiameter ?? 0;
            _barDiamMin = _barTypeByMinDiam?.BarModelDiameter ?? 0;
            _barDiamMax = rebarTypeMax?.BarModelDiameter ?? 0;
            _sectionType = _elementData.SectionType;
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
            _instanceSolid = _elementData.InstanceSolid;
            _locCurve = _elementData.GetLocationCurve();
        }

        /*Public methods - Oustide call*/

        /// <summary>
        /// Mthod creates stirrirup curves (all demanded types) grouped in lists by length
        /// Метод создает кривые для хомутов (всех типов арматуры) сгруппированные в списки по длине
        /// </summary>
        /// <returns>Returns a list of grouped lists with stirrup curves / Возвращает список сгруппированных списков с кривыми для хомутов</returns>
        public List<List<List<Curve>>> GetStirrupMultipleCurvesGrouped()
        {
            
            // Stirrups are first trimmed to the concrete solid, then grouped by length, and then
            // grouped again by distance with zero tolerance.
            var multipleStirrups = CurveShapeGenerator.GetColumnCurvesGroupByLength(GetMultipleStirrupCurvesBySolid().Item1, true);
            return CurveShapeGenerator.GetCurvesGroupByDistance(multipleStirrups, 0);
        }

        /*Private methods - Inside*/

        /// <summary>
        /// Method gets a center point for the column
        /// Метод итерациоонно вычесляет центральную точку для колонны
        /// </summary>
        /// <returns>Returns center point of column face which is tha base for the stirrup curve /Возвращает центральную точку контура колонны - базовую для создания кривых</returns>
        private XYZ GetColumnStartCenterPoint()
        {
            var startPoint = _elementData.GetFaceCenterPointByWidthHeight();
            // Builds a line through the face center along the column normal, long enough to pass
            // through the whole element, so it can be intersected with the solid.
            var sideP1 = PointUtils.OffsetPoint(startPoint, _locCurve.Length, _normal.Negate());
            var sideP2 = PointUtils.OffsetPoint(startPoint, _locCurve.Length, _normal);
            var axisLine = Line.CreateBound(sideP1, sideP2);
            // Two probes are placed half the section height to either side of the axis. The longer
            // solid intersection decides which side the body really spans.
            var curve1 = CurveShapeGenerator.OffsetCurveByDirection(axisLine, _facingDirect, _height / 2);
            var curve2 = CurveShapeGenerator.OffsetCurveByDirection(axisLine, _facingDirect.Negate(), _height / 2);
            try
            {
                // A solid intersection may return several segments. They are merged into one span
                // from the first segment's start to the last segment's end.
                var intersection1 = _instanceSolid.IntersectWithCurve(curve1, null);
                var lineList1 = new List<Curve>();
                foreach (var item in intersection1) lineList1.Add(item);
                if (lineList1.Count != 0) curve1 = Line.CreateBound(lineList1.First().GetEndPoint(0), lineList1.Last().GetEndPoint(1));
                var intersection2 = _instanceSolid.IntersectWithCurve(curve2, null);
                var lineList2 = new List<Curve>();
                foreach (var item in intersection2) lineList2.Add(item);
                if (lineList2.Count != 0) curve2 = Line.CreateBound(lineList2.First().GetEndPoint(0), lineList2.Last().GetEndPoint(1));
            }
            catch (Exception) { }
            // The start point is moved back by half the height onto the axis, at the start of the
            // longer probe. _columnLengthLong is set here and later used as the stirrup placement
            // length.
            if (curve1.Length >= curve2.Length) { startPoint = PointUtils.OffsetPoint(curve1.GetEndPoint(0), _height / 2, _facingDirect.Negate()); _columnLengthLong = curve1.Length; }
            else { startPoint = PointUtils.OffsetPoint(curve2.GetEndPoint(0), _height / 2, _facingDirect); _columnLengthLong = curve2.Length; }
            // A span longer than the location curve means the probes ran past the body. In that
            // case the face center is shifted half the curve length back, and the curve length is
            // used instead.
            if (_columnLengthLong > _locCurve.Length)
            {
                startPoint = _elementData.GetFaceCenterPointByWidthHeight();
                startPoint = PointUtils.OffsetPoint(startPoint, _locCurve.Length / 2, _normal.Negate());
                _columnLengthLong = _locCurve.Length;
            }
            return startPoint;
        }

        /// <summary>
        /// Method creates an O-shape stirrups at the given parameter
        /// Метод создает кривые хомутов при заданный позиции
        /// </summary>
        /// <param name="param">
        /// Parameter along column line in [0.0,1.0]
        /// параметр позиции вдоль колонны [0.0,1.0]
        /// </param>
        /// <returns>Returns a list of curves for stirrups with oshape bars/Возвращает список кривых для хомутов с у-образной арматурой</returns>
        private List<List<Curve>> GetOShapeCurvesAtStartByPerimeter(double param = -1)
        {
            // -1 is a sentinel that means no parameter was given. The iteratively found start
            // point is then used in place of the point at a parameter along the column.
            var startPoint = param != -1 ? _elementData.GetFaceCenterPointByWidthHeightAtParam(param) : GetColumnStartCenterPoint();
            XYZ point1 = null, point2 = null, point3 = null, point4 = null;
            XYZ wallPoint1 = null, wallPoint2 = null, wallPoint3 = null, wallPoint4 = null;
            Curve item1 = null, item2 = null, item3 = null, item4 = null;
            Curve wallItem1 = null, wallItem2 = null, wallItem3 = null, wallItem4 = null;
            List<List<Curve>> stirrups = new List<List<Curve>>();
            if (_sectionType == SectionShape.Rect)
            {
                // Corner 1 is the top-right inner corner. Starting from the center, it moves half
                // the width and half the height outward, then back by the cover plus half a bar so
                // the bar centerline sits inside the cover.
                point1 = PointUtils.OffsetPoint(PointUtils.OffsetPoint(PointUtils.OffsetPoint(startPoint, _width / 2, _handleDirect), _height / 2, _facingDirect), _rightCover + _barDiam / 2, _handleDirect.Negate());
                point1 = PointUtils.OffsetPoint(point1, _topCover + _barDiam / 2, _facingDirect.Negate());
                // The side lengths are the section size minus both covers minus one full bar
                // diameter, which is two half-bars. For example, a height of 0.5 with covers of
                // 0.05 and a bar of 0.01 gives 0.39.
                point2 = PointUtils.OffsetPoint(point1, _height - _topCover - _botCover - _barDiam, _facingDirect.Negate());
                point3 = PointUtils.OffsetPoint(point2, _width - _leftCover - _rightCover - _barDiam, _handleDirect.Negate());
                point4 = PointUtils.OffsetPoint(point1, _width - _leftCover - _rightCover - _barDiam, _handleDirect.Negate());
            }
            else if (_sectionType == SectionShape.LRight || _sectionType == SectionShape.LLeft || _sectionType == SectionShape.TInvertSym)
            {
                // For LLeft the flange edge is on the handle side. Otherwise the web edge is found
                // by stepping back by the flange width.
                point1 = PointUtils.OffsetPoint(PointUtils.OffsetPoint((_sectionType == SectionShape.LLeft) ? PointUtils.OffsetPoint(startPoint, _width / 2, _handleDirect) : PointUtils.OffsetPoint(startPoint, _width / 2 - _flangeWidth, _handleDirect), _height / 2, _facingDirect), _rightCover + _barDiam / 2, _handleDirect.Negate());
                point1 = PointUtils.OffsetPoint(point1, _topCover + _barDiam / 2, _facingDirect.Negate());
                point2 = PointUtils.OffsetPoint(point1, _height - _topCover - _botCover - _barDiam, _facingDirect.Negate());
                point3 = PointUtils.OffsetPoint(point2, _webWidth - _leftCover - _rightCover - _barDiam, _handleDirect.Negate());
                point4 = PointUtils.OffsetPoint(point1, _webWidth - _leftCover - _rightCover - _barDiam, _handleDirect.Negate());
                // The second loop encloses the flange. It starts from the web loop's corner 3, or
                // from one flange width further along for the other L and T shapes.
                wallPoint1 = (_sectionType == SectionShape.LRight) ? point3 : PointUtils.OffsetPoint(point3, _flangeWidth, _handleDirect.Negate());
                wallPoint2 = PointUtils.OffsetPoint(wallPoint1, _flangeHeight - _topCover - _botCover - _barDiam, _facingDirect);
                wallPoint3 = PointUtils.OffsetPoint(wallPoint2, _width - _leftCover - _rightCover - _barDiam, _handleDirect);
                wallPoint4 = PointUtils.OffsetPoint(wallPoint1, _width - _leftCover - _rightCover - _barDiam, _handleDirect);
                // The flange loop is moved two bar diameters along the normal so that it does not
                // overlap the web loop at the same level.
                wallPoint3 = PointUtils.OffsetPoint(wallPoint3, 2 * _barDiam, _normal);
                wallPoint4 = PointUtils.OffsetPoint(wallPoint4, 2 * _barDiam, _normal);
                wallPoint1 = PointUtils.OffsetPoint(wallPoint1, 2 * _barDiam, _normal);
                wallPoint2 = PointUtils.OffsetPoint(wallPoint2, 2 * _barDiam, _normal);
            }
            else if (_sectionType == SectionShape.LLeft180 || _sectionType == SectionShape.LRight180 || _sectionType == SectionShape.TSym)
            {

                point1 = PointUtils.OffsetPoint(PointUtils.OffsetPoint((_sectionType == SectionShape.LRight180) ? PointUtils.OffsetPoint(startPoint, _width / 2, _handleDirect) : PointUtils.OffsetPoint(startPoint, _width / 2 - _flangeWidth, _handleDirect), _height / 2, _facingDirect), _rightCover + _barDiam / 2, _handleDirect.Negate());
                point1 = PointUtils.OffsetPoint(point1, _topCover + _barDiam / 2, _facingDirect.Negate());
                point2 = PointUtils.OffsetPoint(point1, _height - _topCover - _botCover - _barDiam, _facingDirect.Negate());
                point3 = PointUtils.OffsetPoint(point2, _webWidth - _leftCover - _rightCover - _barDiam, _handleDirect.Negate());
                point4 = PointUtils.OffsetPoint(point1, _webWidth - _leftCover - _rightCover - _barDiam, _handleDirect.Negate());
                wallPoint1 = (_sectionType == SectionShape.LRight180) ? point1 : PointUtils.OffsetPoint(point1, _flangeWidth, _handleDirect);
                wallPoint2 = PointUtils.OffsetPoint(wallPoint1, _flangeHeight - _topCover - _botCover - _barDiam, _facingDirect.Negate());
                wallPoint3 = PointUtils.OffsetPoint(wallPoint2, _width - _leftCover - _rightCover - _barDiam, _handleDirect.Negate());
                wallPoint4 = PointUtils.OffsetPoint(wallPoint1, _width - _leftCover - _rightCover - _barDiam, _handleDirect.Negate());
                wallPoint1 = PointUtils.OffsetPoint(wallPoint1, 2 * _barDiam, _normal);
                wallPoint2 = PointUtils.OffsetPoint(wallPoint2, 2 * _barDiam, _normal);
                wallPoint3 = PointUtils.OffsetPoint(wallPoint3, 2 * _barDiam, _normal);
                wallPoint4 = PointUtils.OffsetPoint(wallPoint4, 2 * _barDiam, _normal);
            }
            else if (_sectionType == SectionShape.Round)
            {
                // Round sections produce only the arc loop. The rectangular corner points stay
                // null, so no rectangle is added below.
                var curveList = GetRoundOShapeStirrup();
                stirrups.Add(curveList);
            }
            if (point1 != null && point2 != null && point3 != null && point4 != null)
            {
                item1 = Line.CreateBound(point1, point2);
                item2 = Line.CreateBound(point2, point3);
                item3 = Line.CreateBound(point3, point4);
                item4 = Line.CreateBound(point4, point1);
            }
            if (wallPoint1 != null && wallPoint2 != null && wallPoint3 != null && wallPoint4 != null)
            {
                wallItem1 = Line.CreateBound(wallPoint1, wallPoint2);
                wallItem2 = Line.CreateBound(wallPoint2, wallPoint3);
                wallItem3 = Line.CreateBound(wallPoint3, wallPoint4);
                wallItem4 = Line.CreateBound(wallPoint4, wallPoint1);
            }
            if (item1 != null && item2 != null && item3 != null && item4 != null)
            {
                // The first and last sides are each extended by half a bar at the closing corner,
                // so the loop ends overlap where the hooks meet.
                item1 = CurveUtils.LenthenCurve(item1, _barDiam / 2, 0);
                item4 = CurveUtils.LenthenCurve(item4, 0, _barDiam / 2);
                var stirrupCurveList = new List<Curve> { item1, item2, item3, item4 };
                stirrups.Add(stirrupCurveList);
            }
            if (wallItem1 != null && wallItem2 != null && wallItem3 != null && wallItem4 != null)
            {
                wallItem1 = CurveUtils.LenthenCurve(wallItem1, _barDiam / 2, 0);
                wallItem4 = CurveUtils.LenthenCurve(wallItem4, 0, _barDiam / 2);
                var wallStirrupCurvesLisr = new List<Curve> { wallItem1, wallItem2, wallItem3, wallItem4 };
                stirrups.Add(wallStirrupCurvesLisr);
            }
            return stirrups;
        }

        /// <summary>
        /// Method creates curves of the demanded shape for one stirrup at the given position
        /// Метод создает кривые для хомута при заданный позиции
        /// </summary>
        /// <param name="param">
        /// Parameter along column line in [0.0,1.0]
        /// параметр позиции вдоль колонны [0.0,1.0]
        /// </param>
        private void GetStirrupCornerPoints(double param = -1)
        {
            var startPoint = param != -1 ? _elementData.GetFaceCenterPointByWidthHeightAtParam(param) : GetColumnStartCenterPoint();
            var dim = _barDiam;
            // The smaller bend diameter of the minimum-diameter type is used only when this bar
            // has that diameter and an offset is set. Otherwise the tie bend diameter of the rebar
            // type is used.
            var bendRad = (_barDiam == _barDiamMin && _offset != 0) ? _minBendDiamByType / 2 : _rebarType.StirrupTieBendDiameter / 2; //bend radius if offset is applied / Радиус изгиба если есть отступ

            var height = _height; var shift1 = 0.0; var shift2 = 0.0;
            // The two bar indices are ordered so that dist1 always comes from the lower index.
            var firstBar = _firstBar <= _sndBar ? _firstBar : _sndBar;
            var sndBar = _firstBar <= _sndBar ? _sndBar : _firstBar;
            // IShape90 always spans the outermost main bars, the first and last entries, and
            // ignores the chosen indices.
            var dist1 = _barShape == BarShape.IShape90 ? _distFromCenter.First() : _distFromCenter[firstBar - 1];
            var dist2 = _barShape == BarShape.IShape90 ? _distFromCenter.Last() : _distFromCenter[sndBar - 1];
            //chek point position for section types
            (height, startPoint) = CheckStirrupPtPosBySectionType(dim, bendRad, dist1, dist2, height, startPoint);
            if (_barShape == BarShape.IShape90)
            {
                // For IShape90 only shift1 is used to place the single bar vertically. shift2
                // stays 0, so the "vertical" side has zero length.
                if (_refBars == RowPosition.Top2 || _refBars == RowPosition.Top3 || _refBars == RowPosition.SeatTop1 || _refBars == RowPosition.SeatTop2 || _refBars == RowPosition.SeatTop3) { shift1 = height / 2 - _topCover - _verDist - _mainBarDiam / 2 - dim / 2 + bendRad; shift2 = 0; }
                else if (_refBars == RowPosition.Top1) { shift1 = height / 2 - _topCover - dim / 2 - _verDist; shift2 = 0; } //(+)
                else if (_refBars == RowPosition.Bot2 || _refBars == RowPosition.Bot3) { shift1 = -height / 2 + _botCover + _verDist + _mainBarDiam / 2 + 1.5 * dim + bendRad; shift2 = 0; }
                else if (_refBars == RowPosition.Bot1) { shift1 = -height / 2 + _botCover + dim / 2 + _verDist; shift2 = 0; }
                else { shift1 = _verDist + dim / 2 + bendRad; shift2 = 0; }
            }
            else
            {
                // A negative vertical distance means the bars sit outside. The stirrup sides are
                // then pushed past the main bars by half of each diameter.
                if (_verDist < 0) //(value - exterior) / (значение -  НАРУЖУ)
                {
                    if (_refBars == RowPosition.Top1 || _refBars == RowPosition.Top2 || _refBars == RowPosition.Top3 || _refBars == RowPosition.SeatTop1 || _refBars == RowPosition.SeatTop2 || _refBars == RowPosition.SeatTop3)
                    {
                        shift1 = height / 2 - _verDist + dim / 2 + _mainBarDiam / 2; shift2 = height - _botCover - _verDist + _mainBarDiam / 2;
                        if (_barShape == BarShape.UShapeInverted) { shift2 = _uShapeLength - _verDist + dim / 2 + _mainBarDiam / 2; }
                    }
                    else
                    {
                        shift1 = height / 2 - _topCover - dim / 2; shift2 = height - _topCover - _verDist + _mainBarDiam / 2;
                        if (_barShape == BarShape.UShapeInverted) { shift1 = -height / 2 + _verDist + dim / 2 + _mainBarDiam / 2; shift2 = _uShapeLength; }
                    }
                }
                else //другие варианты (value - interior) / другие варианты (значение - ВНУТРЬ)
                {
                    if (_refBars == RowPosition.Top1 || _refBars == RowPosition.Top2 || _refBars == RowPosition.Top3 || _refBars == RowPosition.SeatTop1 || _refBars == RowPosition.SeatTop2 || _refBars == RowPosition.SeatTop3)
                    {
                        // A positive top extension lets the stirrup rise above the section top by
                        // that amount, and the cover-based position is not used.
                        shift1 = (_topExtension > 0) ? height / 2 + _topExtension - dim / 2 : height / 2 - (_topCover + dim / 2) - _verDist;
                        shift2 = (_topExtension > 0) ? height - _botCover - dim + _topExtension : height - _topCover - _botCover - dim - _verDist;
                        if (_barShape == BarShape.UShapeInverted) { shift2 = (_topExtension > 0) ? _uShapeLength + _topExtension - dim / 2 : _uShapeLength; }
                    }
                    else
                    {
                        shift1 = (_topExtension > 0) ? height / 2 + _topExtension - dim / 2 : height / 2 - (_topCover + dim / 2); //shift1 - (+) / (-)
                        shift2 = (_topExtension > 0) ? height - _botCover - dim + _topExtension : height - _topCover - _botCover - dim - _verDist;
                        if (_barShape == BarShape.UShapeInverted) { shift1 = (_topExtension > 0) ? height / 2 + _topExtension - dim / 2 : -height / 2 + _botCover + dim * 1.5 + _verDist + _mainBarDiam; shift2 = (_topExtension > 0) ? _uShapeLength + _topExtension - dim / 2 : _uShapeLength; }
                    }
                }
            }
            // The horizontal edges are placed half a bar plus the bend radius beyond each
            // reference bar, so the bend wraps around the main bar.
            var horisntalShift1 = dist1 - dim / 2 - bendRad;
            var horisntalShift2 = dist2 + dim / 2 + bendRad;
            // An IShape90 away from the outermost rows clears the main bar by its half-diameter
            // plus one stirrup diameter, with no bend radius.
            if (_barShape == BarShape.IShape90 && _refBars != RowPosition.Top1 && _refBars != RowPosition.Bot1)
            {
                horisntalShift1 = dist1 - dim - _mainBarDiam / 2;
                horisntalShift2 = dist2 + dim + _mainBarDiam / 2;
            }
            // Corners 1 and 2 lie on the dist2 side and corners 4 and 3 on the dist1 side. Corner
            // 2 is below corner 1, and corner 3 is below corner 4.
            _pt1 = PointUtils.OffsetPoint(startPoint, shift1, _facingDirect);
            _pt1 = PointUtils.OffsetPoint(_pt1, horisntalShift2, _handleDirect);
            _pt2 = PointUtils.OffsetPoint(_pt1, shift2, _facingDirect.Negate());
            _pt4 = PointUtils.OffsetPoint(startPoint, shift1, _facingDirect);
            _pt4 = PointUtils.OffsetPoint(_pt4, horisntalShift1, _handleDirect);
            _pt3 = PointUtils.OffsetPoint(_pt4, shift2, _facingDirect.Negate());
            
            // When a larger bar type is present, the loop is shrunk to make room for it. This step
            // must run after the corners are set and before the offset is applied.
            if (_barDiamMax > _barDiam) //if element contains bars with different bar diameters than you should recalculate the stirrup sizes /если в элементе есть арматура с разными диаметрами, необходимо перерассчитать размер хомута
            {
                // IShape90 bars in any Center row keep their size and are not adjusted.
                if (_barShape != BarShape.IShape90 || (_barShape == BarShape.IShape90 && _refBars != RowPosition.Center && _refBars != RowPosition.Center2 && _refBars != RowPosition.Center3 && _refBars != RowPosition.Center4))
                {
                    if (_barShape != BarShape.IShape90 && _barShape != BarShape.IShape)
                    {
                        AdjustStirrupWidthByCover(height);
                    }
                    AdjustStirrupHeightByCover(); //(notrely on shape)
                }
            }
            // The offset is applied last, so it expands the corners that have already been
            // adjusted.
            if (_offset > 0)
            {
                AdjustStirrupByOffset(); //(notrely on shape)
            }
        }

        /// <summary>
        /// Method creates one stirrup for U-shape bar by the giveg position along the element
        /// Метод создает кривые для одного хомута для U-образной арматуры при заданной позиции вдоль эелемента
        /// </summary>
        /// <param name="param">
        /// element position along its center line
        /// позиция вдоль оси элемента
        /// </param>
        /// <returns>
        /// Curves of stirrups point bars
        /// Кривые хомутов с точечной арматурой
        /// </returns>
        private List<Curve> GetOShapeCurveAtStartByBarPos(double param = -1)
        {
            // This fills the shared _pt1 to _pt4 fields. The lines below read them straight away,
            // before another call can overwrite them.
            GetStirrupCornerPoints(param);
            Curve item1, item2, item3, item4;
            try
            {
                item1 = Line.CreateBound(_pt1, _pt2);
                item2 = Line.CreateBound(_pt2, _pt3);
                item3 = Line.CreateBound(_pt3, _pt4);
                item4 = Line.CreateBound(_pt4, _pt1);

            }
            catch (Exception) { return null; }
            item1 = CurveUtils.LenthenCurve(item1, _barDiam / 2, 0);
            item4 = CurveUtils.LenthenCurve(item4, 0, _barDiam / 2);
            return new List<Curve> { item1, item2, item3, item4 };
        }

        /// <summary>
        /// Method creates curves for the stirrup posted on the top or above bottom bars for U-shape type bar and curves for the stirrup
        /// Метод создает кривые для хомута расположенного относительно верхних или нижних стержней для U-образной арматуры
        /// </summary>
        /// <param name="param">
        /// Element position along its axis
        /// Положение набора относительно оси элемента
        /// </param>
        /// <returns>
        /// List of curves for the stirrup
        /// Список кривых
        /// </returns>
        private List<Curve> GetUShapeVerCurveAtStartByBarPos(double param = -1)
        {
            GetStirrupCornerPoints(param);
            Curve item1, item2, item3;
            try
            {
                item1 = Line.CreateBound(_pt1, _pt2);       //vertical side start hook
                item2 = Line.CreateBound(_pt2, _pt3);       //upper side
                item3 = Line.CreateBound(_pt3, _pt4);       //vertical side end hook
                
            }
            catch (Exception) { return null; }
            // A hook id of "-1" means no hook. Only hooked ends get the half-bar extension.
            if (_rebarStartHook != "-1") item1 = CurveUtils.LenthenCurve(item1, _barDiam / 2, 0);
            if (_rebarEndHook != "-1") item3 = CurveUtils.LenthenCurve(item3, 0, _barDiam / 2);
            return new List<Curve> { item1, item2, item3 };
        }

        /// <summary>
        /// Method creates curves for the stirrup posted bottom bars for U-shape type bar
        /// Метод создает кривые для хомута расположенного ниже нижних стержней для U-образной арматуры
        /// </summary>
        /// <returns>
        /// List of curves for the stirrup
        /// Список кривых
        /// </returns>
        private List<Curve> GetUShapeVerInverseCurveAtStartByBarPos()
        {
            GetStirrupCornerPoints(-1);
            Curve item1, item2, item3;
            try
            {
                // The inverted U is drawn through the other three sides, so the open side is at
                // the top rather than the bottom.
                item1 = Line.CreateBound(_pt3, _pt4);       //vertical side start hook
                item2 = Line.CreateBound(_pt4, _pt1);       //upper side
                item3 = Line.CreateBound(_pt1, _pt2);       //vertical side end hook
            }
            catch (Exception) { return null; }
            if (_rebarStartHook != "-1") item1 = CurveUtils.LenthenCurve(item1, _barDiam / 2, 0);
            if (_rebarEndHook != "-1") item3 = CurveUtils.LenthenCurve(item3, 0, _barDiam / 2);
            return new List<Curve> { item1, item2, item3 };
        }

        /// <summary>
        /// Method creates curves for the stirrup posed besides main bar set for not 90 degree and curves and 90 degree I-shape type of bar posed besides main bar set and inside the stirrup
        /// Метод создает кривые хомута для I-образной арматуры расположенной около главной арматуры (не под 90 градусов) и для I-образной арматуры расположенной около главной арматуры (под 90 градусов) и внутри хомута 
        /// </summary>
        /// <param name="param">
        /// Element position along its axis
        /// Положение набора относительно оси элемента
        /// </param>
        /// <returns>
        /// Curve for the stirrup
        /// Кривую для хомута
        /// </returns>
        private Curve GetIShapeCurveAtStartByBarPos(double param = -1)
        {
            GetStirrupCornerPoints(param);
            Curve item;
            try
            {
                // When the first bar is the last index, the bar lies on the 2 to 1 side. Otherwise
                // it lies on the 3 to 4 side.
                item = (_firstBar == _distFromCenter.Count) ? Line.CreateBound(_pt2, _pt1) : Line.CreateBound(_pt3, _pt4);
            }
            catch (Exception) { return null; }
            if (_rebarStartHook != "-1") item = CurveUtils.LenthenCurve(item, _barDiam / 2, 0);
            if (_rebarEndHook != "-1") item = CurveUtils.LenthenCurve(item, 0, _barDiam / 2);
            return item;
        }

        /// <summary>
        /// Method creates curve for the stirrup with 90 degree I-shape type of bar posed besides or because bar set 
        /// Метод создает кривую для хомута с I-образной арматурой расположенной около или за набором арматуры под 90 градусов.
        /// </summary>
        /// <param name="param">
        /// Element position along its axis
        /// Положение набора относительно оси элемента
        /// </param>
        /// <returns>
        /// Curve for the stirrup
        /// Кривую для хомута
        /// </returns>
        private Curve GetIShape90Curve(double param = -1)
        {
            GetStirrupCornerPoints(param);
            Curve item;
            try
            {
                // Bottom rows use the lower edge from 3 to 2, and every other row uses the upper
                // edge from 4 to 1.
                item = (_refBars == RowPosition.Bot1 || _refBars == RowPosition.Bot2 || _refBars == RowPosition.Bot3)
                    ? Line.CreateBound(_pt3, _pt2)
                    : Line.CreateBound(_pt4, _pt1);
            }
            catch (Exception) { return null; }
            // Only the outermost rows get the half-bar hook extension.
            if (_refBars == RowPosition.Top1 || _refBars == RowPosition.Bot1)
            {
                if (_rebarStartHook != "-1") item = CurveUtils.LenthenCurve(item, _barDiam / 2, 0);
                if (_rebarEndHook != "-1") item = CurveUtils.LenthenCurve(item, 0, _barDiam / 2);
            }
            return item;
        }

        /// <summary>
        /// Method creates curve for the round column stirrup /  Метод создает кривую для хомута круглой колонны
        /// </summary>
        private List<Curve> GetRoundOShapeStirrup()
        {
            // The profile is taken at mid-height and offset inward by the cover plus half a bar,
            // then moved half of _columnLengthLong back along the normal.
            var profile = _elementData.GetElementCrossSectionAtParam(0.5);
            var dist = _topCover + _barDiam / 2;
            var offsetCurveLoop = CurveUtils.GetCurveLoopOffset(profile, -dist, _normal);
            var curveList = offsetCurveLoop.ToList();
            curveList = CurveShapeGenerator.GetCurvesOffsetByDirection(curveList, _columnLengthLong / 2, _normal.Negate());
            //Lenthen start hook if it exists
            curveList[0] = CurveUtils.LenthenCurveArc(curveList.First(), _rebarType.StirrupTieBendDiameter, 0);
            curveList[1] = CurveUtils.LenthenCurveArc(curveList.Last(), 0, _rebarType.StirrupTieBendDiameter);
            return curveList;
        }

        /// <summary>
        /// Method create curves for the stirrup multiple set
        /// Метод создает кривые для хомута множественного расположения
        /// </summary>
        /// <returns>
        /// List of curve lists for the stirrup multiple set and list of booleans (length = 3) which is regulate stirrup rotation
        /// Список списков кривых для хомута множественного расположения и список габлоиан (длина 3) регламентирующих поворот кривых
        /// </returns>
        private (List<List<List<Curve>>>, List<bool>) GetMultipleStirrupCurves()
        {
            var allStirrups = new List<List<Curve>>();
            //set stirrups for the start position
            switch (_barShape)
            {
                // An OShape in the Center row follows the section perimeter. Any other row builds
                // one loop from the reference bars.
                case BarShape.OShape: if (_refBars == RowPosition.Center) allStirrups = GetOShapeCurvesAtStartByPerimeter(); else allStirrups = new List<List<Curve>> { GetOShapeCurveAtStartByBarPos() }; break;
                case BarShape.UShape: if (_refBars != RowPosition.Center) allStirrups = new List<List<Curve>> { GetUShapeVerCurveAtStartByBarPos() }; break;
                case BarShape.UShapeInverted: if (_refBars != RowPosition.Center) allStirrups = new List<List<Curve>> { GetUShapeVerInverseCurveAtStartByBarPos() }; break;
                case BarShape.IShape:if (_refBars != RowPosition.Center) allStirrups = new List<List<Curve>> { new List<Curve> { GetIShapeCurveAtStartByBarPos() } }; break;
                case BarShape.IShape90: if (_refBars != RowPosition.Center) allStirrups = new List<List<Curve>> { new List<Curve> { GetIShape90Curve() } }; break; //учитывает bot1 верхняя, остальные нижняя
            }
            //create quantity of stirrups for an each layout type / создание количества стержней для каждого типа размещения
            //if allStirrups list contains null that return empty lists / если список allStirrups содержит null возвращает пустые листы
            if (allStirrups.Exists(x => x == null)) return (new List<List<List<Curve>>>(), new List<bool>());
            var offsetList = new List<double>();
            var layoutQuantityList = new List<int>();
            var stepList = new List<double>();
            var transformList = new List<bool>();
            var transform = _normal;
            if (_layoutType == BarLayoutType.OneBar)
            {
                // With OneBar, an L1 of 1 places the stirrup at the start offset. Any other value
                // moves it to the far end and measures back by the end offset.
                if (_l1 == 1) //1 ц 275 каждые
                {
                    offsetList.Add(_startOffset);
                    transformList.Add(true);
                }
                else //1 ц 275 между 125
                {
                    foreach (var stirruplist in allStirrups)
                    {
                        //adjust start point for columns with beveled edges / корректировка начальной точки для колонн со скошенными кромками
                        if (allStirrups.Count > 1) 
                        {
                            // When there is more than one loop, the far end is pulled in by one
                            // bar diameter per loop, so the stacked loops stay inside the length.
                            for (var j = 0; j < stirruplist.Count; j++) { stirruplist[j] = CurveShapeGenerator.OffsetCurveByDirection(stirruplist[j], transform, _columnLengthLong - allStirrups.Count * _barDiam); }
                        }
                        else
                        {
                            for (var j = 0; j < stirruplist.Count; j++) { stirruplist[j] = CurveShapeGenerator.OffsetCurveByDirection(stirruplist[j], transform, _columnLengthLong); }
                        }
                    }                                        
                    offsetList.Add(_endOffset);
                    transformList.Add(false);
                }
                var multipleLineLength = _columnLengthLong - _startOffset - _endOffset;
                // The count is capped so the stirrups fit in the free length. For example, a
                // length of 2.0 with a step of 0.3 gives ceil(6.67) = 7, so a requested count of
                // 10 becomes 7.
                var howManyStirrups = _step2 != 0 ? Math.Ceiling(multipleLineLength / _step2) : 1;
                var stirrupCount = _l2 != 0 ? _l2 : 1;
                stirrupCount = stirrupCount <= howManyStirrups ? stirrupCount : howManyStirrups; //ограничение стирупов по макс значению
                layoutQuantityList.Add(ConvertDoubleToInt32(stirrupCount));
                stepList.Add(_step2);
            }
            else if (_layoutType == BarLayoutType.ThreeSteps)
            {
                var fullLength = _columnLengthLong - _startOffset - _endOffset;
                // In ThreeSteps, L1 to L3 act as fractions of the column length. The start and end
                // zones subtract their offsets.
                var stLength = _columnLengthLong * _l1 - _startOffset;
                var mdLength = _columnLengthLong * _l2;
                var edLength = _columnLengthLong * _l3 - _endOffset;
                if (_l1 != 0 && _l2 != 0 && _l3 != 0) //1 ц200  275 (260 + 355) 222 (260 + 355) 350
                {
                    // Rounding to four places before the ceiling stops float noise from adding a
                    // bar. For example, 1.20000001 / 0.3 is taken as 4, not 5.
                    var layoutQntSt = Math.Ceiling(Math.Round(stLength / _step1, 4));
                    var layoutQntEd = Math.Ceiling(Math.Round(edLength / _step3, 4));
                    var first = _step1 != 0 ? (_step1 * layoutQntSt) : stLength;
                    var end = _step3 != 0 ? (_step3 * layoutQntEd) : edLength;
                    // The middle zone is whatever length remains after the start and end zones,
                    // each snapped to whole steps.
                    var middleLength = _columnLengthLong - ((_step1 != 0) ? first + _startOffset : first) - ((_step3 != 0) ? end + _endOffset : end);
                    var middle = Math.Round((middleLength) / _step2, 4);
                    var layoutCountFirst = _step1 != 0 ? ConvertDoubleToInt32(layoutQntSt) + 1 : 1;
                    // A middle length that divides exactly into steps loses one bar, because its
                    // end bars are shared with the end zones.
                    var layoutCountMiddle = _step2 != 0 ? (Math.Ceiling(middle) == middle ? ConvertDoubleToInt32(middle) - 1 : ConvertDoubleToInt32(middle)) : 1;
                    var layoutCountEnd = _step3 != 0 ? ConvertDoubleToInt32(layoutQntEd) + 1 : 1;
                    var layoutSpace = _step2 != 0 ? _step2 * (layoutCountMiddle - 1) : middleLength;
                    var additionalLength = middleLength - layoutSpace;
                    //new additional algorithms for good approximation
                    if (additionalLength / 2 < _step1 || additionalLength / 2 < _step3)
                    {
                        if (additionalLength <= _step2)
                        {
                            layoutCountMiddle -= 1;
                            layoutSpace = _step2 * (layoutCountMiddle - 1);
                        }
                    }
                    var firstStart = _startOffset;
                    // The middle group is centred in the gap left after the first zone. With
                    // several loops it is moved back by half the loop count times the bar
                    // diameter.
                    var middleStart = _startOffset + first + (middleLength - layoutSpace) / 2; //if row pos = Center then second row should be fit between first and third row
                    if (allStirrups.Count > 1) { middleStart = (_startOffset + first + (middleLength - layoutSpace) / 2) - (allStirrups.Count / 2) * _barDiam; }
                    // The end group starts at the far end and is laid backwards. Its transform
                    // flag is false, and the flag flips the direction.
                    var thirdStart = allStirrups.Count == 1 ? _columnLengthLong - _endOffset : _columnLengthLong - _endOffset - allStirrups.Count * _barDiam;

                    if (layoutCountFirst > 0)
                    {
                        layoutQuantityList.Add(layoutCountFirst);
                        offsetList.Add(firstStart);
                        transformList.Add(true);
                        stepList.Add(_step1);
                    }
                    if (layoutCountMiddle > 0)
                    {
                        layoutQuantityList.Add(layoutCountMiddle);
                        offsetList.Add(middleStart);
                        transformList.Add(true);
                        stepList.Add(_step2);
                    }
                    if (layoutCountEnd > 0)
                    {
                        layoutQuantityList.Add(layoutCountEnd);
                        offsetList.Add(thirdStart);
                        transformList.Add(false);
                        stepList.Add(_step3);
                    }
                }
                else if (_l1 == 1) //1 ц200  275 (260)  222 (260) 350 (260)
                {
                    if (allStirrups.Count != 1) { stLength = (fullLength - allStirrups.Count * _barDiam) * _l1; } //correct length due to stirrups transform
                    // A zone that does not divide evenly gets its whole steps plus one extra bar
                    // at the far end, with a step of 0.
                    if (Math.Ceiling(Math.Round(stLength / _step1, 4)) != Math.Round(stLength / _step1, 4))
                    {
                        var layoutQnt = Math.Ceiling(Math.Round(stLength / _step1, 4));
                        var layoutCount0 = _step1 != 0 ? ConvertDoubleToInt32(layoutQnt) : 1;
                        var layoutCount1 = 1;
                        var first0 = _startOffset;
                        var first1 = allStirrups.Count == 1 ? _columnLengthLong - _endOffset : _columnLengthLong - _endOffset - allStirrups.Count * _barDiam;
                        layoutQuantityList.Add(layoutCount0);
                        layoutQuantityList.Add(layoutCount1);
                        offsetList.Add(first0);
                        offsetList.Add(first1);
                        transformList.Add(true);
                        transformList.Add(false);
                        stepList.Add(_step1);
                        stepList.Add(0);
                    }
                    else
                    {
                        var layoutQnt = Math.Ceiling(Math.Round(stLength / _step1, 4));
                        // A zone that divides evenly needs one extra bar to cover both ends: steps
                        // + 1.
                        var layoutCount0 = _step1 != 0 ? ConvertDoubleToInt32(layoutQnt) + 1 : 1; //(floor-1+1)
                        var first = _startOffset;
                        layoutQuantityList.Add(layoutCount0);
                        offsetList.Add(first);
                        transformList.Add(true);
                        stepList.Add(_step1);
                    }
                }
                else if (_l2 == 1) //1 ц200 350 (260 + 355)222 (260 + 355) 275 (260)
                {
                    if (allStirrups.Count != 1) { mdLength = (fullLength - allStirrups.Count * _barDiam) * _l2; } //correct length due to stirrups transform
                    if (Math.Ceiling(Math.Round(mdLength / _step2, 4)) != Math.Round(mdLength / _step2, 4))
                    {
                        var layoutQnt = Math.Ceiling(Math.Round(mdLength / _step2, 4));
                        var layoutCount0 = _step2 != 0 ? ConvertDoubleToInt32(layoutQnt) : 1;
                        var layoutCount1 = 1;
                        var second0 = _startOffset;
                        var second1 = allStirrups.Count == 1 ? _columnLengthLong - _endOffset : _columnLengthLong - _endOffset - allStirrups.Count * _barDiam;
                        layoutQuantityList.Add(layoutCount0);
                        layoutQuantityList.Add(layoutCount1);
                        offsetList.Add(second0);
                        offsetList.Add(second1);
                        transformList.Add(true);
                        transformList.Add(false);
                        stepList.Add(_step2);
                        stepList.Add(0);
                    }
                    else
                    {
                        var layoutQnt = Math.Ceiling(Math.Round(mdLength / _step2, 4));
                        var layoutCount0 = _step2 != 0 ? ConvertDoubleToInt32(layoutQnt) + 1 : 1; // (floor-1+1)
                        var middle = _startOffset;
                        layoutQuantityList.Add(layoutCount0);
                        offsetList.Add(middle);
                        transformList.Add(true);
                        stepList.Add(_step2);
                    }
                }
                else if (_l3 == 1) //1 ц200 275 (260 + 355)350 (260 + 355) 222 (260)
                {
                    if (allStirrups.Count != 1) { edLength = (fullLength - allStirrups.Count * _barDiam) * _l3; } //correct length due to stirrups transform
                    if (Math.Ceiling(Math.Round(edLength / _step3, 4)) != Math.Round(edLength / _step3, 4))
                    {
                        var layoutQnt = Math.Ceiling(Math.Round(edLength / _step3, 4));
                        var layoutCount0 = _step3 != 0 ? ConvertDoubleToInt32(layoutQnt) : 1;
                        var layoutCount1 = 1;
                        var end0 = _startOffset;
                        var end1 = allStirrups.Count == 1 ? _columnLengthLong - _endOffset : _columnLengthLong - _endOffset - allStirrups.Count * _barDiam;
                        layoutQuantityList.Add(layoutCount0);
                        layoutQuantityList.Add(layoutCount1);
                        offsetList.Add(end0);
                        offsetList.Add(end1);
                        transformList.Add(true);
                        transformList.Add(false);
                        stepList.Add(_step3);
                        stepList.Add(0);
                    }
                    else
                    {
                        var layoutQnt = Math.Ceiling(Math.Round(edLength / _step3, 4)); //add floor count to last step
                        var layoutCount0 = _step3 != 0 ? ConvertDoubleToInt32(layoutQnt) + 1 : 1; // (prev+1)
                        var end0 = _startOffset;
                        layoutQuantityList.Add(layoutCount0);
                        offsetList.Add(end0);
                        transformList.Add(true);
                        stepList.Add(_step3);
                    }
                }//0-ой шаг
                else if (_l1 == 0) //1 ц200 350 (260 + 355) 222 (260 + 355) 275
                {
                    var layoutQnt2 = Math.Ceiling(Math.Round(((mdLength - _startOffset) / _step2), 4));
                    var middle = _step2 != 0 ? (_step2 * layoutQnt2) : mdLength;
                    var layoutQnt3 = Math.Ceiling(Math.Round((_columnLengthLong - middle - _endOffset) / _step3, 4));
                    // Whichever zone has the larger step absorbs the shared boundary bar. The zone
                    // with the smaller step gets the +1.
                    var layoutCount0 = _step2 != 0 ? (_step2 >= _step3 ? ConvertDoubleToInt32(layoutQnt2) : ConvertDoubleToInt32(layoutQnt2) + 1) : 1;
                    var layoutCount1 = _step3 != 0 ? (_step2 >= _step3 ? ConvertDoubleToInt32(layoutQnt3) + 1 : ConvertDoubleToInt32(layoutQnt3)) : 1;
                    var first0 = _startOffset;
                    var first1 = allStirrups.Count == 1 ? _columnLengthLong - _endOffset : _columnLengthLong - _endOffset - allStirrups.Count * _barDiam;
                    layoutQuantityList.Add(layoutCount0);
                    layoutQuantityList.Add(layoutCount1);
                    offsetList.Add(first0);
                    offsetList.Add(first1);
                    transformList.Add(true);
                    transformList.Add(false);
                    stepList.Add(_step2);
                    stepList.Add(_step3);
                }
                else if (_l2 == 0) //1 ц200 275 (260 + 355) 350 (260 + 355) 222
                {
                    var layoutQnt1 = Math.Ceiling(Math.Round(stLength / _step1, 4));
                    var first = _step1 != 0 ? _step1 * layoutQnt1 : stLength;
                    var layoutQnt3 = Math.Ceiling(Math.Round((_columnLengthLong - first - _endOffset) / _step3, 4));
                    var layoutCount0 = _step1 != 0 ? (_step1 >= _step3 ? ConvertDoubleToInt32(layoutQnt1) : ConvertDoubleToInt32(layoutQnt1) + 1) : 1;
                    var layoutCount1 = _step3 != 0 ? (_step1 >= _step3 ? ConvertDoubleToInt32(layoutQnt3) + 1 : ConvertDoubleToInt32(layoutQnt3)) : 1;
                    var first0 = _startOffset;
                    var first1 = allStirrups.Count == 1 ? _columnLengthLong - _endOffset : _columnLengthLong - _endOffset - allStirrups.Count * _barDiam;
                    layoutQuantityList.Add(layoutCount0);
                    layoutQuantityList.Add(layoutCount1);
                    offsetList.Add(first0);
                    offsetList.Add(first1);
                    transformList.Add(true);
                    transformList.Add(false);
                    stepList.Add(_step1);
                    stepList.Add(_step3);
                }
                else // 275(260 + 355) 350 (260 + 355) 222(260) 
                {
                    var layoutQnt1 = Math.Ceiling(Math.Round(stLength / _step1, 4));
                    var first = _step1 != 0 ? _step1 * layoutQnt1 : stLength;
                    var layoutQnt2 = Math.Ceiling(Math.Round((_columnLengthLong - first - _endOffset) / _step2, 4));
                    var layoutCount0 = _step1 != 0 ? (_step1 >= _step2 ? ConvertDoubleToInt32(layoutQnt1) : ConvertDoubleToInt32(layoutQnt1) + 1) : 1;
                    var layoutCount1 = _step2 != 0 ? (_step1 >= _step2 ? ConvertDoubleToInt32(layoutQnt2) + 1 : ConvertDoubleToInt32(layoutQnt2)) : 1;
                    var first0 = _startOffset;
                    var first1 = allStirrups.Count == 1 ? _columnLengthLong - _endOffset : _columnLengthLong - _endOffset - allStirrups.Count * _barDiam;
                    layoutQuantityList.Add(layoutCount0);
                    layoutQuantityList.Add(layoutCount1);
                    offsetList.Add(first0);
                    offsetList.Add(first1);
                    transformList.Add(true);
                    transformList.Add(false);
                    stepList.Add(_step1);
                    stepList.Add(_step2);
                }
            }
            else
            {
                // Each edge zone is the larger of its offset and its fractional length.
                var firstPt = _startOffset >= _columnLengthLong * _l1 ? _startOffset : _columnLengthLong * _l1;
                var endPt = _endOffset >= _columnLengthLong * _l3 ? _endOffset : _columnLengthLong * _l3;
                var layoutLength = _columnLengthLong - firstPt - endPt;
                if (_l2 == 1 && Math.Ceiling(Math.Round(layoutLength / _step2, 4)) != Math.Round(layoutLength / _step2, 4))
                {
                    var layoutQnt = Math.Ceiling(Math.Round(layoutLength / _step2, 4));
                    var layoutCount0 = ConvertDoubleToInt32(layoutQnt);
                    var layoutCount1 = 1;
                    var first0 = firstPt;
                    var first1 = allStirrups.Count == 1 ? _columnLengthLong - endPt : _columnLengthLong - endPt - allStirrups.Count * _barDiam;
                    layoutQuantityList.Add(layoutCount0);
                    layoutQuantityList.Add(layoutCount1);
                    offsetList.Add(first0);
                    offsetList.Add(first1);
                    transformList.Add(true);
                    transformList.Add(false);
                    stepList.Add(_step2);
                    stepList.Add(0);
                }
                else
                {
                    var layoutQnt = Math.Ceiling(Math.Round(layoutLength / _step2, 4));
                    // An exact fit gets steps + 1 bars. Otherwise the ceiling count is used, and
                    // the last gap is shorter.
                    var layoutCount0 = (layoutQnt == Math.Round(layoutLength / _step2, 4)) ? ConvertDoubleToInt32(layoutQnt) + 1 : ConvertDoubleToInt32(layoutQnt);
                    offsetList.Add(firstPt);
                    layoutQuantityList.Add(layoutCount0);
                    transformList.Add(true);
                    stepList.Add(_step2);
                }
            }
            var stirrupList = new List<List<List<Curve>>>();
            var rotateList = new List<List<List<Curve>>>();
            foreach (var itemlist in allStirrups)
            {
                transform = _normal;
                var stirrupListByItemlist = new List<List<Curve>>();
                for (var i = 0; i < offsetList.Count; i++)
                {
                    var stirrupListByOffset = new List<Curve>();
                    for (var k = 0; k < itemlist.Count; k++)
                    {
                        // OneBar with an L3 of 1 offsets against the normal, and all other cases
                        // offset along it.
                        var stCurve = (_layoutType == BarLayoutType.OneBar && _l3 == 1) ?
                                CurveShapeGenerator.OffsetCurveByDirection(itemlist[k], transform.Negate(), offsetList[i])
                                : CurveShapeGenerator.OffsetCurveByDirection(itemlist[k], transform, offsetList[i]);
                        
                        stirrupListByOffset.Add(stCurve);
                    }
                    // A group with zero quantity is skipped. OneBar with a non-zero L2 keeps its
                    // group even when the quantity list would drop it.
                    if ((layoutQuantityList.Count != 0 && layoutQuantityList[i] > 0) ||
                        (_layoutType == BarLayoutType.OneBar && _l2 != 0)) stirrupListByItemlist.Add(stirrupListByOffset);
                }
                rotateList.Add(stirrupListByItemlist);
                for (var i = 0; i < stirrupListByItemlist.Count; i++)
                {
                    var stirrupListByGroup = new List<List<Curve>>();
                    var stirrupCurveList = stirrupListByItemlist[i];
                    stirrupListByGroup.Add(stirrupCurveList);
                    // The transform is flipped once for each group flagged false, and the flip
                    // carries over to later groups. The order of the flags therefore matters.
                    transform = !transformList[i] ? transform.Negate() : transform;
                    for (var j = 0; j < layoutQuantityList[i] - 1; j++)
                    {
                        // A step of 0 adds no copies, so the single far-end bar stays as one bar.
                        if (stepList[i] != 0)
                        {
                            stirrupCurveList =
                                CurveShapeGenerator.GetCurvesOffsetByDirection(stirrupCurveList, stepList[i], transform);
                            stirrupListByGroup.Add(stirrupCurveList);
                        }
                    }
                    stirrupList.Add(stirrupListByGroup);
                }
            }
            return (stirrupList, transformList);
        }

        /// <summary>
        /// Create multiple stirrups by solid intersection
        /// Создать множественные хомуты на основе пересечения с твердым телом
        /// </summary>
        /// <returns>
        /// Returns a tuple: a list which consists of a stirrup curve list with external bars and a list of bollean demands stirrup rotation
        /// Возвращает кортеж: список, состоящий из списка кривых хомутов с внешними стержнями и список булевских выражений определяющих вращение хомута
        /// </returns>
        private (List<List<List<Curve>>>, List<bool>) GetMultipleStirrupCurvesBySolid()
        {
            var stirrupData = GetMultipleStirrupCurves();
            // Round sections are not trimmed against the solid.
            if (_sectionType==SectionShape.Round) return stirrupData;
            var multipleStirrups = stirrupData.Item1;
            var newStirrupList = new List<List<List<Curve>>>();
            foreach (var stirrupGroup in multipleStirrups)
            {
                var groupCurve = new List<List<Curve>>();
                for (var i = 0; i < stirrupGroup.Count; i++)
                {
                    var curveList = new List<Curve>();
                    foreach (var curve in stirrupGroup[i])
                    {
                        try
                        {
                            var interStirrupCurve = _instanceSolid.IntersectWithCurve(curve, null);
                            foreach (Curve s in interStirrupCurve) curveList.Add(s);
                        }
                        catch (Exception)
                        {
                            curveList.Add(curve);
                        }
                    }

                    var oldTotalLength = 0.0;
                    var newTotalLength = 0.0;
                    
                    stirrupGroup[i].ForEach(x => oldTotalLength += Math.Round(x.Length, 4));
                    if (curveList.Count != 0) curveList.ForEach(x => newTotalLength += Math.Round(x.Length, 4));

                    // No overlap with the solid keeps the untrimmed stirrup, except for IShape90,
                    // which is dropped.
                    if (newTotalLength == 0) { if (_barShape != BarShape.IShape90) groupCurve.Add(stirrupGroup[i]); }
                    else if (oldTotalLength == newTotalLength) { _cutStirrup = false; groupCurve.Add(curveList); }
                    else
                    {
 
                        // A trimmed stirrup means the section changes at this height. The section
                        // is re-measured at the stirrup's parameter along the location curve, and
                        // the shared dimension fields are updated.
                        _cutStirrup = true;
                        var heigthByCurveZ = curveList[0].GetEndPoint(0).Z;
                        var z0byLocCurve = _locCurve.GetEndPoint(0).Z;
                        var columnLengthSII = _locCurve.Length;
                        // The parameter is the stirrup's height above the curve start divided by
                        // the curve length, rounded to seven places. For example, 1.5 above on a
                        // curve of 3.0 gives 0.5.
                        var param = Math.Round(Math.Abs((heigthByCurveZ - z0byLocCurve) / columnLengthSII), 7);
                        var elementData = new ColumnDataCollector(_element, param);
                        _sectionType = elementData.SectionType;
                         _height = elementData.Height;
                         _width = elementData.Width;
                         _flangeHeight = elementData.FlangeHeight;
                         _flangeHeight2 = elementData.FlangeHeight2;
                         _flangeWidth = elementData.FlangeWidth;
                         _flangeWidth2 = elementData.FlangeWidth2;
                         _webHeight = elementData.WebHeight;
                         _webHeight2 = elementData.WebHeight2;
                         _webWidth = elementData.WebWidth;
                        if (_sectionType != SectionShape.Rect && _barShape == BarShape.OShape)
                        {
                            if (_refBars == RowPosition.Center) groupCurve.AddRange(GetOShapeCurvesAtStartByPerimeter(param));
                            else
                            {
                                var curveByParam = GetOShapeCurveAtStartByBarPos(param);
                                groupCurve.Add(curveByParam);
                                if (_sectionType == SectionShape.LLeft || _sectionType == SectionShape.LRight ||
                                    _sectionType == SectionShape.LLeft180 || _sectionType == SectionShape.LRight180 ||
                                    _sectionType == SectionShape.TInvertSym || _sectionType == SectionShape.TSym)
                                {
                                    // For non-rectangular O loops, a second web loop is built at
                                    // this level. It is raised two bars along the normal, like the
                                    // perimeter flange loop.
                                    var webStartedPoint = _elementData.GetFaceCenterPointByWidthHeightAtParam(param);
                                    var webcenterPT = _sectionType == SectionShape.LLeft || _sectionType == SectionShape.LRight180
                                        ? PointUtils.OffsetPoint(webStartedPoint, _width / 2, _handleDirect)
                                        : PointUtils.OffsetPoint(webStartedPoint, _width / 2 - _flangeWidth, _handleDirect);
                                    webcenterPT = PointUtils.OffsetPoint(webcenterPT, _height / 2, _facingDirect);
                                    var point1 = PointUtils.OffsetPoint(webcenterPT, _rightCover + _barDiam / 2,
                                        _handleDirect.Negate());
                                    var shiftDist = _topExtension > 0 ? -(_topExtension - _barDiam / 2) : _topCover + _barDiam / 2 - _topExtension;
                                    point1 = PointUtils.OffsetPoint(point1,
                                        shiftDist,
                                        _facingDirect.Negate());
                                    var shiftDist2 = _topExtension > 0 ? _height - _botCover  - _barDiam + _topExtension : _height - _topCover - _botCover - _barDiam + _topExtension;
                                    var point2 = PointUtils.OffsetPoint(point1, shiftDist2, _facingDirect.Negate());
                                    var point3 = PointUtils.OffsetPoint(point2, _webWidth - _leftCover - _rightCover - _barDiam,
                                        _handleDirect.Negate());
                                    var point4 = PointUtils.OffsetPoint(point1, _webWidth - _leftCover - _rightCover - _barDiam,
                                        _handleDirect.Negate());
                                    point1 = PointUtils.OffsetPoint(point1, 2 * _barDiam, _normal);
                                    point2 = PointUtils.OffsetPoint(point2, 2 * _barDiam, _normal);
                                    point3 = PointUtils.OffsetPoint(point3, 2 * _barDiam, _normal);
                                    point4 = PointUtils.OffsetPoint(point4, 2 * _barDiam, _normal);
                                    var item1 = Line.CreateBound(point1, point2);
                                    var item2 = Line.CreateBound(point2, point3);
                                    var item3 = Line.CreateBound(point3, point4);
                                    var item4 = Line.CreateBound(point4, point1);
                                    item1 = CurveUtils.LenthenCurve(item1, _barDiam / 2, 0);
                                    item4 = CurveUtils.LenthenCurve(item4, 0, _barDiam / 2);
                                    var stirrupCurveList = new List<Curve> { item1, item2, item3, item4 };
                                    var curveListByShapeCurves = new List<Curve>();
                                    foreach (var curve in stirrupCurveList)
                                    {
                                        try
                                        {
                                            var interStirrupCurve = _instanceSolid.IntersectWithCurve(curve, null);
                                            foreach (Curve s in interStirrupCurve) curveListByShapeCurves.Add(s);
                                        }
                                        catch (Exception)
                                        {
                                            // A failed intersection clears the whole check list,
                                            // so the length check below treats the loop as cut.
                                            curveListByShapeCurves = new List<Curve>();
                                        }
                                    }

                                    var oldCheckLength = 0.0;
                                    var newCheckLength = 0.0;
                                    stirrupCurveList.ForEach(x => oldCheckLength += Math.Round(x.Length, 4));
                                    if (curveListByShapeCurves.Count != 0)
                                        curveListByShapeCurves.ForEach(x => newCheckLength += Math.Round(x.Length, 4));
                                    if (oldCheckLength == newCheckLength) groupCurve.Add(stirrupCurveList);

                                    else
                                    {
                                        // A web loop that is still cut is moved four bars back
                                        // along the normal, which is two bars below its original
                                        // level.
                                        var curveListT = CurveShapeGenerator.GetCurvesOffsetByDirection(
                                            stirrupCurveList, 4 * _barDiam,
                                            _normal.Negate());
                                        groupCurve.Add(curveListT);
                                    }
                                }
                            }
                        }
                    }
                }
                newStirrupList.Add(groupCurve);
            }
            return (newStirrupList, stirrupData.Item2);
        }

        /// <summary>
        /// Method converts double to int
        /// Метод конвертации double в int
        /// </summary>
        /// <param name="nr">
        /// Double number / Значение
        /// </param>
        /// <returns>
        /// Returns int value /Возвращает int значение
        /// </returns>
        private int ConvertDoubleToInt32(double nr)
        {
            try
            {
                // Convert.ToInt32 rounds half to even, so 2.5 gives 2. A value outside the int
                // range gives 0 bars instead of throwing.
                return Convert.ToInt32(nr);
            }
            catch (OverflowException)
            {
                return 0;
            }
        }

        /// <summary>
        /// Method regulates positioning stirrup points for variable section shapes
        /// Метод регулирует позиции сторон хомута для ломаного сечения
        /// </summary>
        /// <param name="barDiam">
        /// Bar diameter / Диаметр арматуры
        /// </param>
        /// <param name="bendRad">
        /// Bend radius / Радиус изгиба
        /// </param>
        /// <param name="distByFirstBar">
        /// Adaptable (+/-) horizontal offset by any bar of the main bar set / Дистанция смещения (+/-) по горизонтали для любой арматуры из набора арматуры главной балки
        /// </param>
        /// <param name="distBySecondBar">
        /// Adaptable (+/-) horizontal offset for the second bar / Дистанция смещения (+/-) по горизонтали для второго стержня
        /// </param>
        /// <param name="height">
        /// Stirrup height / Высота хомута
        /// </param>
        /// <param name="centerPt">
        /// Center point of the stirrup / Центральная точка хомута
        /// </param>
        /// <returns>
        /// Regulated(it its needed) height of the stirrup and center point / Отрегулированная (если необходимо) высота, а также центральная точка хомута
        /// </returns>
        private (double,XYZ) CheckStirrupPtPosBySectionType(double barDiam, double bendRad, double distByFirstBar, double distBySecondBar, double height, XYZ centerPt)
        {
            if (_sectionType == SectionShape.LRight || _sectionType == SectionShape.LLeft180)
            {
                // l7 is half the width left over beside the web. l8 is how far a bar may lie from
                // the web center and still fit inside the web with its cover, bar and bend.
                var l7 = (_width - _webWidth) / 2;
                var l8 = Math.Round(_webWidth / 2 - _rightCover - barDiam - bendRad, 4); //right tail
                var zeroPt = _sectionType == SectionShape.LRight ? _facingDirect.Negate() : _facingDirect;
                var dir = _handleDirect;
                if (_mainBarSection != SectionShape.LLeft && _mainBarSection != SectionShape.LLeft180 && _mainBarSection != SectionShape.LRight && _mainBarSection != SectionShape.LRight180)
                {
                    distByFirstBar += l7;
                    distBySecondBar += l7;
                }
                // A bar beyond l8, or any Seat row, lies under the flange. The stirrup then uses
                // the flange height and is centred on the flange.
                if (((distByFirstBar > 0 && Math.Abs(Math.Round(distByFirstBar, 4)) > l8) ||
                ((distBySecondBar > 0) && (Math.Abs(Math.Round(distBySecondBar, 4)) > l8) ||
                (_refBars == RowPosition.SeatTop1 || _refBars == RowPosition.SeatTop2|| _refBars == RowPosition.SeatTop3)))) //положение за стенкой
                {
                    height = _flangeHeight;
                    centerPt = PointUtils.OffsetPoint(centerPt, _height / 2 - _flangeHeight / 2, zeroPt);
                }
                // Once a stirrup has been cut and re-measured, the start point already lies in the
                // web, so the shift by l7 is not applied again.
                centerPt = _cutStirrup ? centerPt : PointUtils.OffsetPoint(centerPt, l7, dir); //первоначальное смещение точки отсчета учитывая что стержни полки смещены на величину толщины полки
            }
            else if (_sectionType == SectionShape.LLeft || _sectionType == SectionShape.LRight180)
            {
                var l7 = (_width - _webWidth) / 2;
                var l8 = Math.Round(_webWidth / 2 - _leftCover - barDiam - bendRad, 4); //left tail
                var zeroPt = _sectionType == SectionShape.LLeft ? _facingDirect.Negate() : _facingDirect;
                var dir = _handleDirect;
                if (_mainBarSection != SectionShape.LLeft && _mainBarSection != SectionShape.LLeft180 && _mainBarSection != SectionShape.LRight && _mainBarSection != SectionShape.LRight180)
                {
                    distByFirstBar -= l7;
                    // For left-hand shapes the first bar's distance is reduced and the second
                    // bar's is increased, because the signs of the two sides are opposite.
                    distBySecondBar += l7; //из-за знака "-" на первом слое отнимаем, а на втором слое прибавляем
                }
                if (((distByFirstBar < 0 && Math.Abs(Math.Round(distByFirstBar, 4)) > l8) ||
                    ((distBySecondBar < 0) && (Math.Abs(Math.Round(distBySecondBar, 4)) > l8) ||
                     (_refBars == RowPosition.SeatTop1 || _refBars == RowPosition.SeatTop2|| _refBars == RowPosition.SeatTop3)))) //положение за стенкой
                {
                    height = _flangeHeight;
                    centerPt = PointUtils.OffsetPoint(centerPt, _height / 2 - _flangeHeight / 2, zeroPt);
                }
                centerPt = _cutStirrup ? centerPt : PointUtils.OffsetPoint(centerPt, l7, dir);
            }
            else if (_sectionType == SectionShape.TInvertSym)
            {
                var l7 = Math.Round(_webWidth / 2 - _leftCover - barDiam - bendRad, 4); //левый хвост
                var l8 = Math.Round(_webWidth / 2 - _rightCover - barDiam - bendRad, 4); //правый хвост
                // T sections check each side's tail separately: positive distances are checked
                // against the left tail and negative ones against the right.
                var chek1 = distByFirstBar >= 0 ? Math.Abs(Math.Round(distByFirstBar, 4)) > l7 : Math.Abs(Math.Round(distByFirstBar, 4)) > l8;
                var chek2 = distBySecondBar >= 0 ? Math.Abs(Math.Round(distBySecondBar, 4)) > l7 : Math.Abs(Math.Round(distBySecondBar, 4)) > l8;
                if (chek1 || chek2 || _refBars == RowPosition.SeatTop1 || _refBars == RowPosition.SeatTop2|| _refBars == RowPosition.SeatTop3)  //положение за стенкой
                {
                    height = _flangeHeight;
                    centerPt = PointUtils.OffsetPoint(centerPt, _height / 2 - _flangeHeight / 2, _facingDirect.Negate());
                }
            }
            return (height,centerPt);
        }

        /// <summary>
        /// Method adjusts stirrup width point by cover on the side
        /// Метод регулирует ширину хомута учитывая дистанцию до арматуры от поверхности
        /// </summary>
        /// <param name="height">
        /// Stirrup height / Высота хомута
        /// </param>
        private void AdjustStirrupWidthByCover(double height)
        {
            // Measures the outer width of the stirrup as the corner distance plus one bar. It is
            // compared with the width available inside the covers.
            var width = Math.Round(PointUtils.GetDistance(_pt1, _pt4) + _barDiam, 4);
            // When the full height is in use on a non-rectangular section, the web width limits
            // the stirrup. Otherwise the full width does.
            var width2 = (height == _height && _sectionType != SectionShape.Rect) ? Math.Round(_webWidth - _leftCover - _rightCover, 4) : Math.Round(_width - _leftCover - _rightCover, 4);
            var hasWidthDif = width2 - width != 0;
            // Each side moves by half of the width difference, less the extra size of the largest
            // bar. For example, a gap of 0.04 with a max bar of 0.02 and this bar of 0.01 gives
            // 0.02 - 0.01 = 0.01.
            var l8 = (width2 - width) / 2 - _barDiamMax + _barDiam;
            
            if (hasWidthDif)
            {
                _pt1 = PointUtils.OffsetPoint(_pt1, l8, _handleDirect);
                _pt2 = PointUtils.OffsetPoint(_pt2, l8, _handleDirect);
                _pt3 = PointUtils.OffsetPoint(_pt3, l8, _handleDirect.Negate());
                _pt4 = PointUtils.OffsetPoint(_pt4, l8, _handleDirect.Negate());
            }
        }

        /// <summary>
        /// Method adjusts stirrup height point by cover on the side
        /// Метод регулирует высоту хомута учитывая дистанцию до арматуры от поверхности
        /// </summary>
        private void AdjustStirrupHeightByCover()
        {
            // The top and bottom each move inward by the difference between the largest bar and
            // this bar.
            var hasWidthDif = _barDiamMax != _barDiam;
            var l8 = _barDiamMax - _barDiam;

            if (hasWidthDif)
            {
                _pt1 = PointUtils.OffsetPoint(_pt1, l8, _facingDirect.Negate());
                _pt2 = PointUtils.OffsetPoint(_pt2, l8, _facingDirect);
                _pt3 = PointUtils.OffsetPoint(_pt3, l8, _facingDirect);
                _pt4 = PointUtils.OffsetPoint(_pt4, l8, _facingDirect.Negate());
            }
        }

        /// <summary>
        /// Method adjusts stirrup points by offset
        /// Метод регулирует параметры хомута учитывая смещение отступов
        /// </summary>
        private void AdjustStirrupByOffset()
        {
            // Each corner moves outward diagonally by the offset, which enlarges the loop by twice
            // the offset in both directions.
            _pt1 = PointUtils.OffsetPoint(_pt1, _offset, _facingDirect);
            _pt1 = PointUtils.OffsetPoint(_pt1, _offset, _handleDirect);
            _pt2 = PointUtils.OffsetPoint(_pt2, _offset, _facingDirect.Negate());
            _pt2 = PointUtils.OffsetPoint(_pt2, _offset, _handleDirect);
            _pt3 = PointUtils.OffsetPoint(_pt3, _offset, _facingDirect.Negate());
            _pt3 = PointUtils.OffsetPoint(_pt3, _offset, _handleDirect.Negate());
            _pt4 = PointUtils.OffsetPoint(_pt4, _offset, _facingDirect);
            _pt4 = PointUtils.OffsetPoint(_pt4, _offset, _handleDirect.Negate());
        }

        /// <summary>
        /// Method reverse list item numbers from negative to positive and vice versa.
        /// Метод изменяет значение элементов в списке с положительных на отрицательные и обратно
        /// </summary>
        /// <param name="list">
        /// list
        /// список аргументов
        /// </param>
        /// <returns>
        /// Returns a reversed list/Возвращает обратный список
        /// </returns>
        private List<double> ReverseDistsList(List<double> list)
        {
            for (var i = 0; i < list.Count; i++)
            {
                // Negates each distance in place, so the caller's list is changed as well and is
                // also the list returned. A list of [-0.2, 0.1] becomes [0.2, -0.1].
                list[i] = list[i] * -1;
            }
            return list;
        }

    }
}
