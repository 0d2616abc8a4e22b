/*
 * Builds diagonal rebar curves around the openings of a wall layer for one configured item. The
 * constructor turns the configured covers into distances to the bar axis, raises the bar length to
 * the minimum and picks the depth of the layout plane. GetDiagonalCurves then collects opening
 * outlines on that plane and drops those matched to doors or windows. It narrows the rest by the
 * search distances and passes them through the shared curve extensions, first into base diagonals
 * and then into bar curves.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SybeMex.CollectionExtensions;
using SybeMex.Common;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.Services;
using static SybeMex.Geometry.CurveUtils;
using static SybeMex.Geometry.PointUtils;
using static SybeMex.Geometry.ProjectionUtils;
using static SybeMex.Geometry.VectorUtils;
using static SybeMex.Utilities.DoubleUtilities;
using static System.Linq.Enumerable;
using SybeMex.ElementExtentions;
using SybeMex.Geometry;
using static SybeMex.Geometry.GeometryUtils;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallDiagonalReinforcement
{
  public class OpeningDiagonalRebarCurvesCreator
  {
    private readonly RebarBarType _rebarBarType;
    private readonly double _minSearchDist;
    private readonly double _maxSearchDist;
    private readonly double _barLength;
    private readonly double _edgeCover;
    private readonly double _endCover;
    private readonly double _exteriorCover;
    private readonly double _interiorCover;
    private readonly double _wallLayerWidth;
    private readonly double _planeDist;
    private readonly double _minBarLength;
    private readonly LayerSideName _position;
    private readonly LayerSideName _itemPosition;
    private readonly bool _bendBarsAtEdge;

    private readonly WallDataCollector _elementData;

    private readonly XYZ _northWestDirection;
    private readonly XYZ _southWestDirection;
    private readonly double _barDiam;
    private readonly bool _excludeOpeningDoorAndWindowCurves = true;

    public OpeningDiagonalRebarCurvesCreator(WallDataCollector elementData,
      DiagItemInConfig config, RebarBarType rebarBarType, CommonSettings commonSettings,
      DoorCommonSettings doorSettings)
    {
      _rebarBarType = rebarBarType;
      // A null bar type gives a diameter of zero, so no half diameter is added to the covers
      // below.
      _barDiam = _rebarBarType?.BarModelDiameter ?? 0;
      _minBarLength = commonSettings.MinimalRebarLength;
      _barLength = config.BarLength;
      // The configured length is only ever raised to the minimal rebar length, never lowered.
      if (_barLength < _minBarLength)
        _barLength = _minBarLength;
      _minSearchDist = config.MinSearchDist;
      _maxSearchDist = config.MaxSearchDist;
      // Half the bar diameter is added so the cover reaches the bar axis; an edge cover of 0.1
      // with a diameter of 0.04 becomes 0.12.
      _edgeCover = config.EdgeCover + _barDiam / 2;
      // An edge cover below 0.000328084, including a configured zero, is replaced by 0.0003608924.
      if (_edgeCover < 0.000328084)
        _edgeCover = 0.0003608924;
      _endCover = config.EndCover + _barDiam / 2;
      _exteriorCover = config.ExteriorCover + _barDiam / 2;
      _interiorCover = config.InteriorCover + _barDiam / 2;
      _bendBarsAtEdge = config.BendBarsAtEdge;

      _elementData = elementData;

      _northWestDirection = _elementData.NorthWestDirection;
      _southWestDirection = _elementData.SouthWestDirection;
      _wallLayerWidth = _elementData.GetLayerWidth();
      _position = _elementData.LayerSideName;
      _itemPosition = config.LayerSide;
      // With a count of one, the item's own layer side decides the plane: Center uses half the
      // layer width, Internal uses the interior cover and any other side the exterior cover. Any
      // other count lets the collector's layer side choose between the interior and exterior
      // cover.
      if (config.Count == 1)
      {
        if (_itemPosition == LayerSideName.Center)
          _planeDist = _wallLayerWidth / 2;
        else
          _planeDist = _itemPosition == LayerSideName.Internal ? _interiorCover : _exteriorCover;
        
      }
      else
      {
        _planeDist = _position == LayerSideName.Internal ? _interiorCover : _exteriorCover;
      }
    }


    private List<Curve> GetOpeningsDiagonalOriginalCurves()
    {
      var openingCurves = _elementData.GetOpeningsCurvesOnPlane(_planeDist);
      var openingsRebCurves = new List<List<RebarCurve>>();
      openingCurves.ForEach(x => openingsRebCurves.Add(_elementData.GetRebarCurves(x, false)));

      // The flag is fixed to true. Each door or window curve removes the first opening list that
      // has a curve with the same midpoint.
      if (_excludeOpeningDoorAndWindowCurves)
      {
        var doorWindowCurves = _elementData.GetOpeningsDoorOrWindowCurves(_planeDist, true, true);
        foreach (var doorWindowCurve in doorWindowCurves)
        foreach (var curve in doorWindowCurve)
        {
          var item = openingsRebCurves.Find(x =>
            x.Any(y => PointUtils.IsTwoPointsEqual(y.OriginMidPoint, curve.OriginMidPoint)));
            openingsRebCurves.Remove(item);
        }
      }

      // The remaining openings are narrowed by the minimum and maximum search distances. Base
      // diagonals of the bar length are then built at top and bottom along the north-west and
      // south-west directions.
      openingsRebCurves.FilterDoorOrWindowCurvesByWidth(_minSearchDist, _maxSearchDist);
      return openingsRebCurves
        .GetDiagonalOriginalCurves(PositionName.TopAndBottom, _barLength, _northWestDirection, _southWestDirection);
    }

    public List<List<Curve>> GetDiagonalCurves()
    {
      // GetDiagonalBarCurves turns the base diagonals into bar curves using the edge and end
      // covers, the plane depth, the minimal length, the wall data, the bar type and the
      // bend-at-edge flag.
      var diagonalCurves =
        GetOpeningsDiagonalOriginalCurves().
          GetDiagonalBarCurves(_edgeCover, _endCover, _planeDist,
          _minBarLength, _elementData, _rebarBarType, _bendBarsAtEdge);

      return diagonalCurves;
    }
  }
}
