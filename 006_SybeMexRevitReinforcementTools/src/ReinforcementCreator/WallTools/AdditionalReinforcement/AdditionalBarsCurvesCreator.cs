/*
 * Builds the centre-line curves of additional wall bars (straight, L, U or closed O shapes) along
 * chosen wall edges. GetAdditionalMultipleCurves is the public entry and runs a fixed chain. It
 * sets the plane depths, reads the perimeter edge curves on that plane and filters them by edge
 * and search distance. It then gives each kept edge one shaped bar, copies that bar along the edge
 * by the layout rule, and cuts the copies against the part or whole-wall solid. The constructor
 * fills the settings; _planeDist, _originPlaneDist and _baseRebCurves are set during the chain and
 * read by later steps, so the private methods depend on this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SybeMex.Geometry;
using SybeMex.Utilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Additional;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;


namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.AdditionalReinforcement {
	/// <summary>
	/// One instance serves one wall data collector and one configured bar item; each call to
	/// GetAdditionalMultipleCurves reruns the chain and overwrites the run-time fields.
	/// </summary>
	public class AdditionalBarsCurvesCreator {
		//Wall Edge
		private readonly PositionName _wallEdge;
		/// <summary>
		/// Inclusive bounds for an edge curve's distance from the chosen wall edge; only curves
		/// inside this band get bars.
		/// </summary>
		private readonly double _minSearchDist;
		private readonly double _maxSearchDist;

		private readonly BarShape _barShape;
		private readonly RebarBarType _rebarBarType;
		private readonly double _barLength;
		/// <summary>
		/// When non-zero, bars are built to reach this far past the edge point with the anchorage
		/// length inside, and they are cut against the whole wall solid instead of the part.
		/// </summary>
		private readonly double _extendDist;
		private readonly double _ancLength;
		/// <summary>
		/// The three side covers hold the configured cover plus half the bar diameter, so they
		/// measure to the bar centre line; subtracting _barDiam / 2 gives back the configured
		/// value, which is how later code tests for a zero exterior cover.
		/// </summary>
		private readonly double _edgeCover;
		private readonly double _interiorCover;
		private readonly double _exteriorCover;
		/// <summary>
		/// Trimmed off a cut segment's end when cutting shortened it and misfitting bars are kept.
		/// </summary>
		private readonly double _endCover;
		private readonly bool _flip;
		private readonly LayoutDirection _layoutDirection;
		/// <summary>
		/// Zero means fill the whole usable edge length; otherwise the row spans at most (_count -
		/// 1) * _spacing.
		/// </summary>
		private readonly int _count;

		private readonly double _spacing;
		private readonly double _startOffset;
		private readonly double _endOffset;

		/// <summary>
		/// Measures bar width across all wall layers instead of this layer only, moves bars to the
		/// cover from the wall's outer line and forces cutting against the whole wall solid.
		/// </summary>
		private readonly bool _wholeWallCover;

		/// <summary>
		/// _createOShape closes U bars into loops when cutting shortened their legs; _deleteNotFit
		/// drops a bar whose segment the cut shortened instead of trimming it by the cover.
		/// </summary>
		private readonly bool _createOShape;
		private readonly bool _deleteNotFit;

		/// <summary>
		/// Chooses where across the layer the bar plane sits; see GetPlaneDistances.
		/// </summary>
		private readonly LayerSideName _coverSide;

		private readonly double _minBarLength;
		private readonly double _minCover;
		private readonly double _minDistance;
		private double _barDiam;

		private readonly WallDataCollector _elementData;
		private readonly XYZ _wallNormal;
		private readonly XYZ _faceNormal;
		private readonly XYZ _horDirection;
		private readonly XYZ _verDirection;
		/// <summary>
		/// Equals _layerWidth unless whole-wall cover is on.
		/// </summary>
		private readonly double _layerWidth;
		private readonly double _wallWidth;

		/// <summary>
		/// Depth of the plane the perimeter profile is read on; GetPlaneDistances sets it at the
		/// start of each run.
		/// </summary>
		private double _planeDist;

		private readonly bool _excludePerimeterDoorCurves;

		/// <summary>
		/// Default depth for the chosen cover; its difference to _planeDist is how far
		/// GetOffsetRebarCurvesByCoverSide moves the base curves.
		/// </summary>
		private double _originPlaneDist;

		//Common	
		private List<RebarCurve> _baseRebCurves;

		/// <summary>
		/// A null bar type gives diameter zero, so covers then equal their configured values. Only
		/// the run-time fields change after this.
		/// </summary>
		public AdditionalBarsCurvesCreator(WallDataCollector elementData, AdditionalBarItemInConfig config, RebarBarType rebarBarType, CommonSettings commonSettings) {
			_barDiam = rebarBarType?.BarModelDiameter ?? 0;

			_wallEdge = config.WallEdge;
			_minSearchDist = config.MinSearchDist;
			_maxSearchDist = config.MaxSearchDist;

			_barShape = config.BarShape;
			_rebarBarType = rebarBarType;
			_barLength = config.BarLength;
			_extendDist = config.ExtendDist;
			_ancLength = config.AnchorageLength;
			_edgeCover = config.EdgeCover + _barDiam / 2;
			_interiorCover = config.InteriorCover + _barDiam / 2;
			_exteriorCover = config.ExteriorCover + _barDiam / 2;
			_endCover = config.EndCover;
			_flip = config.Flip;
			_layoutDirection = config.LayoutDirection;
			_count = config.Count;
			_spacing = config.Spacing;
			_startOffset = config.StartOffset;
			_endOffset = config.EndOffset;

			_wholeWallCover = config.WholeWallCover;

			_createOShape = config.CreateOShape;
			_deleteNotFit = config.DeleteNotFit;
			_coverSide = config.CoverSide;

			_minBarLength = commonSettings.MinimalRebarLength;
			_minCover = commonSettings.MinCover;
			_minDistance = commonSettings.MinimalDistanceBetweenBars;


			_elementData = elementData;
			_wallNormal = _elementData.WallNormal;
			_faceNormal = _elementData.FaceNormal;
			_horDirection = _elementData.HorizontalDirection;
			_verDirection = _elementData.VerticalDirection;
			_layerWidth = _elementData.GetLayerWidth();
			_wallWidth = _wholeWallCover ? _elementData.GetAllWidth() : _layerWidth;
		}

		/// <summary>
		/// Returns the perimeter edge curves that get bars, already moved to their final plane.
		/// GetPlaneDistances must run first because the profile depth and the later cover-side
		/// shift both read _planeDist.
		/// </summary>
		private List<RebarCurve> GetAdditionalBarOriginalBaseCurves() {
			GetPlaneDistances();
			var wallCurves = _elementData.GetPerimeterProfileOnPlane(_planeDist, false).ToList();
			var origWallCurves = _elementData.GetRebarCurves(wallCurves, false);
			// wallStart and wallEnd are ordered so that going from start to end follows the
			// horizontal direction, whichever way the location curve runs; Start and End edges are
			// measured from these points.
			var wallLoc = _elementData.GetLocationCurveOnPlane(wallCurves.First());
			XYZ wallStart;
			XYZ wallEnd;
			var wallBottom = _elementData.GetWallLowestPointValue();
			var wallTop = _elementData.GetWallHighestPointValue();

			if(VectorUtils.IsVectorsEqual(VectorUtils.GetVectorOfCurve(wallLoc), _elementData.HorizontalDirection)) {
				wallStart = wallLoc.GetEndPoint(0);
				wallEnd = wallLoc.GetEndPoint(1);
			} else {
				wallStart = wallLoc.GetEndPoint(1);
				wallEnd = wallLoc.GetEndPoint(0);
			}

			// For U and O bars the list is extended in place with curves from the opposite face of
			// the layer.
			if(_barShape == BarShape.UShape || _barShape == BarShape.OShape) {
				GetInteriorSideCurvesForUOShapeBars(origWallCurves);
			}

			if(_excludePerimeterDoorCurves) {
				var doorwindowCurvesGroup = _elementData.GetPerimeterDoorOrWindowCurves(_planeDist, 0, true, true);
				foreach(var group in doorwindowCurvesGroup) {
					foreach(var curve in group) {
						var curveToDelete = origWallCurves.Find(x => PointUtils.IsTwoPointsEqual(x.OriginMidPoint, curve.OriginMidPoint));
						origWallCurves.Remove(curveToDelete);
					}
				}
			}

			var filteredWallCurveGroups = new List<RebarCurve>();
			// Edges are picked by direction as well as distance: Top needs curves running against
			// the horizontal direction, Bottom along it, Start against the vertical direction and
			// End along it. For example, with wallTop 10, a curve starting at Z 9.8 is 0.2 from
			// the top and is kept for a band of 0 to 0.5 if it runs against the horizontal
			// direction.
			for(int i = 0; i < origWallCurves.Count; i++) {
				var curve = origWallCurves[i];
				var isValidCurve = false;
				var isHor = VectorUtils.IsVectorsEqual(curve.CurVector, _elementData.HorizontalDirection.Negate());
				var isHorPos = VectorUtils.IsVectorsEqual(curve.CurVector, _elementData.HorizontalDirection);
				var isVer = VectorUtils.IsVectorsEqual(curve.CurVector, _elementData.VerticalDirection.Negate());
				var isVerPos = VectorUtils.IsVectorsEqual(curve.CurVector, _elementData.VerticalDirection);
				if(_wallEdge == PositionName.Top) {
					var temp1 = (_minSearchDist <= wallTop - curve.Curve.GetEndPoint(0).Z) && (wallTop - curve.Curve.GetEndPoint(0).Z <= _maxSearchDist);
					isValidCurve = temp1 && isHor;
				} else if(_wallEdge == PositionName.Bottom) {
					var temp1 = (_minSearchDist <= curve.Curve.GetEndPoint(0).Z - wallBottom) && (curve.Curve.GetEndPoint(0).Z - wallBottom <= _maxSearchDist);
					isValidCurve = temp1 && isHorPos;
				} else if(_wallEdge == PositionName.Start) {
					// Start and End distances are measured in plan from the curve's first
					// endpoint, so height is ignored.
					var startDist = PointUtils.Get2DDistance(curve.Curve.GetEndPoint(0), wallStart);
					var temp1 = (_minSearchDist <= startDist) && (startDist <= _maxSearchDist);
					isValidCurve = temp1 && isVer;
				} else if(_wallEdge == PositionName.End) {
					var temp1 = (_minSearchDist <= PointUtils.Get2DDistance(curve.Curve.GetEndPoint(0), wallEnd)) && PointUtils.Get2DDistance(curve.Curve.GetEndPoint(0), wallEnd) <= _maxSearchDist;
					isValidCurve = (temp1 && isVerPos);
				} else if(_wallEdge == PositionName.TopAndBottom) {
					var temp1 = (_minSearchDist <= wallTop - curve.Curve.GetEndPoint(0).Z) && (wallTop - curve.Curve.GetEndPoint(0).Z <= _maxSearchDist);
					var temp2 = (_minSearchDist <= curve.Curve.GetEndPoint(0).Z - wallBottom) && (curve.Curve.GetEndPoint(0).Z - wallBottom <= _maxSearchDist);
					isValidCurve = ((temp1 && isHor) || (temp2 && isHorPos));
				} else if(_wallEdge == PositionName.StartAndEnd) {
					var startDist = PointUtils.Get2DDistance(curve.Curve.GetEndPoint(0), wallStart);
					var endDist = PointUtils.Get2DDistance(curve.Curve.GetEndPoint(0), wallEnd);
					var temp1 = (startDist >= _minSearchDist) && (startDist <= _maxSearchDist);
					var temp2 = (endDist >= _minSearchDist) && (endDist <= _maxSearchDist);
					isValidCurve = ((temp1 && isVer) || (temp2 && isVerPos));
				}
				if(isValidCurve) {
					filteredWallCurveGroups.Add(curve);
				}
			}
			filteredWallCurveGroups = GetOffsetRebarCurvesByCoverSide(filteredWallCurveGroups);
			if(_wholeWallCover && filteredWallCurveGroups.Count != 0) {
				Curve coverReferenceCurve;
				double offsetCover;
				// A configured exterior cover of zero means cover is measured from the interior
				// line and the shift goes against the wall normal; otherwise the exterior line is
				// used and the shift goes along the normal.
				if(!DoubleUtilities.IsZero(_exteriorCover - _barDiam / 2)) {
					coverReferenceCurve = _elementData.GetWallExteriorLine();
					offsetCover = _exteriorCover;
				} else {
					coverReferenceCurve = _elementData.GetWallInteriorLine();
					offsetCover = _interiorCover;
				}
				var barPoint = filteredWallCurveGroups[0].OriginMidPoint;
				var projectedPoint = ProjectionUtils.GetPointProjected(coverReferenceCurve, barPoint);
				// The first bar's distance to the reference line, minus the cover, is how far
				// every bar moves toward the reference line. For example, 0.5 minus 0.12 shifts all
				// bars by 0.38. All bars share one shift, so they stay on a common plane.
				var offsetDist = PointUtils.Get2DDistance(barPoint, projectedPoint) - offsetCover;
				for(int i = 0; i < filteredWallCurveGroups.Count; i++) {
					filteredWallCurveGroups[i].Curve = CurveShapeGenerator.OffsetCurveByDirection(filteredWallCurveGroups[i].Curve, DoubleUtilities.IsZero(_exteriorCover - _barDiam / 2) ? _wallNormal.Negate() : _wallNormal, offsetDist);
				}
			}
			return filteredWallCurveGroups;
		}

		/// <summary>
		/// Builds one bar per base curve in the same order as _baseRebCurves, which the next step
		/// pairs with them by index. Bottom and Right edges start from the curve's first endpoint,
		/// all others from its second.
		/// </summary>
		private List<List<Curve>> GetAdditionalBarOriginalCurves() {
			_baseRebCurves = GetAdditionalBarOriginalBaseCurves();
			var baseBarCurves = new List<List<Curve>>();
			foreach(var baseBar in _baseRebCurves) {
				var startPt = baseBar.Side == PositionName.Bottom || baseBar.Side == PositionName.Right ? baseBar.Curve.GetEndPoint(0) : baseBar.Curve.GetEndPoint(1);
				switch (_barShape) {

					// O bars start as U bars here and are closed only after cutting, in
					// GetAdditionalMultipleCurves.
					case BarShape.OShape: {
							var uCurves = GetUShapeBar(startPt, baseBar);
							baseBarCurves.Add(uCurves);
							break;
						}
					
					case BarShape.UShape: {
							var curves = GetUShapeBar(startPt, baseBar);
							baseBarCurves.Add(curves);
							break;
						}

					case BarShape.LShape: {
							var curves = GetLShapeBar(startPt, baseBar);
							baseBarCurves.Add(curves);
							break;
						}

					case BarShape.Straight: {
							var curves = GetStraightShapeBar(startPt, baseBar);
							baseBarCurves.Add(curves);
							break;
						}

				}
			}

			return baseBarCurves;
		}

		/// <summary>
		/// Copies each shaped bar along its base curve. For every edge the method picks a start
		/// copy and a list of offsets from CurveShapeGenerator.Range, and each offset moves the
		/// start copy along offsetDir, so each inner list is one row of bars on one edge.
		/// </summary>
		private List<List<List<Curve>>> GetAdditionalBarMultipleOriginalCurves() {
			var originalCurves = GetAdditionalBarOriginalCurves();

			var originalMultipleCurves = new List<List<List<Curve>>>();
			for(int i = 0; i < originalCurves.Count; i++) {
				double length;
				// Span a fixed count needs: 5 bars at 0.2 spacing need 0.8.
				double distBetween = (_count - 1) * _spacing;

				List<Curve> startLine;
				IEnumerable<double> range;
				// Bars on Top or Bottom edges spread along the horizontal direction, all others
				// along the vertical direction.
				var offsetDir = (_baseRebCurves[i].Side == PositionName.Bottom || _baseRebCurves[i].Side == PositionName.Top) ? _horDirection : _verDirection;
				switch (_layoutDirection) {
					case LayoutDirection.FromCenterToSides: {
							if(_count != 0) {
								// The span is capped at the edge length minus the start offset at
								// both ends; with a 3.0 edge, a 0.1 offset and a 0.8 span, 0.8 is
								// used.
								length = distBetween <= (_baseRebCurves[i].Curve.Length - 2 * _startOffset) ? distBetween : _baseRebCurves[i].Curve.Length - 2 * _startOffset;
								// When the usable length is not a whole number of spacings, within
								// the host's short curve tolerance, it is rounded down and the row
								// is centred. For example, with length 1.0, spacing 0.3 and curve
								// 1.4, the rounded length is 0.9 and the offset at each end is
								// (1.4 - 0.9) / 2 = 0.25.
								if(Math.Abs(length - Math.Round(length / _spacing) * _spacing) > _elementData.Doc.Application.ShortCurveTolerance) {
									var roundLength = Math.Floor(length / _spacing) * _spacing;
									var offsetValue = (_baseRebCurves[i].Curve.Length - roundLength) / 2;
									range = CurveShapeGenerator.Range(_baseRebCurves[i].Curve.Length - 2 * offsetValue, _spacing, _spacing);
									startLine = CurveShapeGenerator.GetCurvesOffsetByDirection(originalCurves[i], offsetValue, offsetDir);
								} else {
									range = CurveShapeGenerator.Range(length, _spacing, _spacing);
									// An exact span is centred: a 0.8 span on a 3.0 edge starts
									// 1.1 from the edge start.
									startLine = CurveShapeGenerator.GetCurvesOffsetByDirection(originalCurves[i], (_baseRebCurves[i].Curve.Length - length) / 2, offsetDir);
								}
							} else {
								length = _baseRebCurves[i].Curve.Length - 2 * _startOffset;
								if(Math.Abs(length - Math.Round(length / _spacing) * _spacing) > _elementData.Doc.Application.ShortCurveTolerance) {
									var roundLength = Math.Floor(length / _spacing) * _spacing;
									var offsetValue = (_baseRebCurves[i].Curve.Length - roundLength) / 2;
									range = CurveShapeGenerator.Range(_baseRebCurves[i].Curve.Length - 2 * offsetValue, _spacing, _minDistance);
									startLine = CurveShapeGenerator.GetCurvesOffsetByDirection(originalCurves[i], offsetValue, offsetDir);
								} else {
									range = CurveShapeGenerator.Range(_baseRebCurves[i].Curve.Length - 2 * _startOffset, _spacing, _minDistance);
									startLine = CurveShapeGenerator.GetCurvesOffsetByDirection(originalCurves[i], _startOffset, offsetDir);
								}
							}
							break;
						}

					// The row starts _startOffset from the edge start and is limited by both
					// offsets.
					case LayoutDirection.ByLengthOffsetFromStart: {
							if(_count != 0) {
								length = distBetween <= (_baseRebCurves[i].Curve.Length - _startOffset - _endOffset) ? distBetween : _baseRebCurves[i].Curve.Length - _startOffset - _endOffset;
							} else {
								length = _baseRebCurves[i].Curve.Length - _startOffset - _endOffset;
							}
							range = CurveShapeGenerator.Range(length, _spacing, _minDistance);
							startLine = CurveShapeGenerator.GetCurvesOffsetByDirection(originalCurves[i], _startOffset, offsetDir);
							break;
						}
					case LayoutDirection.FromStartByInterval: {
							if(_count != 0) {
								length = distBetween <= (_baseRebCurves[i].Curve.Length - _startOffset - _endOffset) ? distBetween : _baseRebCurves[i].Curve.Length - _startOffset - _endOffset;
							} else {
								length = _baseRebCurves[i].Curve.Length - _startOffset - _endOffset;
							}
							range = CurveShapeGenerator.Range(length, _spacing, _spacing);
							startLine = CurveShapeGenerator.GetCurvesOffsetByDirection(originalCurves[i], _startOffset, offsetDir);
							break;
						}
					// The row starts _endOffset short of the edge end and steps backwards, because
					// the direction is negated after the start copy is placed. Any layout value
					// not listed above also lands here.
					case LayoutDirection.FromEndByInterval:
					default: {
							if(_count != 0) {
								length = distBetween <= (_baseRebCurves[i].Curve.Length - _startOffset - _endOffset) ? distBetween : _baseRebCurves[i].Curve.Length - _startOffset - _endOffset;
							} else {
								length = _baseRebCurves[i].Curve.Length - _startOffset - _endOffset;
							}
							range = CurveShapeGenerator.Range(length, _spacing, _spacing);
							startLine = CurveShapeGenerator.GetCurvesOffsetByDirection(originalCurves[i], _baseRebCurves[i].Curve.Length - _endOffset, offsetDir);
							offsetDir = offsetDir.Negate();
							break;
						}
				}
				var originalLineCurves = new List<List<Curve>>();
				foreach(var item in range) {
					var curve = CurveShapeGenerator.GetCurvesOffsetByDirection(startLine, item, offsetDir);
					originalLineCurves.Add(curve);
				}
				originalMultipleCurves.Add(originalLineCurves);
			}
			return originalMultipleCurves;
		}
		/// <summary>
		/// Returns the bars to create as built and, separately, the bars closed into O loops.
		/// Without an extension and without whole-wall cover, bars are cut by the layer part's
		/// solid; otherwise they are cut by the whole wall solid, whose cutting rebuilds segments
		/// so the part past the wall face stays.
		/// </summary>
		public (List<List<List<Curve>>>, List<List<List<Curve>>>) GetAdditionalMultipleCurves() {
			var originalMultipleCurves = GetAdditionalBarMultipleOriginalCurves();
			if(DoubleUtilities.IsZero(_extendDist) && !_wholeWallCover) {
				var partSolid = _elementData.GetPartSolid();
				originalMultipleCurves = GetCutCurves(originalMultipleCurves, partSolid);
			} else {
				var wallSolid = _elementData.GetWholeWallSolid();
				originalMultipleCurves = GetCutExtendedCurves(originalMultipleCurves, wallSolid);
			}
			// CurveShapeGenerator regroups the cut result by length and then by distance; the
			// checks below read only the first bar of each group.
			var lineMultipleCurves = CurveShapeGenerator.GetCurvesGroupByDistance(CurveShapeGenerator.GetCurvesGroupByLength(originalMultipleCurves), 0);
			var correctCurves = new List<List<List<Curve>>>();
			var uCurves = new List<List<List<Curve>>>();
			// For O shape every bar is closed and the first list stays empty.
			if(_barShape == BarShape.OShape) {
				foreach(var lineCurves in lineMultipleCurves) {
					var oShapeCurvesOnLine = new List<List<Curve>>();
					foreach(var oriCurve in lineCurves) {
						var oShapeCurve = GetOShapeBar(oriCurve);
						oShapeCurvesOnLine.Add(oShapeCurve);
					}
					uCurves.Add(oShapeCurvesOnLine);
				}
			} else if(_barShape == BarShape.UShape && _createOShape) {
				foreach(var lineCurves in lineMultipleCurves) {
					if(Math.Round(lineCurves[0][0].Length, 5) == Math.Round(_barLength - _barDiam / 2, 5) || Math.Round(lineCurves[0][0].Length, 5) == Math.Round(_extendDist + _ancLength - _barDiam / 2, 5)) {
						correctCurves.Add(lineCurves);
					} else {
						var oShapeCurvesOnLine = new List<List<Curve>>();
						foreach(var oriCurve in lineCurves) {
							var oShapeCurve = GetOShapeBar(oriCurve);
							oShapeCurvesOnLine.Add(oShapeCurve);
						}
						uCurves.Add(oShapeCurvesOnLine);
					}
				}
			} else {
				correctCurves = lineMultipleCurves;
			}
			return (correctCurves, uCurves);
		}

		/// <summary>
		/// With an extension the bar starts _ancLength inside the edge point and runs _extendDist
		/// past it. Without one it ends the configured edge cover short of the point: with edge
		/// cover 0.05 and bar length 1.0 it starts 1.05 back and ends 0.05 back.
		/// </summary>
		private List<Curve> GetStraightShapeBar(XYZ startPt, RebarCurve rebCurve) {
			Curve barCurve;
			if(!DoubleUtilities.IsZero(_extendDist)) {
				startPt = startPt.OffsetPoint(_ancLength, rebCurve.CrossVector.Negate());
				barCurve = CurveUtils.GetCurveFromPointByDirection(startPt, _extendDist + _ancLength, rebCurve.CrossVector);
			} else {
				startPt = startPt.OffsetPoint(_edgeCover - _barDiam / 2 + _barLength, rebCurve.CrossVector.Negate());
				barCurve = CurveUtils.GetCurveFromPointByDirection(startPt, _barLength, rebCurve.CrossVector);
			}
			return new List<Curve> { barCurve };
		}

		/// <summary>
		/// Builds a base segment along the edge's cross vector and a leg into the wall along the
		/// negated face normal.
		/// </summary>
		private List<Curve> GetLShapeBar(XYZ startPt, RebarCurve rebCurve) {
			XYZ secondPt;
			XYZ thirdPt;
			if(!DoubleUtilities.IsZero(_extendDist)) {
				startPt = startPt.OffsetPoint(_ancLength, rebCurve.CrossVector.Negate());
				secondPt = startPt.OffsetPoint(_ancLength + _extendDist, rebCurve.CrossVector);
				thirdPt = secondPt.OffsetPoint(_barLength - _barDiam / 2, _faceNormal.Negate());
			} else {
				// Without an extension the bend sits one edge cover inside the edge point. The
				// remaining depth behind the bar plane, _wallWidth - _planeDist, is added to the
				// leg and taken off the base, and the base also loses one bar diameter.
				secondPt = startPt.OffsetPoint(_edgeCover, rebCurve.CrossVector.Negate());
				startPt = secondPt.OffsetPoint(_ancLength - (_wallWidth - _planeDist) - _barDiam, rebCurve.CrossVector.Negate());
				thirdPt = secondPt.OffsetPoint(_barLength + _wallWidth - _planeDist, _faceNormal.Negate());
			}
			Curve baseCurve = Line.CreateBound(startPt, secondPt);
			Curve curve = Line.CreateBound(secondPt, thirdPt);
			// Flip puts the base on the far side of the leg. The reversed base is shifted by its
			// length plus a diameter, so it runs from secondPt plus length plus diameter back to
			// secondPt plus one diameter, which is where the leg, shifted by one diameter, now
			// starts.
			if(_flip) {
				baseCurve=baseCurve.CreateReversed();
				baseCurve =CurveShapeGenerator.OffsetCurveByDirection(baseCurve,rebCurve.CrossVector, baseCurve.Length+_barDiam);
				curve = CurveShapeGenerator.OffsetCurveByDirection(curve, rebCurve.CrossVector, _barDiam);
			}
			return new List<Curve> { baseCurve, curve };
		}

		/// <summary>
		/// Builds a leg of length verticalOffset along the cross vector, a segment across the wall
		/// along the negated face normal, and a leg back. The across segment is the width minus
		/// both centre-line covers: width 0.3 with covers 0.05 and diameter 0.02 gives 0.3 - 0.06 -
		/// 0.06 = 0.18.
		/// </summary>
		private List<Curve> GetUShapeBar(XYZ startPt, RebarCurve rebCurve) {
			double verticalOffset;
			if (!DoubleUtilities.IsZero(_extendDist)) {
				startPt = startPt.OffsetPoint(_ancLength, rebCurve.CrossVector.Negate());
				verticalOffset = _extendDist + _ancLength - _barDiam / 2d;
			}
			else {
				verticalOffset = _barLength - _barDiam / 2d;
				startPt = startPt.OffsetPoint(_edgeCover + verticalOffset, rebCurve.CrossVector.Negate());
			}

			var secondPt = startPt.OffsetPoint(verticalOffset, rebCurve.CrossVector);
			var thirdPt = secondPt.OffsetPoint(_wallWidth - _exteriorCover - _interiorCover, _faceNormal.Negate());
			var fourthPt = thirdPt.OffsetPoint(verticalOffset, rebCurve.CrossVector.Negate());

			Curve oneCurve, twoCurve, threeCurve;
			// For Bottom and Right sides the segments are listed in reverse so the bar starts at
			// fourthPt.
			if(rebCurve.Side == PositionName.Bottom || rebCurve.Side == PositionName.Right) {
				oneCurve = Line.CreateBound(fourthPt, thirdPt);
				twoCurve = Line.CreateBound(thirdPt, secondPt);
				threeCurve = Line.CreateBound(secondPt, startPt);
			} else {
				oneCurve = Line.CreateBound(startPt, secondPt);
				twoCurve = Line.CreateBound(secondPt, thirdPt);
				threeCurve = Line.CreateBound(thirdPt, fourthPt);
			}
			return new List<Curve> { oneCurve, twoCurve, threeCurve };
		}

		/// <summary>
		/// Closes a U into a loop; the list is changed in place and returned. Legs whose lengths
		/// differ at five decimals are first adjusted by their difference. After the half-diameter
		/// adjustments, a closing segment joins the last leg's end to the first leg's start, and
		/// the first leg moves to the end. The result runs: across segment, second leg, closing
		/// segment, first leg.
		/// </summary>
		private List<Curve> GetOShapeBar(List<Curve> uShapeCurves) {

			var firstBeamLength = Math.Round(uShapeCurves[0].Length, 5);
			var secondBeamLength = Math.Round(uShapeCurves[2].Length, 5);

			if(firstBeamLength != secondBeamLength) {
				if(firstBeamLength < secondBeamLength) {
					uShapeCurves[2] = CurveUtils.LenthenCurve(uShapeCurves[2], 0, uShapeCurves[0].Length - uShapeCurves[2].Length);
				} else {
					uShapeCurves[0] = CurveUtils.LenthenCurve(uShapeCurves[0], uShapeCurves[2].Length - uShapeCurves[0].Length, 0);
				}
			}

			uShapeCurves[0] = CurveUtils.LenthenCurve(uShapeCurves[0], -_barDiam / 2, _barDiam / 2);
			uShapeCurves[2] = CurveUtils.LenthenCurve(uShapeCurves[2], 0, -_barDiam / 2);
			uShapeCurves[1] = CurveUtils.LenthenCurve(uShapeCurves[1], _barDiam / 2, 0);
			var lastCurve = Line.CreateBound(uShapeCurves.Last().GetEndPoint(1), uShapeCurves.First().GetEndPoint(0));
			uShapeCurves.Add(lastCurve);
			uShapeCurves.Add(uShapeCurves[0]);
			uShapeCurves.RemoveAt(0);
			return uShapeCurves;
		}

		/// <summary>
		/// Only for the Default cover side. Reads the profile near the interior face, moves it
		/// toward the exterior by the distance between the two cover planes, and appends edges not
		/// already present. Top and Bottom curves count as present when their midpoints share Z;
		/// other sides count as present when they share X and Y. The loop runs backwards so
		/// RemoveAt does not skip entries.
		/// </summary>
		private void GetInteriorSideCurvesForUOShapeBars(List<RebarCurve> perimeterReb) {
			if(_coverSide == LayerSideName.Default) {
				var profileCurves = _elementData.GetPerimeterProfileOnPlane(_layerWidth - _interiorCover, false).ToList();
				profileCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(profileCurves, _layerWidth - _exteriorCover - _interiorCover, _faceNormal);
				var extraRebars = _elementData.GetRebarCurves(profileCurves, false);

				for(int i = extraRebars.Count - 1; i >= 0; i--) {
					foreach(var wallReb in perimeterReb) {
						if(extraRebars[i].Side == wallReb.Side) {
							if(extraRebars[i].Side == PositionName.Bottom || extraRebars[i].Side == PositionName.Top) {
								if(DoubleUtilities.IsDoublesEqual(extraRebars[i].OriginMidPoint.Z, wallReb.OriginMidPoint.Z)) {
									extraRebars.RemoveAt(i);
									break;
								} else {
									continue;
								}
							}
							if(DoubleUtilities.IsDoublesEqual(extraRebars[i].OriginMidPoint.X, wallReb.OriginMidPoint.X) && DoubleUtilities.IsDoublesEqual(extraRebars[i].OriginMidPoint.Y, wallReb.OriginMidPoint.Y)) {
								extraRebars.RemoveAt(i);
								break;
							}
						}
					}
				}
				perimeterReb.AddRange(extraRebars);
			}
		}

		/// <summary>
		/// Cuts bars against the part solid. A bar is kept only if it ends with as many segments as
		/// it started with, so a break or a skipped segment drops it. Groups left empty are dropped
		/// too.
		/// </summary>
		private List<List<List<Curve>>> GetCutCurves(List<List<List<Curve>>> originalCurves, Solid cutSolid) {
			var unionCurves = new List<List<List<Curve>>>();
			foreach(var group in originalCurves) {
				var multipleCurves = new List<List<Curve>>();
				foreach(var lineGroup in group) {
					var temp = new List<Curve>();
					for(int i = 0; i < lineGroup.Count; i++) {
						// Straight and L bars cut only their first segment and keep the last piece
						// along it; a shortened piece is dropped with _deleteNotFit or else loses
						// _endCover at its start.
						if(_barShape == BarShape.LShape || _barShape == BarShape.Straight) {
							if(i == 0) {
								var cutCurvesOne = CurveShapeGenerator.GetCutCurvesBySolid(lineGroup[i], cutSolid);
								if(cutCurvesOne.Count == 0) {
									continue;
								} else {
									var cutCurve = cutCurvesOne.Last();
									if(!CurveUtils.IsLengthOfCurvesEqual(lineGroup[i], cutCurve)) {
										if(_deleteNotFit) {
											break;
										} else {
											cutCurve = CurveUtils.LenthenCurve(cutCurve, -_endCover, 0);
										}
									}
									temp.Add(cutCurve);
								}
							} else {
								temp.Add(lineGroup[i]);
							}
						} else if(_barShape == BarShape.UShape || _barShape == BarShape.OShape) {
							var cutCurves = CurveShapeGenerator.GetCutCurvesBySolid(lineGroup[i], cutSolid);
							if(cutCurves.Count == 0) {
								continue;
							}
							Curve cutCurve;
							if(i == 0) {
								cutCurve = cutCurves.Last();
								if(!CurveUtils.IsLengthOfCurvesEqual(lineGroup[i], cutCurve)) {
									if(_deleteNotFit) {
										break;
									} else {
										cutCurve = CurveUtils.LenthenCurve(cutCurve, -_endCover, 0);
									}
								}
								// A first leg whose far end moved is discarded, and the other
								// branches rebuild it.
								if(!PointUtils.IsTwoPointsEqual(lineGroup[i].GetEndPoint(1), cutCurve.GetEndPoint(1))) {
									cutCurve = null;
								}
							} else if(i == lineGroup.Count - 1) {
								cutCurve = cutCurves.First();
								if(!CurveUtils.IsLengthOfCurvesEqual(lineGroup[i], cutCurve)) {
									if(_deleteNotFit) {
										break;
									} else {
										cutCurve = CurveUtils.LenthenCurve(cutCurve, 0, -_endCover);
									}
								}
								// When only the across segment is present, the first leg is
								// rebuilt with the last leg's cut length along the original first
								// leg's direction, ending at the across segment's start.
								if(temp.Count == 1) {
									var firstPt = temp[0].GetEndPoint(0);
									var secondVector = VectorUtils.GetVectorOfCurve(lineGroup[0]);
									var crtCurve = CurveUtils.GetCurveFromPointByDirection(firstPt.OffsetPoint(cutCurve.Length, secondVector.Negate()), cutCurve.Length, secondVector);
									temp.Insert(0, crtCurve);
								}
							} else {
								// When the first leg is kept, the across segment takes its first
								// piece, trimmed at its end by the exterior cover if it runs along
								// the wall normal and by the interior cover otherwise. The last
								// leg is then rebuilt from its end with the first leg's length,
								// and the break skips cutting the last leg.
								if(temp.Count == 1) {
									cutCurve = cutCurves.First();
									if(!CurveUtils.IsLengthOfCurvesEqual(lineGroup[1], cutCurve)) {
										if(_deleteNotFit) {
											break;
										} else {
											var offsetBy = VectorUtils.IsVectorsEqual(VectorUtils.GetVectorOfCurve(cutCurve), _wallNormal) ? _exteriorCover : _interiorCover;
											cutCurve = CurveUtils.LenthenCurve(cutCurve, 0, -offsetBy);
										}
									}
									temp.Add(cutCurve);
									var end = cutCurve.GetEndPoint(1);
									var vector = VectorUtils.GetVectorOfCurve(lineGroup[2]);
									var newCrt = CurveUtils.GetCurveFromPointByDirection(end, temp[0].Length, vector);
									temp.Add(newCrt);
									break;
								} else {
									cutCurve = cutCurves.Last();
									if(!CurveUtils.IsLengthOfCurvesEqual(lineGroup[1], cutCurve)) {
										if(_deleteNotFit) {
											break;
										} else {
											var offsetBy = VectorUtils.IsVectorsEqual(VectorUtils.GetVectorOfCurve(cutCurve), _wallNormal) ? _interiorCover : _exteriorCover;
											cutCurve = CurveUtils.LenthenCurve(cutCurve, -offsetBy, 0);
										}
									}
								}
							}
							if(cutCurve != null) {
								temp.Add(cutCurve);
							}
						}
					}
					if(temp.Count == lineGroup.Count) {
						multipleCurves.Add(temp);
					}
				}
				if(multipleCurves.Count != 0) {
					unionCurves.Add(multipleCurves);
				}

			}
			return unionCurves;
		}
		/// <summary>
		/// Gives the same result shape as GetCutCurves, for bars cut by the whole wall solid. First
		/// segments are rebuilt from where the last cut piece starts to the segment's original end,
		/// so the part beyond the solid is kept.
		/// </summary>
		private List<List<List<Curve>>> GetCutExtendedCurves(List<List<List<Curve>>> originalCurves, Solid cutSolid) {
			var unionCurves = new List<List<List<Curve>>>();
			foreach(var group in originalCurves) {
				var multipleCurves = new List<List<Curve>>();
				foreach(var lineGroup in group) {
					var temp = new List<Curve>();
					for(int i = 0; i < lineGroup.Count; i++) {
						if(_barShape == BarShape.LShape || _barShape == BarShape.Straight) {
							if(i == 0) {
								var cutCurvesOne = CurveShapeGenerator.GetCutCurvesBySolid(lineGroup[i], cutSolid);
								if(cutCurvesOne.Count == 0) {
									continue;
								} else {
									var difCurve = cutCurvesOne.Last();
									Curve cutCurve = Line.CreateBound(difCurve.GetEndPoint(0), lineGroup[i].GetEndPoint(1));
									if(!CurveUtils.IsLengthOfCurvesEqual(lineGroup[i], cutCurve)) {
										if(_deleteNotFit) {
											break;
										} else {
											cutCurve = CurveUtils.LenthenCurve(cutCurve, -_endCover, 0);
										}
									}
									temp.Add(cutCurve);
								}
							} else {
								temp.Add(lineGroup[i]);
							}
						} else if(_barShape == BarShape.UShape || _barShape == BarShape.OShape) {
							var cutCurves = CurveShapeGenerator.GetCutCurvesBySolid(lineGroup[i], cutSolid);
							if(cutCurves.Count == 0) {
								continue;
							}
							if(i == 0) {
								var difCurve = cutCurves.Last();
								Curve cutCurve = Line.CreateBound(difCurve.GetEndPoint(0), lineGroup[i].GetEndPoint(1));
								if(!CurveUtils.IsLengthOfCurvesEqual(lineGroup[i], cutCurve)) {
									if(_deleteNotFit) {
										break;
									} else {
										cutCurve = CurveUtils.LenthenCurve(cutCurve, -_endCover, 0);
									}
								}
								temp.Add(cutCurve);
							} else if(i == lineGroup.Count - 1) {
								var difCurve = cutCurves.First();
								Curve cutCurve = Line.CreateBound(lineGroup[i].GetEndPoint(0), difCurve.GetEndPoint(1));
								if(!CurveUtils.IsLengthOfCurvesEqual(lineGroup[i], cutCurve) && temp.Count == 1) {
									if(_deleteNotFit) {
										break;
									} else {
										cutCurve = CurveUtils.LenthenCurve(cutCurve, 0, -_endCover);
									}
								}
								if(temp.Any()) {
									var sideConnect = Line.CreateBound(temp[0]?.GetEndPoint(1), cutCurve.GetEndPoint(0));
									temp.Add(sideConnect);
									temp.Add(cutCurve);
								}
							}
						}
					}
					if(temp.Count == lineGroup.Count) {
						multipleCurves.Add(temp);
					}
				}
				if(multipleCurves.Count != 0) {
					unionCurves.Add(multipleCurves);
				}

			}
			return unionCurves;
		}

		/// <summary>
		/// Drops bars whose total length, each segment rounded to four decimals, is below the
		/// minimum rebar length. The groups are changed in place, and the loop runs backwards so
		/// removals do not shift bars not yet checked.
		/// </summary>
		private List<List<List<Curve>>> FilterBarCurvesByMinBarLength(List<List<List<Curve>>> originalCurves) {
			foreach(var curveGroup in originalCurves) {
				for(int i = curveGroup.Count - 1; i >= 0; i--) {
					var barLength = 0.0;
					curveGroup[i].ForEach(x => barLength += Math.Round(x.Length, 4));
					if(barLength < Math.Round(_minBarLength, 4)) {
						curveGroup.RemoveAt(i);
					}
				}
			}
			return originalCurves;
		}

		/// <summary>
		/// Sets the profile depth and the default depth. U and O bars always measure from the
		/// exterior cover. Other shapes do too, unless the configured exterior cover is zero; then
		/// the interior cover takes its place and External, not Internal, means the far side.
		/// Example: layer 0.3 with exterior cover 0.06 on the Internal side gives _planeDist 0.24
		/// and _originPlaneDist 0.06, while Center gives 0.15.
		/// </summary>
		private void GetPlaneDistances() {
			if(_barShape == BarShape.UShape || _barShape == BarShape.OShape) {
				if(_coverSide == LayerSideName.Internal) {
					_planeDist = _layerWidth - _exteriorCover;
					_originPlaneDist = _exteriorCover;
				} else if(_coverSide == LayerSideName.Center) {
					_planeDist = _layerWidth / 2;
					_originPlaneDist = _exteriorCover;
				} else {
					_planeDist = _exteriorCover;
					_originPlaneDist = _exteriorCover;
				}
			} else {
				if(DoubleUtilities.IsZero(_exteriorCover - _barDiam / 2)) {
					if(_coverSide == LayerSideName.External) {
						_planeDist = _layerWidth - _interiorCover;
						_originPlaneDist = _interiorCover;
					} else if(_coverSide == LayerSideName.Center) {
						_planeDist = _layerWidth / 2;
						_originPlaneDist = _interiorCover;
					} else {
						_planeDist = _interiorCover;
						_originPlaneDist = _interiorCover;
					}
				} else {
					if(_coverSide == LayerSideName.Internal) {
						_planeDist = _layerWidth - _exteriorCover;
						_originPlaneDist = _exteriorCover;
					} else if(_coverSide == LayerSideName.Center) {
						_planeDist = _layerWidth / 2;
						_originPlaneDist = _exteriorCover;
					} else {
						_planeDist = _exteriorCover;
						_originPlaneDist = _exteriorCover;
					}
				}
			}
		}

		/// <summary>
		/// Moves every base curve by _planeDist - _originPlaneDist (0.18 in the Internal example)
		/// along the wall normal. The direction is negated for non-U, non-O bars with zero
		/// configured exterior cover. Curves change in place, and nothing moves when both depths
		/// are equal.
		/// </summary>
		private List<RebarCurve> GetOffsetRebarCurvesByCoverSide(List<RebarCurve> baseRebCurves) {
			if(_planeDist != _originPlaneDist) {
				XYZ offsetDir;
				if(_barShape == BarShape.UShape || _barShape == BarShape.OShape) {
					offsetDir = _wallNormal;
				} else {
					offsetDir = DoubleUtilities.IsZero(_exteriorCover - _barDiam / 2) ? _wallNormal.Negate() : _wallNormal;
				}
				for(int i = 0; i < baseRebCurves.Count; i++) {
					baseRebCurves[i].Curve = CurveShapeGenerator.OffsetCurveByDirection(baseRebCurves[i].Curve, offsetDir, _planeDist - _originPlaneDist);
				}
			}

			return baseRebCurves;
		}

	}
}
