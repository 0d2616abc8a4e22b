/*
 * Places diagonal bars at corners of a wall's outer outline whose angle is greater than π. The
 * constructor turns the configuration into axis covers and a starting plane depth.
 * GetDiagonalCurves calls GetDiagonalOriginalCurves, which may move that depth to the cover side
 * and takes the perimeter profile there. That method drops edges belonging to door or window
 * cut-outs and sorts the remaining edges by the angles at their ends. Each chosen corner gets a
 * straight line of _barLength along a fixed diagonal. CurveShapeGenerator then trims these lines
 * and spreads them through the layer using both the original and the moved depth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SybeMex.Geometry;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal;
using SybeMex.Revit.UnitUtilities.Converters.Model;
using SybeMex.Revit.UnitUtilities.QuantityTypes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallDiagonalReinforcement
{
  public class PerimeterDiagonalRebarCurvesCreator
  {
    /// <summary>
    /// Always true, so door and window edges of the perimeter are always removed before corners are
    /// sought.
    /// </summary>
    private readonly bool _excludePerimeterDoorCurves = true;
    private readonly RebarBarType _rebarBarType;
    private readonly int _count;
    private readonly double _barLength;
    private readonly double _edgeCover;
    private readonly double _endCover;
    private readonly double _exteriorCover;
    private readonly double _interiorCover;
    private readonly double _layerWidth;
    private          double _planeDist;
    private readonly double _minBarLength;
    private readonly Enums.LayerSideName _layerPosition;
    private readonly Enums.LayerSideName _itemPosition;
    private readonly Enums.LayerSideName _coverSide;
    private readonly XYZ _northWestDirection;
    private readonly XYZ _southWestDirection;
    private readonly WallDataCollector _elementData;
    private readonly XYZ _wallNormal;
    private readonly double _barDiam;
    private readonly double _originPlaneDist;

    public PerimeterDiagonalRebarCurvesCreator(WallDataCollector elementData, DiagItemInConfig config,
      RebarBarType rebarBarType, CommonSettings commonSettings)
    {
      _count = config.Count;
      _rebarBarType = rebarBarType;
      // With no bar type the diameter counts as 0 and the covers below stay as configured.
      _barDiam = _rebarBarType?.BarModelDiameter ?? 0;
      _minBarLength = commonSettings.MinimalRebarLength;
      _barLength = config.BarLength;
      
      // A length below the minimum is raised to it, e.g. 300 with a 500 minimum becomes 500.
      if (_barLength < _minBarLength)
      {
        _barLength = _minBarLength;
      }

      // Half the diameter is added so each cover reaches the bar axis. An edge cover under 0.1 mm
      // becomes 0.11 mm, so it is never zero.
      _edgeCover = (config.EdgeCover + (_barDiam / 2));
      if (_edgeCover < 0.1.Milimeters().ToModelUnits())
        _edgeCover = 0.11.Milimeters().ToModelUnits();
      _endCover = (config.EndCover + (_barDiam / 2));
      _exteriorCover = config.ExteriorCover + (_barDiam / 2);
      _interiorCover = config.InteriorCover + (_barDiam / 2);
      _elementData = elementData;
      _wallNormal = _elementData.WallNormal;
      _northWestDirection = _elementData.NorthWestDirection;
      _southWestDirection = _elementData.SouthWestDirection;
      _layerWidth = _elementData.GetLayerWidth();
      _layerPosition = _elementData.LayerSideName;
      _itemPosition = config.LayerSide;
      _coverSide = config.CoverSide;
      // A single set takes its depth from its own item side, with Center meaning mid-layer.
      // Several sets start from the wall layer's side.
      if (config.Count == 1)
      {
        if (_itemPosition == Enums.LayerSideName.Center)
        {
          _planeDist = _layerWidth / 2;
        }
        else if (_itemPosition == Enums.LayerSideName.Internal)
        {
          _planeDist = _interiorCover;
        }
        else
        {
          _planeDist = _exteriorCover;
        }
      }
      else
      {
        if (_layerPosition == Enums.LayerSideName.Internal)
        {
          _planeDist = _interiorCover;
        }
        else
        {
          _planeDist = _exteriorCover;
        }
      }

      // Preserved because GetDiagonalOriginalCurves may overwrite _planeDist. GetDiagonalCurves
      // passes both values on.
      _originPlaneDist = _planeDist;
    }

    /// <summary>
    /// Returns a flat list of diagonal lines, with two for an edge whose ends both qualify and one
    /// for an edge with a single qualifying end. It also moves _planeDist.
    /// </summary>
    private List<Curve> GetDiagonalOriginalCurves()
    {
      if (_count == 1)
      {
        // Default or matching cover sides keep the depth. Center moves it mid-layer, and a side
        // change mirrors it, e.g. width 250 and depth 45 give 205.
        if (_itemPosition != _coverSide)
        {
          if (_coverSide != Enums.LayerSideName.Default)
          {
            if (_coverSide == Enums.LayerSideName.Center)
            {
              _planeDist = _layerWidth / 2;
            }
            else if (_itemPosition == Enums.LayerSideName.Center)
            {
              // From mid-layer a single set goes to the exterior cover, or to the interior cover
              // counted from the far face.
              _planeDist = _coverSide == Enums.LayerSideName.External
                ? _exteriorCover
                : _layerWidth - _interiorCover;
            }
            else
            {
              _planeDist = _layerWidth - _planeDist;
            }
          }
        }
      }
      else
      {
        if (_layerPosition != _coverSide)
        {
          if (_coverSide != Enums.LayerSideName.Default)
          {
            if (_coverSide == Enums.LayerSideName.Center)
            {
              _planeDist = _layerWidth / 2;
            }
            else
            {
              _planeDist = _layerWidth - _planeDist;
            }
          }
        }
      }

            // The profile is taken at the possibly moved depth, so the door and window curves
            // fetched below must use the same depth for their midpoints to match.
            var originalCurves =
              _elementData.GetPerimeterProfileOnPlane(_planeDist, false).ToList();
            var curvesRebCurves = _elementData.GetRebarCurves(originalCurves, false);


      if (_excludePerimeterDoorCurves)
      {
        // Both flags are true, so door and window edges are both fetched.
        var doorRebCurves = _elementData.GetPerimeterDoorOrWindowCurves(_planeDist, 0, true, true);

        foreach (var doorRebCurve in doorRebCurves)
        {
          foreach (var curve in doorRebCurve)
          {
            // Edges are matched by origin midpoint. When none matches, Find returns null and
            // Remove finds nothing to remove.
            var curv = curvesRebCurves.Find(x => x.OriginMidPoint.IsTwoPointsEqual(curve.OriginMidPoint));
            curvesRebCurves.Remove(curv);
          }
        }
      }

      var bedRebarCurves = new List<RebarCurve>();
      var curvesLengthenStart = new List<RebarCurve>();
      var curvesLengthenEnd = new List<RebarCurve>();

      for (var i = 0; i < curvesRebCurves.Count; i++)
      {
        var curve = curvesRebCurves[i];
        // An edge whose previous and next angles both exceed π gets a bar at each end. One whose
        // previous angle alone exceeds π gets a bar at its start, and one whose next angle alone
        // exceeds π gets a bar at its end. Edges with neither angle over π get no bar.
        if ((curve.PrevAngle > Math.PI) && (curve.NextAngle > Math.PI))
        {
          bedRebarCurves.Add(curve);
        }
        else if (curve.PrevAngle > Math.PI)
        {
          curvesLengthenStart.Add(curve);
        }
        else if (curve.NextAngle > Math.PI)
        {
          curvesLengthenEnd.Add(curve);
        }
      }

      // Runs backward so RemoveAt does not skip entries. A start bar is dropped when its start
      // point is already the end of an edge in bedRebarCurves, because that loop already puts a
      // bar at that corner.
      for (var i = curvesLengthenStart.Count - 1; i >= 0; i--)
      {
        if (bedRebarCurves.Exists(x => curvesLengthenStart[i].Curve.GetEndPoint(0)
          .IsTwoPointsEqual(x.Curve.GetEndPoint(1))))
        {
          curvesLengthenStart.RemoveAt(i);
          continue;
        }
      }

      // An end bar is dropped when its end meets the start of an edge in bedRebarCurves or in
      // curvesLengthenStart. This must run after the previous loop, because start edges removed
      // there no longer suppress end bars.
      for (var i = curvesLengthenEnd.Count - 1; i >= 0; i--)
      {
        var meetsBedCurveStart = bedRebarCurves.Exists(x => curvesLengthenEnd[i].Curve.GetEndPoint(1)
          .IsTwoPointsEqual(x.Curve.GetEndPoint(0)));
        var meetsLengthenedCurveStart = curvesLengthenStart.Exists(x => curvesLengthenEnd[i].Curve.GetEndPoint(1)
          .IsTwoPointsEqual(x.Curve.GetEndPoint(0)));
        if (meetsBedCurveStart || meetsLengthenedCurveStart)
        {
          curvesLengthenEnd.RemoveAt(i);
          continue;
        }
      }

      var originCurves = new List<Curve>();

      // Each edge in bedRebarCurves yields two lines from
      // CurveUtils.GetCurveFromMidPointByDirection, one at its start point and one at its end
      // point, with directions chosen by side. For example, a Bottom edge uses south-west at its
      // start and north-west at its end.
      foreach (var bedRebarCurve in bedRebarCurves)
      {
        Curve itemTopLeft;
        Curve itemBottomRight;

        if (bedRebarCurve.Side == Enums.PositionName.Bottom)
        {
          var startPoint = bedRebarCurve.Curve.GetEndPoint(0);
          var endPoint = bedRebarCurve.Curve.GetEndPoint(1);

          itemTopLeft =
            CurveUtils.GetCurveFromMidPointByDirection(startPoint, _barLength, _southWestDirection);
          itemBottomRight =
            CurveUtils.GetCurveFromMidPointByDirection(endPoint, _barLength, _northWestDirection);
        }
        else if (bedRebarCurve.Side == Enums.PositionName.Top)
        {
          var endPoint = bedRebarCurve.Curve.GetEndPoint(1);
          var startPoint = bedRebarCurve.Curve.GetEndPoint(0);

          itemTopLeft =
            CurveUtils.GetCurveFromMidPointByDirection(endPoint, _barLength, _northWestDirection.Negate());
          itemBottomRight = CurveUtils.GetCurveFromMidPointByDirection(
            startPoint, _barLength, _southWestDirection.Negate());
        }
        else if (bedRebarCurve.Side == Enums.PositionName.Left)
        {
          var startPoint = bedRebarCurve.Curve.GetEndPoint(0);
          var endPoint = bedRebarCurve.Curve.GetEndPoint(1);

          itemTopLeft =
            CurveUtils.GetCurveFromMidPointByDirection(startPoint, _barLength, _northWestDirection);
          itemBottomRight = CurveUtils.GetCurveFromMidPointByDirection(
            endPoint, _barLength, _southWestDirection.Negate());
        }
        else
        {
          // Any side other than Bottom, Top or Left takes this branch.
          var endPoint = bedRebarCurve.Curve.GetEndPoint(1);
          var startPoint = bedRebarCurve.Curve.GetEndPoint(0);

          itemTopLeft =
            CurveUtils.GetCurveFromMidPointByDirection(endPoint, _barLength, _southWestDirection);
          itemBottomRight = CurveUtils.GetCurveFromMidPointByDirection(
            startPoint, _barLength, _northWestDirection.Negate());
        }

        originCurves.Add(itemTopLeft);
        originCurves.Add(itemBottomRight);
      }

      // One line at the start point only. For every side its direction equals the one the previous
      // loop uses at a start point.
      foreach (var bedRebarCurve in curvesLengthenStart)
      {
        Curve itemTopLeft;

        if (bedRebarCurve.Side == Enums.PositionName.Bottom)
        {
          itemTopLeft = CurveUtils.GetCurveFromMidPointByDirection(
            bedRebarCurve.Curve.GetEndPoint(0), _barLength, _southWestDirection);
        }
        else if (bedRebarCurve.Side == Enums.PositionName.Top)
        {
          itemTopLeft = CurveUtils.GetCurveFromMidPointByDirection(
            bedRebarCurve.Curve.GetEndPoint(0), _barLength, _southWestDirection.Negate());
        }
        else if (bedRebarCurve.Side == Enums.PositionName.Left)
        {
          itemTopLeft = CurveUtils.GetCurveFromMidPointByDirection(
            bedRebarCurve.Curve.GetEndPoint(0), _barLength, _northWestDirection);
        }
        else
        {
          itemTopLeft = CurveUtils.GetCurveFromMidPointByDirection(
            bedRebarCurve.Curve.GetEndPoint(0), _barLength, _northWestDirection.Negate());
        }

        originCurves.Add(itemTopLeft);
      }

      // One line at the end point only. For every side its direction equals the one the edge loop
      // above uses at an end point.
      foreach (var bedRebarCurve in curvesLengthenEnd)
      {
        Curve itemTopLeft;

        if (bedRebarCurve.Side == Enums.PositionName.Bottom)
        {
          itemTopLeft = CurveUtils.GetCurveFromMidPointByDirection(
            bedRebarCurve.Curve.GetEndPoint(1), _barLength, _northWestDirection);
        }
        else if (bedRebarCurve.Side == Enums.PositionName.Top)
        {
          itemTopLeft = CurveUtils.GetCurveFromMidPointByDirection(
            bedRebarCurve.Curve.GetEndPoint(1), _barLength, _northWestDirection.Negate());
        }
        else if (bedRebarCurve.Side == Enums.PositionName.Left)
        {
          itemTopLeft = CurveUtils.GetCurveFromMidPointByDirection(
            bedRebarCurve.Curve.GetEndPoint(1), _barLength, _southWestDirection.Negate());
        }
        else
        {
          itemTopLeft = CurveUtils.GetCurveFromMidPointByDirection(
            bedRebarCurve.Curve.GetEndPoint(1), _barLength, _southWestDirection);
        }

        originCurves.Add(itemTopLeft);
      }

      // Lines come in order: edge pairs first, then start lines, then end lines.
      return originCurves;
    }

    public List<List<Curve>> GetDiagonalCurves()
    {
      // Bend-at-edge is fixed to true here rather than read from the configuration. Because
      // arguments are evaluated left to right, the _planeDist passed is the value after
      // GetDiagonalOriginalCurves has run.
      var topLeftCurves = CurveShapeGenerator.GetDiagonalBarCurves(
        GetDiagonalOriginalCurves(), _edgeCover, _endCover, _planeDist, _minBarLength, _elementData, _rebarBarType, true);

      return CurveShapeGenerator.GetOffsetCurvesByCoverSideInWall(topLeftCurves, _count,
        _coverSide, _itemPosition, _layerPosition, _wallNormal, _layerWidth, _exteriorCover, _interiorCover,
        _originPlaneDist, _planeDist);
    }
  }
}
