using System;
using System.Collections.Generic;
using System.Linq;
using SybeMex.Geometry;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallMainReinforcement
{

	/// <summary>
	/// Создание списка кривых основной арматуры не в сетке
	/// </summary>
	public class MainRebarCurvesCreatorBySide
    {
		#region Private Fields

		private readonly Element _selectedElement;
		private readonly LayerSideName _layerName;
		private readonly MajorRebar _majorBar;
		private readonly LayerSideName _coverSide;
		private readonly DistanceOption _verDistOption;
		private readonly DistanceOption _horDistOption;
		private readonly double _mainCover;
		private readonly double _verBotOffset;
		private readonly double _verTopOffset;
		private readonly double _horStartOffset;
		private readonly double _horEndOffset;
		private double _verDistFromEdge;
		private double _horDistFromEdge;
		private readonly double _verStep;
		private readonly double _horStep;
		private readonly double _minBarLength;
		private readonly double _minDistance;
		private readonly double _minCover;
		private readonly RebarBarType _verRebarType;
		private readonly RebarBarType _horRebarType;
		private readonly WallDataCollector _elementData;
		private readonly XYZ _wallNormal;
		private readonly XYZ _faceNormal;
		private readonly double _layerWidth;
		private readonly double _verBarDiam;
		private readonly double _horBarDiam;
		private List<(WallConnectionInfo, LConnectionItemInConfig)> _connectionData;
		#endregion Private Fields

		#region Public Constructors

		/// <summary>
		/// Конструктор типа <see cref="MainRebarCurvesCreatorBySide"/>
		/// </summary>
		/// <param name="element">Выбраная пользователем элемент.</param>
		/// <param name="elementData">Класс с необходимыми данными для текущей стены.</param>
		/// <param name="layerMainRebarSettings">Класс с данными параметров основной арматуры слоя стены.</param>
		/// <param name="verRebarType">Тип вертикальной арматуры.</param>
		/// <param name="horRebarType">Тип горизонтальной арматуры.</param>
		/// <param name="layerName">Наименование слоя для создания заармирования.</param>
		/// <param name="commonSettings">Класс с общими параметрами содания заармирования.</param>
		/// <param name="connectionData">Данные по касаниям стены.</param>
		public MainRebarCurvesCreatorBySide(Element element, WallDataCollector elementData,
			LayerMainBarSettings layerMainRebarSettings, RebarBarType verRebarType, RebarBarType horRebarType, 
			LayerSideName layerName, CommonSettings commonSettings, List<(WallConnectionInfo, LConnectionItemInConfig)> connectionData)
		{
			_selectedElement = element;
			_layerName = layerName;
			_majorBar = layerMainRebarSettings.MajorBar;
			_coverSide = layerMainRebarSettings.CoverSide;

			_verDistOption = layerMainRebarSettings.VerticalBarSettings.MainBarCover.DistOption;
			_horDistOption = layerMainRebarSettings.HorizontalBarSettings.MainBarCover.DistOption;
			_mainCover = layerMainRebarSettings.Cover;
			_verBotOffset = layerMainRebarSettings.VerticalBarSettings.MainBarCover.EndOffset1;
			_verTopOffset = layerMainRebarSettings.VerticalBarSettings.MainBarCover.EndOffset2;
			_horStartOffset = layerMainRebarSettings.HorizontalBarSettings.MainBarCover.EndOffset1;
			_horEndOffset = layerMainRebarSettings.HorizontalBarSettings.MainBarCover.EndOffset2;
			_verDistFromEdge = layerMainRebarSettings.VerticalBarSettings.MainBarCover.DistanceFromEdge;
			_horDistFromEdge = layerMainRebarSettings.HorizontalBarSettings.MainBarCover.DistanceFromEdge;
			_verBarDiam = verRebarType?.BarModelDiameter ?? 0;
			_horBarDiam = horRebarType?.BarModelDiameter ?? 0;
			_verStep = layerMainRebarSettings.VerticalBarSettings.MainBarLength.Step;
			// The spacing is never allowed below the bar diameter. A null bar type gives a
			// diameter of 0, so in that case the setting is used as it stands.
			if (_verStep < _verBarDiam) _verStep = _verBarDiam;
			_horStep = layerMainRebarSettings.HorizontalBarSettings.MainBarLength.Step;
			if (_horStep < _horBarDiam) _horStep = _horBarDiam;
			_minBarLength = commonSettings.MinimalRebarLength;
			_minDistance = commonSettings.MinimalDistanceBetweenBars;
			_minCover = commonSettings.MinCover;
			_verRebarType = verRebarType;
			_horRebarType = horRebarType;
			_elementData = elementData;
			_wallNormal = _elementData.WallNormal;
			_faceNormal = _elementData.FaceNormal;
			_layerWidth = _elementData.GetLayerWidth();
			_connectionData = connectionData;
		}

		#endregion Public Constructors

		#region Private Methods

		/// <summary>
		/// Получение кривых осевой обработанной линии заармирования
		/// </summary>
		/// <returns><see cref="Tuple{T1, T2}"/>Кортеж с кривыми на вертикальной и горизонтальной основной арматуре</returns>
		private Tuple<List<List<Curve>>, List<List<Curve>>> GetMainBarMultipleCurves()
		{
			// By default the bar plane sits at the main cover from the face of this side. When the
			// cover is measured from the other side, the plane is placed at layer width minus
			// cover. When it is measured from the centre, the plane is at half the layer width.
			var indent = _mainCover;
			if (_layerName != _coverSide && _coverSide != LayerSideName.Default)
			{
				if (_coverSide == LayerSideName.Center) indent = _layerWidth / 2;
				else indent = _layerWidth - _mainCover;
			}
			//Массивы с кривыми верт. и гор. арматуры
			var curves = CurveShapeGenerator.GetWallMainBarMultipleOriginalCurves(_selectedElement, _elementData, indent,
				_faceNormal, _verDistOption, _horDistOption,
				_verDistFromEdge, _horDistFromEdge, _verStep, _horStep, _minDistance, _verBarDiam, _horBarDiam);
			var originalVerCurves = curves.Item1;
			var originalHorCurves = curves.Item2;

			#region Приведение кривых к необходимой длине

			var newDirection = _faceNormal.Negate();
			// Компенсируем внутренние пересечения на ($Заармированный слой/стена/; 2) 
			var layerCover = 0.0;
			var perimeterLine = _elementData.GetPerimeterProfileOnPlane(indent).ToList();
			var openingCurves = _elementData.GetOpeningsCurvesOnPlane(indent);
			perimeterLine = CurveShapeGenerator.GetCurvesOffsetByDirection(perimeterLine, indent, _faceNormal);
			openingCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(openingCurves, indent, _faceNormal);
			openingCurves.Add(perimeterLine);
			var cutSolidForCurveAll = SolidUtilities.GetInflatedSolid(openingCurves, newDirection, _layerWidth, true);
			var cutSolidForCurveOuter = SolidUtilities.GetInflatedSolid(perimeterLine, newDirection, _layerWidth);

			var perimeterOffsetedLine = _elementData.GetOffsetInsideWallPerimeterOnPlane(_mainCover, indent).ToList();
			var offsetOpeningCurves = _elementData.GetOffsetOpeningsCurvesOnPlane(_mainCover, indent);
			perimeterOffsetedLine = CurveShapeGenerator.GetCurvesOffsetByDirection(perimeterOffsetedLine, indent, _faceNormal);
			offsetOpeningCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(offsetOpeningCurves, indent, _faceNormal);
			offsetOpeningCurves.Add(perimeterOffsetedLine);
			var cutOffsetSolidForCurveAll = SolidUtilities.GetInflatedSolid(offsetOpeningCurves, newDirection, _layerWidth, true);
			var cutOffsetSolidForCurveOuter = SolidUtilities.GetInflatedSolid(perimeterOffsetedLine, newDirection, _layerWidth);

			var perimeterLength = 0.0;
			var perimeterByCoverLength = 0.0;

			perimeterLine.ForEach(x => { perimeterLength += x.Length; });
			perimeterOffsetedLine.ForEach(x => { perimeterByCoverLength += x.Length; });

			// When the covered perimeter comes out as long as the raw perimeter, no inward offset
			// took place. In that case, and when either offset solid could not be built, the code
			// falls back to the raw solids. It then sets layerCover to the main cover so the cover
			// is applied later as an end trim.
			var isPerimeterOffsetEqual = Math.Round(perimeterLength, 5) == Math.Round(perimeterByCoverLength, 5);

			if (cutOffsetSolidForCurveAll == null || cutOffsetSolidForCurveOuter == null || isPerimeterOffsetEqual)
			{
				cutOffsetSolidForCurveAll = cutSolidForCurveAll;
				cutOffsetSolidForCurveOuter = cutSolidForCurveOuter;
				// A nonzero layerCover also stops GetAllExtendedCurves from subtracting the main
				// cover a second time from the end offsets.
				layerCover = _mainCover;
			}

			// Bars are cut twice. The first cut uses the solid shrunk by the cover, and the second
			// uses the full perimeter and openings solid. The second cut then trims whatever still
			// runs into an opening once the first cut has shortened the bars.
			var newCurveAll = CurveShapeGenerator.GetCutCurvesBySolid(originalVerCurves, cutOffsetSolidForCurveAll);
			var newCurveAll2 = CurveShapeGenerator.GetCutCurvesBySolid(originalHorCurves, cutOffsetSolidForCurveAll);
			newCurveAll = CurveShapeGenerator.GetCutCurves(newCurveAll, cutSolidForCurveAll);
			newCurveAll2 = CurveShapeGenerator.GetCutCurves(newCurveAll2, cutSolidForCurveAll);

			// These bars are cut only by the outer perimeter solid. Their end points show which
			// ends of each bar in newCurveAll lie on the outer edge and which ones stop at an
			// opening.
			var newCurveOuter = CurveShapeGenerator.GetCutCurvesBySolid(originalVerCurves, cutOffsetSolidForCurveOuter);
			var newCurveOuter2 = CurveShapeGenerator.GetCutCurvesBySolid(originalHorCurves, cutOffsetSolidForCurveOuter);

			var newCurveAllWithoutExtending = FilterCurvesByExtendSide(newCurveAll, newCurveOuter);
			var newCurveAll2WithoutExtending = FilterCurvesByExtendSide(newCurveAll2, newCurveOuter2);

			var ausExtBoth = newCurveAllWithoutExtending.Item1;
			var ausExtStart = newCurveAllWithoutExtending.Item2;
			var ausExtEnd = newCurveAllWithoutExtending.Item3;
			var ausNoExt = newCurveAllWithoutExtending.Item4;

			var ahusExtBoth = newCurveAll2WithoutExtending.Item1;
			var ahusExtStart = newCurveAll2WithoutExtending.Item2;
			var ahusExtEnd = newCurveAll2WithoutExtending.Item3;
			var ahusNoExt = newCurveAll2WithoutExtending.Item4;

			GetAllExtendedCurves(ausExtBoth, ausExtStart, ausExtEnd, ausNoExt, _verBotOffset, _verTopOffset, layerCover);
			GetAllExtendedCurves(ahusExtBoth, ahusExtStart, ahusExtEnd, ahusNoExt, _horStartOffset, _horEndOffset, layerCover);
			// Connections to other walls only change the horizontal bars. First each bar end at a
			// junction is shortened, then hooks are added, and last any part that runs into the
			// joined walls is cut away. A hook added before the cut is kept whole because
			// GetCutCurves only trims the first and last segments.
			if (_connectionData.Count > 0)
			{
				foreach (var data in _connectionData)
				{
					// Определение отступа
					var endCover = GetConnectionEndOffset(data);
					// Укорачивание кривой в торце присоединяемой стены
					if (data.Item1.ConnectedEndIndex == 0)
					{
						// endCover already contains the full distance to the bar position. The
						// start offset was applied earlier, so it is taken off here to avoid
						// counting it twice.
						GetConnectionExtendedCurves(ahusExtBoth, endCover - _horStartOffset, 0, data.Item1);
						GetConnectionExtendedCurves(ahusExtStart, endCover - _horStartOffset, 0, data.Item1);
					}
					else
					{
						GetConnectionExtendedCurves(ahusExtBoth, 0, endCover - _horEndOffset, data.Item1);
						GetConnectionExtendedCurves(ahusExtEnd, 0, endCover - _horEndOffset, data.Item1);
					}
					// Создание L-образного крюка у первого стержня в сетке
					if (data.Item2.RowPos == RowPosition.Bar1)
					{
						var lCurveLength = GetLEndBarLCurveLength(data);
						GetEndLBarShape(ahusExtBoth, lCurveLength, data.Item1);
						// В крюке пересечения не удаляем
						if (data.Item1.ConnectedEndIndex == 0)
						{
							GetEndLBarShape(ahusExtStart, lCurveLength, data.Item1);
						}
						else
						{
							GetEndLBarShape(ahusExtEnd, lCurveLength, data.Item1);
						}
					}
				}
				var unifiedSolid = GetUnifiedSolid();
				ahusExtBoth = GetCutCurves(ahusExtBoth, unifiedSolid);
				ahusExtStart = GetCutCurves(ahusExtStart, unifiedSolid);
				ahusExtEnd = GetCutCurves(ahusExtEnd, unifiedSolid);
			}
			#endregion Приведение кривых к необходимой длине

			var allMainCurves = new List<List<Curve>>();
			allMainCurves.AddRange(ausExtBoth);
			allMainCurves.AddRange(ausExtStart);
			allMainCurves.AddRange(ausExtEnd);
			allMainCurves.AddRange(ausNoExt);

			var allHorBarMainCurves = new List<List<Curve>>();
			allHorBarMainCurves.AddRange(ahusExtBoth);
			allHorBarMainCurves.AddRange(ahusExtStart);
			allHorBarMainCurves.AddRange(ahusExtEnd);
			allHorBarMainCurves.AddRange(ahusNoExt);

			// Bars shorter than the minimum rebar length are dropped after all the trimming and
			// hook steps, so hooks count toward the length.
			CurveShapeGenerator.FilterCurvesByMinLength(allMainCurves, _minBarLength);
			CurveShapeGenerator.FilterCurvesByMinLength(allHorBarMainCurves, _minBarLength);

			return Tuple.Create(allMainCurves, allHorBarMainCurves);
		}

		/// <summary>
		/// Получение групп кривых осевой обработанной линии заармирования
		/// </summary>
		/// <returns><see cref="Tuple{T1, T2}"/>Кортеж с кривыми на вертикальной и горизонтальной основной арматуре</returns>
		private (List<List<List<Curve>>>, List<List<List<Curve>>>) GetMainBarMultipleCurvesGrouped()
		{
			// Массивы с кривыми верт. и гор. арматуры
			var curves = GetMainBarMultipleCurves();
			// Вертикальные кривые:
			// По координатам осей
			var vertCurves = GetCurvesGroupByCoord(curves.Item1,false);
			// По длине
			var vertCurveGroup = GetCurvesGroupByLength(vertCurves);
			// По расстоянию
			var vertCurveGroup1 = GetCurvesGroupByDistance(vertCurveGroup, _verStep);

			// Горизонтальные кривые:
			// По координатам осей
			var horCurves = GetCurvesGroupByCoord(curves.Item2);
			// По длине
			var horCurveGroup = GetCurvesGroupByLength(horCurves);
			// По расстоянию
			var horCurveGroup1 = GetCurvesGroupByDistance(horCurveGroup, _horStep);
			return (vertCurveGroup1, horCurveGroup1);
		}

		/// <summary>
		/// Получение кривых осевой линии заармирования с уменьшенным отступом (offset)
		/// </summary>
		/// <returns><see cref="Tuple{T1, T2}"/>Кортеж с кривыми на вертикальной и горизонтальной основной арматуре</returns>
		public Tuple<List<List<Curve>>, List<List<Curve>>> GetMainBarMultipleCurvesOffset()
		{
			// Массивы с кривыми верт. и гор. арматуры
			var curves = GetMainBarMultipleCurves();
			var originalVerCurves = curves.Item1;
			var originalHorCurves = curves.Item2;

			List<List<Curve>> offsetVerCurves;
			List<List<Curve>> offsetHorCurves;
			if (_majorBar == MajorRebar.Horizontal)
			{
				// The internal side moves along the face normal and the other side along the wall
				// normal.
				if (_layerName == LayerSideName.Internal)
				{
					// The offset moves each bar from the plane toward the layer centre, in from
					// the cover by half its own diameter. The bar that is not the major one also
					// clears the full diameter of the major bar. Example: width 0.3, cover 0.03,
					// vertical diameter 0.012 and horizontal 0.01 give 0.15 - 0.03 - 0.006 - 0.01
					// = 0.104.
					offsetVerCurves = GetMainBarCurvesOffset(originalVerCurves, _faceNormal, _layerWidth / 2 - _mainCover - _verBarDiam / 2 - _horBarDiam);
					offsetHorCurves = GetMainBarCurvesOffset(originalHorCurves, _faceNormal, _layerWidth / 2 - _mainCover - _horBarDiam / 2);
				}
				else
				{
					offsetVerCurves = GetMainBarCurvesOffset(originalVerCurves, _wallNormal, _layerWidth / 2 - _mainCover - _verBarDiam / 2 - _horBarDiam);
					offsetHorCurves = GetMainBarCurvesOffset(originalHorCurves, _wallNormal, _layerWidth / 2 - _mainCover - _horBarDiam / 2);
				}
			}
			else
			{
				if (_layerName == LayerSideName.Internal)
				{
					offsetVerCurves = GetMainBarCurvesOffset(originalVerCurves, _faceNormal, _layerWidth / 2 - _mainCover - _verBarDiam / 2);
					offsetHorCurves = GetMainBarCurvesOffset(originalHorCurves, _faceNormal, _layerWidth / 2 - _mainCover - _verBarDiam - _horBarDiam / 2);
				}
				else
				{
					offsetVerCurves = GetMainBarCurvesOffset(originalVerCurves, _wallNormal, _layerWidth / 2 - _mainCover - _verBarDiam / 2);
					offsetHorCurves = GetMainBarCurvesOffset(originalHorCurves, _wallNormal, _layerWidth / 2 - _mainCover - _verBarDiam - _horBarDiam / 2);
				}
			}
			
			return Tuple.Create(offsetVerCurves, offsetHorCurves);
		}

		/// <summary>
		/// Получение групп кривых осевой линии заармирования с уменьшенным отступом (offset)
		/// </summary>
		/// <returns><see cref="Tuple{T1, T2}"/>Кортеж с кривыми на вертикальной и горизонтальной основной арматуре</returns>
		public Tuple<List<List<List<Curve>>>, List<List<List<Curve>>>> GetMainBarMultipleCurvesGroupedOffset()
		{
			// Массивы с кривыми верт. и гор. арматуры
			var curves = GetMainBarMultipleCurvesGrouped();
			var originalVerCurves = curves.Item1;
			var originalHorCurves = curves.Item2;

			List<List<List<Curve>>> offsetVerCurves;
			List<List<List<Curve>>> offsetHorCurves;
			if (_majorBar == MajorRebar.Horizontal)
			{
				if (_layerName == LayerSideName.Internal)
				{
					offsetVerCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(originalVerCurves,
						_layerWidth / 2 - _mainCover - _verBarDiam / 2 - _horBarDiam, _faceNormal);
					offsetHorCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(originalHorCurves,
						_layerWidth / 2 - _mainCover - _horBarDiam / 2, _faceNormal);
				}
				else
				{
					offsetVerCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(originalVerCurves,
						_layerWidth / 2 - _mainCover - _verBarDiam / 2 - _horBarDiam, _wallNormal);
					offsetHorCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(originalHorCurves,
						_layerWidth / 2 - _mainCover - _horBarDiam / 2, _wallNormal);
				}
			}
			else
			{
				if (_layerName == LayerSideName.Internal)
				{
					offsetVerCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(originalVerCurves,
						_layerWidth / 2 - _mainCover - _verBarDiam / 2, _faceNormal);
					offsetHorCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(originalHorCurves,
						_layerWidth / 2 - _mainCover - _verBarDiam - _horBarDiam / 2, _faceNormal);
				}
				else
				{
					offsetVerCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(originalVerCurves,
						_layerWidth / 2 - _mainCover - _verBarDiam / 2, _wallNormal);
					offsetHorCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(originalHorCurves,
						_layerWidth / 2 - _mainCover - _verBarDiam - _horBarDiam / 2, _wallNormal);
				}
			}
			

			return Tuple.Create(offsetVerCurves, offsetHorCurves);
		}

		private List<List<Curve>> GetMainBarCurvesOffset(List<List<Curve>> mainBarOriginalCurves, XYZ direction, double offsetDistance)
		{
			var offsetCurves = new List<List<Curve>>();
			foreach (var lCurves in mainBarOriginalCurves)
			{
				var offsetCurvesLList = new List<Curve>();
				foreach (var curve in lCurves)
				{
					var offsetCurve = CurveShapeGenerator.OffsetCurveByDirection(curve, direction, offsetDistance);
					offsetCurvesLList.Add(offsetCurve);
				}
				offsetCurves.Add(offsetCurvesLList);
			}

			return offsetCurves;
		}

		/// <summary>
		/// Разделение массива кривых на 4 массива с разным вариантом продления:
		/// 1) продлеваются в обе стороны,
		/// 2) только в конечную,
		/// 3) только в начальную,
		/// 4) не продлеваются
		/// </summary>
		/// <param name="curvesAll">Массив со всеми кривыми</param>
		/// <param name="curvesOnlyPerimeter">Массив единичных кривых по периметру</param>
		/// <returns><see cref="Tuple{T1, T2}"></see>Кортеж для 4 необходимых массивов.</returns>
		private Tuple<List<List<Curve>>, List<List<Curve>>, List<List<Curve>>, List<List<Curve>>> FilterCurvesByExtendSide(
			List<List<Curve>> curvesAll, 
			List<List<Curve>> curvesOnlyPerimeter)
        {
			var curveExtBoth = new List<List<Curve>>();
			var curveExtStart = new List<List<Curve>>();
			var curveExtEnd = new List<List<Curve>>();
			var curveExtNo = new List<List<Curve>>();

			for (int i = 0; i < curvesAll.Count; i++)
            {
				// A bar goes to the no-extension list only after it has been compared with every
				// perimeter bar and none matched. With an empty perimeter list the inner loop
				// never runs, so the bar lands in no list at all and is dropped.
				for (int j = 0; j < curvesOnlyPerimeter.Count; j++)
                {
					if (curvesAll.Count == 0 || curvesOnlyPerimeter.Count == 0)
                    {
						continue;
                    }
					var isStartEqual = PointUtils.IsTwoPointsEqual(curvesAll[i][0].GetEndPoint(0), curvesOnlyPerimeter[j][0].GetEndPoint(0));
					var isEndEqual = PointUtils.IsTwoPointsEqual(curvesAll[i][0].GetEndPoint(1), curvesOnlyPerimeter[j][0].GetEndPoint(1));
					if (isStartEqual && isEndEqual)
					{
						curveExtBoth.Add(curvesAll[i]);
						break;
					}

					if (isStartEqual && !isEndEqual)
					{
						curveExtStart.Add(curvesAll[i]);
						break;
					}

					if (!isStartEqual && isEndEqual)
					{
						curveExtEnd.Add(curvesAll[i]);
						break;
					}

					if (j == curvesOnlyPerimeter.Count - 1)
						curveExtNo.Add(curvesAll[i]);
				}
			}
			return Tuple.Create(curveExtBoth, curveExtStart, curveExtEnd, curveExtNo);
        }

		/// <summary>
		/// Укорачивает основной массив кривых на указанный отступ
		/// (Для продления арматуры на отступ (offset))
		/// </summary>
		/// <param name="curves">Массив кривых</param>
		/// <param name="startOffset">Отступ на начальной точкен</param>
		/// <param name="endOffset">Отступ на конечной точке</param>
		private void GetExtendedCurves(List<List<Curve>> curves, double startOffset, double endOffset)
        {
			// The list is walked backwards so that RemoveAt does not shift the bars that have not
			// been visited yet. Positive offsets shorten a bar and negative offsets lengthen it.
			// Only the first curve of each bar changes.
			for (int i = curves.Count - 1; i >= 0; i--)
            {
				// Удаляем прямую, когда offset > length
				if (curves[i][0].Length <= (startOffset + endOffset) || curves[i][0].Length <= startOffset || curves[i][0].Length <= endOffset)
				{
					curves.RemoveAt(i);
					continue;
				}
				curves[i][0] = curves[i][0].LenthenCurve(-startOffset, -endOffset);
			}
		}

		/// <summary>
		/// Определяет и отдает кривые арматуры по видам отступов.
		/// </summary>
		/// <param name="extendBoth">Кривые, которые генерируются методом <see cref="GetWallMainBarMultipleOriginalCurves(Autodesk.Revit.DB.Element, WallDataCollector, double, XYZ, DistanceOption, DistanceOption, double, double, double, double, double, double, double, bool)"/>. В этом списке лежат прямые, которые соответствуют периметру и с заданным в параметре offsetCover отступом.</param>
		/// <param name="extendStart">Кривые, которые генерируются методом <see cref="GetWallMainBarMultipleOriginalCurves(Autodesk.Revit.DB.Element, WallDataCollector, double, XYZ, DistanceOption, DistanceOption, double, double, double, double, double, double, double, bool)"/>. В этом списке лежат прямые, которые соответствуют периметру и с заданным в параметре offsetCover отступом. Только в этих прямых будет выполняться укорачивания на отступы.</param>
		private void GetAllExtendedCurves(List<List<Curve>> extendBoth, List<List<Curve>> extendStart, List<List<Curve>> extendEnd, List<List<Curve>> noExtend, double offStart, double offEnd, double offCover)
		{
			// A negative end offset means the bar is meant to reach past the cover toward the
			// edge. Only the ends whose offset is negative get the offset on bar ends that touch
			// the perimeter. On ends that stop at an opening, offCover is used there instead.
			var isStartCoverValid = offStart < 0;
			var isEndCoverValid = offEnd < 0;
			// When offCover is zero the cuts have already stopped the bars at the cover line.
			// Taking the main cover off both offsets lets an edge bar grow back out to the true
			// edge plus the requested offset. Example: an offset of -0.05 with a main cover of 0.1
			// gives -0.15, so the bar grows by 0.15.
			if (offCover == 0)
			{
				offStart -= _mainCover;
				offEnd -= _mainCover;
			}
			if (isStartCoverValid && isEndCoverValid)
			{
				GetExtendedCurves(extendBoth, offStart, offEnd);
				GetExtendedCurves(extendStart, offStart, offCover);
				GetExtendedCurves(extendEnd, offCover, offEnd);
				GetExtendedCurves(noExtend, offCover, offCover);
			}
			else if (isStartCoverValid && !isEndCoverValid)
			{
				GetExtendedCurves(extendBoth, offStart, offEnd);
				GetExtendedCurves(extendStart, offStart, offEnd);
				GetExtendedCurves(extendEnd, offCover, offEnd);
				GetExtendedCurves(noExtend, offCover, offEnd);
			}
			else if (!isStartCoverValid && isEndCoverValid)
			{
				GetExtendedCurves(extendBoth, offStart, offEnd);
				GetExtendedCurves(extendStart, offStart, offCover);
				GetExtendedCurves(extendEnd, offStart, offEnd);
				GetExtendedCurves(noExtend, offStart, offCover);
			}
			else
			{
				GetExtendedCurves(extendBoth, offStart, offEnd);
				GetExtendedCurves(extendStart, offStart, offEnd);
				GetExtendedCurves(extendEnd, offStart, offEnd);
				GetExtendedCurves(noExtend, offStart, offEnd);
			}
		}

		/// <summary>
		/// 1) Получение массива групп кривых по координатам
		/// </summary>
		private List<List<List<Curve>>> GetCurvesGroupByCoord(List<List<Curve>> curves, bool hor = true)
		{
			var result = new List<List<List<Curve>>>();

			// Starting from NaN means the first bar always passes the change test, whatever its
			// key, so its group is always searched for.
			var xValue = double.NaN;
			var yValue = double.NaN;
			var zValue = double.NaN;

			foreach (var lCurves in curves)
			{
				if (hor)
				{
					if (xValue != Math.Round(lCurves[0].GetEndPoint(0).X, 7) ||
					    yValue != Math.Round(lCurves[0].GetEndPoint(0).Y, 7))
					{
						xValue = Math.Round(lCurves[0].GetEndPoint(0).X, 7);
						yValue = Math.Round(lCurves[0].GetEndPoint(0).Y, 7);

						if (!result.Exists(x => x.Exists(
							    y => Math.Round(y[0].GetEndPoint(0).X, 7) == xValue &&
							         Math.Round(y[0].GetEndPoint(0).Y, 7) == yValue)))
						{
							var curvesGroupByCoord = curves.FindAll(x => Math.Round(x[0].GetEndPoint(0).X, 7) == xValue &&
							                                             Math.Round(x[0].GetEndPoint(0).Y, 7) == yValue).ToList();
							result.Add(curvesGroupByCoord);
						}
					}
				}
				else
				{
					if (zValue != Math.Round(lCurves[0].GetEndPoint(0).Z, 4))
					{
						zValue = Math.Round(lCurves[0].GetEndPoint(0).Z, 4);
						if (!result.Exists(x => x.Exists(
							    y => Math.Round(y[0].GetEndPoint(0).Z, 4) == zValue)))
						{
							var curvesGroupByCoord = curves.FindAll(x =>
								Math.Round(x[0].GetEndPoint(0).Z, 4) == zValue).ToList();

							result.Add(curvesGroupByCoord);
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// 2) Получение массива групп кривых по длине
		/// </summary>
		private List<List<List<Curve>>> GetCurvesGroupByLength(List<List<List<Curve>>> curvesGroupByCoord)
		{
			var result = new List<List<List<Curve>>>();

			// Splits each group into runs of neighbouring bars with equal total length, rounded to
			// 4 digits. Whenever a run is cut off, the source list is shortened and j is reset to
			// -1, so the scan starts again from the front.
			for (int i = 0; i < curvesGroupByCoord.Count; i++)
			{
				if (curvesGroupByCoord[i].Count != 0)
				{
					for (int j = 0; j < curvesGroupByCoord[i].Count - 1; j++)
					{
						var length1 = 0.0;
						var length2 = 0.0;

						curvesGroupByCoord[i][j].ForEach(x => { length1 += Math.Round(x.Length, 4); });
						curvesGroupByCoord[i][j + 1].ForEach(x =>
							{ length2 += Math.Round(x.Length, 4); });

						if (length1 == length2
						     && j != curvesGroupByCoord[i].Count - 1)
							continue;

						// A first bar whose length differs from the next one becomes a group by
						// itself.
						if (length1 != length2 && j == 0)
						{
							result.Add(new List<List<Curve>> { curvesGroupByCoord[i][j] });
							curvesGroupByCoord[i].RemoveAt(j);
							j = -1;
							continue;
						}

						result.Add(curvesGroupByCoord[i].Take(j + 1).ToList());
						curvesGroupByCoord[i].RemoveRange(0, j + 1);
						j = -1;
					}

					if (curvesGroupByCoord[i].Count == 1)
					{
						result.Add(new List<List<Curve>> { curvesGroupByCoord[i][0] });
						continue;
					}
					if (curvesGroupByCoord[i].Count == 0)
						continue;

					result.Add(curvesGroupByCoord[i]);
				}
			}

			return result;
		}

		/// <summary>
		/// 3) Получение массива групп кривых по расстоянию между ними
		/// </summary>
		private List<List<List<Curve>>> GetCurvesGroupByDistance(List<List<List<Curve>>> curvesGroupByCoord, double step)
		{
			var result = new List<List<List<Curve>>>();

			for (int i = 0; i < curvesGroupByCoord.Count; i++)
			{
				if (curvesGroupByCoord[i].Count != 0)
				{
					// Splits runs by spacing. Three neighbours are needed to compare two gaps,
					// which is why j stops at Count - 3 and lists of one or two bars are handled
					// after the loop. The distances are measured on the first curve of each bar,
					// so bars are assumed to be parallel lines sorted in order.
					for (int j = 0; j < curvesGroupByCoord[i].Count - 2; j++)
					{
						var dist1 = Math.Round(
							CurveUtils.GetDistanceBetweenParallelLines(curvesGroupByCoord[i][j][0],
								curvesGroupByCoord[i][j + 1][0]), 4);
						var dist2 = Math.Round(
							CurveUtils.GetDistanceBetweenParallelLines(curvesGroupByCoord[i][j + 1][0],
								curvesGroupByCoord[i][j + 2][0]), 4);


						// по отступам
						// если первая точка имеет отступ не равный среднему шагу то это - отдельный стержень
						if (dist1 != dist2 && dist1 != Math.Round(step, 4) && j == 0)
						{
							result.Add(new List<List<Curve>> { curvesGroupByCoord[i][j] });
							curvesGroupByCoord[i].RemoveAt(j);
							j = -1;
							continue;
						}

						// По типу действий
						// Если одинакове, то рассматриваем следующие как возможно одну группу
						// и счетчик продолжается дальше. То есть заход на второй стержень j = 1.
						if (dist1 == dist2 && j != curvesGroupByCoord[i].Count - 2) continue;


						// Если же количество закончилось или дисты не равны, то прерываем цикл и
						// записываем в результирующий список всех стержней начиная с 0 индекса
						// и количество из цепочки схожих будет взято j + 2
						result.Add(curvesGroupByCoord[i].Take(j + 2).ToList());
						// Затем удаляем все найденные стержни, чтобы мы не попадали в них еще раз
						// не забываем, что стержень с индексом j на момент удаления в этой итерации
						// уже было занесено в результирующий список. В общем удаляем все, что закончили.
						curvesGroupByCoord[i].RemoveRange(0, j + 2);
						j = -1;
					}

					if (curvesGroupByCoord[i].Count == 1)
					{
						result.Add(new List<List<Curve>> { curvesGroupByCoord[i][0] });
						continue;
					}

					// Two bars left over are kept together only when their gap is no larger than
					// the step. Otherwise each becomes its own group.
					if (curvesGroupByCoord[i].Count == 2)
					{
						if (Math.Round(
							CurveUtils.GetDistanceBetweenParallelLines(curvesGroupByCoord[i][0][0],
								curvesGroupByCoord[i][1][0]), 4) <= Math.Round(step, 4))
						{
							result.Add(curvesGroupByCoord[i]);
							continue;
						}

						result.Add(
							new List<List<Curve>> { curvesGroupByCoord[i][0] });
						result.Add(
							new List<List<Curve>> { curvesGroupByCoord[i][1] });
					}
					else if (curvesGroupByCoord[i].Count != 0)
						result.Add(curvesGroupByCoord[i]);
				}
			}

			return result;
		}

		#endregion Private Methods

		#region Коннектор методы



		/// <summary>
		/// Объединенный солид с присоединенными солидами
		/// </summary>
		/// <returns>Объединенный солид с присоединенными солидами</returns>
		private Solid GetUnifiedSolid()
		{
			// Joins the part solid with the largest solid of each connected wall. Bars are later
			// cut against this union, so parts that enter a joined wall body are removed. Walls
			// with no solid are skipped.
			var unifiedSolid = _elementData.GetPartSolid();
			foreach (var data in _connectionData)
			{
				var cutSolid = SolidUtilities.GetSolids(_elementData.Doc.GetElement(new ElementId(data.Item1.ConnectToElementId)), false).
					OrderBy(x => x?.Volume).LastOrDefault();
				if (cutSolid == null) continue;
				unifiedSolid = BooleanOperationsUtils.ExecuteBooleanOperation(unifiedSolid, cutSolid, BooleanOperationsType.Union);
			}

			return unifiedSolid;
		}

		/// <summary>
		/// Возвращает отступ для основной арматуры на торце текущей стены <br />
		/// В случае "X"-образного присоединения, отступы будут рассчитаны как <paramref name="LExterior"/>
		/// или <paramref name="LInterior"/>, что должно покрывать все 3 случая
		/// </summary>
		/// <param name="data">Информация по касанию текущей и прсоединяемой стене, а также наименование слоя</param>
		/// <returns>Отступ L для торца текущей стены</returns>
		private double GetConnectionEndOffset((WallConnectionInfo, LConnectionItemInConfig) data)
		{
			// Низ и верх не учитывается
			// Покрытие заранее уменьшается на вел-чину покрытия арматуры, поэтому половины диаметра учитывать не требуется
			double endOffset;
			// The offset tells how far the bar end moves back from the end of this wall. For Bar1
			// rows it places the bar at the cover of the joined wall, or at DistA or DistB when
			// that cover is 0, with half a bar diameter added so the axis lands there. BOuter and
			// the remaining types give negative values, which lengthen the bar past the end into
			// the joined wall.
			if (data.Item2.RowPos == RowPosition.Bar1)
			{
				if (data.Item1.ConnectionType == WallConnectionType.TStandard)
				{
					if (_layerName == LayerSideName.External)
					{
						endOffset = data.Item2.ExteriorCover != 0
							? data.Item2.ExteriorCover + _horBarDiam / 2
							: data.Item1.ConnectedToElementWidth - data.Item2.DistB - _horBarDiam / 2;
					}
					else
					{
						endOffset = data.Item2.InteriorCover != 0
							? data.Item1.ConnectedToElementWidth - data.Item2.InteriorCover - _horBarDiam / 2
							: data.Item2.DistA + _horBarDiam / 2;
					}
				}
				else if (data.Item1.ConnectionType == WallConnectionType.LInner)
				{
					if (_layerName == LayerSideName.External)
					{
						endOffset = data.Item2.ExteriorCover != 0
							? data.Item1.ConnectedToElementWidth - data.Item2.ExteriorCover - _horBarDiam / 2
							: data.Item2.DistB + _horBarDiam / 2;
					}
					else
					{
						endOffset = data.Item2.InteriorCover != 0
							? data.Item2.InteriorCover + _horBarDiam / 2
							: data.Item1.ConnectedToElementWidth - data.Item2.DistA - _horBarDiam / 2;
					}
				}
				else if (data.Item1.ConnectionType == WallConnectionType.BOuter)
				{
					if (_layerName == LayerSideName.External)
					{
						endOffset = data.Item2.ExteriorCover != 0
							? data.Item2.ExteriorCover + _horBarDiam / 2 - data.Item1.ConnectedToElementWidth
							: -data.Item2.DistB - _horBarDiam / 2;
					}
					else
					{
						endOffset = data.Item2.InteriorCover != 0
							? -data.Item2.InteriorCover - _horBarDiam / 2
							: data.Item2.DistA + _horBarDiam / 2 - data.Item1.ConnectedToElementWidth;
					}
				}
				else
				{
					if (_layerName == LayerSideName.External)
					{
						endOffset = data.Item2.ExteriorCover != 0
							? -data.Item2.ExteriorCover - _horBarDiam / 2
							: data.Item2.DistB + _horBarDiam / 2 - data.Item1.ConnectedToElementWidth;
					}
					else
					{
						endOffset = data.Item2.InteriorCover != 0
							? data.Item2.InteriorCover + _horBarDiam / 2 - data.Item1.ConnectedToElementWidth
							: -data.Item2.DistA - _horBarDiam / 2;
					}
				}
			}
			else
			{
				// Rows other than Bar1 use only the cover. The outer types subtract the joined
				// wall width, so these bars also run past the end.
				if (data.Item1.ConnectionType == WallConnectionType.TStandard
					|| data.Item1.ConnectionType == WallConnectionType.LInner)
				{
					endOffset = _layerName == LayerSideName.External
						? data.Item2.ExteriorCover
						: data.Item2.InteriorCover;
				}
				else
				{
					endOffset = _layerName == LayerSideName.External
						? data.Item2.ExteriorCover - data.Item1.ConnectedToElementWidth
						: data.Item2.InteriorCover - data.Item1.ConnectedToElementWidth;
				}
			}
			return endOffset;
		}

		/// <summary>
		/// Возвращает длину крюка за вычетом диаметра арматуры
		/// </summary>
		/// <param name="data">Информация по касанию текущей и прсоединяемой стене, а также наименование слоя</param>
		/// <returns>Длина до борта арматуры</returns>
		private double GetLEndBarLCurveLength((WallConnectionInfo, LConnectionItemInConfig) data)
		{
			// A hook length of 0 means no hook. Otherwise half the bar diameter is taken off so
			// the length is measured to the bar axis.
			return _layerName == LayerSideName.External ? 
				data.Item2.LExterior == 0 ? 0
				: data.Item2.LExterior - _horBarDiam / 2
				: data.Item2.LInterior == 0 ? 0
				: data.Item2.LInterior - _horBarDiam / 2;
		}

		/// <summary>
		/// Определяет, находится ли кривая с k-—м торцом вблизи от плоскости присоединяемой стены
		/// </summary>
		/// <returns>true - вблизи от плоскости</returns>
		private bool IsCurveNearConnectionEnd(Curve curve, WallConnectionInfo connectInfo)
		{
			// Picks the layer centre end that matches the connected end index. The index is
			// flipped when the centre curve runs opposite to the wall's horizontal direction.
			var layerDir = _elementData.GetLayerCenterCurve().GetVectorOfCurve().IsVectorsEqual(_elementData.HorizontalDirection);
			var layerEnd = _elementData.GetLayerCenterCurve().GetEndPoint(layerDir ? connectInfo.ConnectedEndIndex : 1 - connectInfo.ConnectedEndIndex);
			var curveEnd = curve.GetEndPoint(connectInfo.ConnectedEndIndex);
			var distance = PointUtils.Get2DDistance(layerEnd, curveEnd);
			var offset = connectInfo.ConnectedEndIndex == 0 ? _horStartOffset : _horEndOffset;
			// An end counts as near the junction when its plan distance from the layer end, less
			// the end offset, is smaller than the joined wall width.
			return distance - offset < connectInfo.ConnectedToElementWidth;
		}

		/// <summary>
		/// Укорачивает часть кривых с уже учтенным отступом в указанном направлении
		/// </summary>
		/// <param name="curves">Кривые</param>
		/// <param name="startOffset">Начальный сдвиг</param>
		/// <param name="endOffset">Конечный сдвиг</param>
		/// <param name="connectInfo">Данные конфигурации присоединения</param>
		private void GetConnectionExtendedCurves(List<List<Curve>> curves, double startOffset, double endOffset, WallConnectionInfo connectInfo)
		{
			for (int i = curves.Count - 1; i >= 0; i--)
			{
				Curve curve;
				var j = 0;
				if (curves[i].Count > 1)
				{
					// For bars that already have hooks, the horizontal segment is used for the
					// checks and the trimming.
					curve = curves[i].Find(x => x.GetVectorOfCurve().IsVectorsEqualAnySide(
						_elementData.HorizontalDirection));
					j = curves[i].IndexOf(curve);
				}
				else
					curve = curves[i][0];

				if (IsCurveNearConnectionEnd(curve, connectInfo))
				{
					// Удаляем прямую, когда offset > length
					if (curves[i][j].Length <= (startOffset + endOffset) || curves[i][j].Length <= startOffset || curves[i][j].Length <= endOffset)
					{
						curves.RemoveAt(i);
						continue;
					}
					curves[i][j] = curves[i][j].LenthenCurve(-startOffset, -endOffset);
				}
			}
		}

		/// <summary>
		/// Создает L-образный крюк у заармированных кривых
		/// </summary>
		/// <param name="mainCurves">Заармированные кривые</param>
		/// <param name="lCurveLength">Длина крюка</param>
		/// <param name="connectInfo">Данные конфигурации присоединения</param>
		private void GetEndLBarShape(List<List<Curve>> mainCurves, double lCurveLength, WallConnectionInfo connectInfo)
		{
			for (int i = 0; i < mainCurves.Count; i++)
			{
				Curve curve;
				if (mainCurves[i].Count > 1)
					curve = mainCurves[i].Find(x => x.GetVectorOfCurve().IsVectorsEqualAnySide(
						_elementData.HorizontalDirection));
				else
					curve = mainCurves[i][0];

				var isCurveNear = IsCurveNearConnectionEnd(curve, connectInfo);
				var prInd = connectInfo.ConnectedEndIndex;
				if (!isCurveNear || lCurveLength == 0) continue;
				// At the start, the hook runs from the offset point into the bar's first point and
				// is put in front. At the end it is added after the last segment. Either way the
				// chain keeps its direction of travel.
				if (prInd == 0)
				{
					var pointLCurve =
						mainCurves[i][0].GetEndPoint(prInd).OffsetPoint(lCurveLength,
							connectInfo.ConnectedToElementDirection);
					var lCurve = Line.CreateBound(pointLCurve, mainCurves[i][0].GetEndPoint(prInd));
					mainCurves[i].Insert(0, lCurve);
				}
				else
				{
					var pointLCurve =
						mainCurves[i].Last().GetEndPoint(prInd).OffsetPoint(lCurveLength,
							connectInfo.ConnectedToElementDirection);
					var lCurve = Line.CreateBound(mainCurves[i].Last().GetEndPoint(prInd), pointLCurve);
					mainCurves[i].Add(lCurve);
				}
			}
		}

		/// <summary>
		/// Усекает кривые, частично лежащие в объединенном с присоединенными стенами солиде
		/// </summary>
		/// <returns>Кривые для размещения в плоскости стыкуемой стены</returns>
		private List<List<Curve>> GetCutCurves(List<List<Curve>> originalCurves, Solid cutSolid)
		{
			var resultCurves = new List<List<Curve>>();
			foreach (var lCurves in originalCurves)
			{
				var lCurvesRes = new List<Curve>();
				for (int j = 0; j < lCurves.Count; j++)
				{
					// The first segment keeps its last cut piece and the last segment keeps its
					// first piece. When a piece was cut short it is pulled back by the minimum
					// cover. If a middle segment is cut, the loop stops and the whole bar is
					// dropped by the count check below.
					var cutCurves = CurveShapeGenerator.GetCutCurvesBySolid(lCurves[j], cutSolid);
					if (cutCurves.Count == 0) continue;
					var curve = cutCurves[0];
					if (j == 0)
					{
						curve = cutCurves.Last();
						if (!CurveUtils.IsLengthOfCurvesEqual(lCurves[j], curve))
						{
							curve = curve.LenthenCurve(-_minCover, 0);
						}
					}
					else if (j == lCurves.Count - 1)
					{
						curve = cutCurves.First();
						if (!CurveUtils.IsLengthOfCurvesEqual(lCurves[j], curve))
						{
							curve = curve.LenthenCurve(0, -_minCover);
						}
					}
					else
					{
						curve = cutCurves.First();
						if (!CurveUtils.IsLengthOfCurvesEqual(lCurves[j], curve)) break;
					}
					lCurvesRes.Add(curve);
				}
				// A bar is kept only if every segment came through the cut. This includes bars
				// with a segment that lies fully inside the solid.
				if (lCurves.Count == lCurvesRes.Count) resultCurves.Add(lCurvesRes);

			}
			return resultCurves;
		}
		#endregion
	}
}
