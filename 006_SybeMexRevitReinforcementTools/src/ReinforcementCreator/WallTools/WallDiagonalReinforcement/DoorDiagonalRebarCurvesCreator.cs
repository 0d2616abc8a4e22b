/*
 * Builds diagonal bar curves at wall openings. The constructor turns the configuration into covers
 * measured to the bar axis and picks a starting plane depth inside the layer. GetDiagonalCurves
 * then collects opening outlines at that depth from WallDataCollector, keeps them within the
 * search distances, and turns them into diagonal lines with CurveShapeGenerator.
 * CurveShapeGenerator also trims the lines and offsets them through the layer. The collection step
 * may change the plane depth, so the constructor's value is kept separately and both are passed to
 * the final offset.
 */
using System.Collections.Generic;
using SybeMex.Geometry;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal;
using SybeMex.Revit.UnitUtilities.Converters.Model;
using SybeMex.Revit.UnitUtilities.QuantityTypes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Enums = SybeMex.Revit.ReinforcementTools.Enums;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallDiagonalReinforcement
{
  public class DoorDiagonalRebarCurvesCreator
  {
    private readonly bool _createPerimeterDoor;
    private readonly bool _createOpeningDoor;
    private readonly double _maxSearchDist;
    private readonly double _minSearchDist;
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
    private readonly Enums.PositionName _wallEdge;
    private readonly bool _bendBarsAtEdge;
    private readonly Enums.LayerSideName _coverSide;
    private readonly WallDataCollector _elementData;
    private readonly XYZ _wallNormal;
    private readonly XYZ _northWestDirection;
    private readonly XYZ _southWestDirection;
    private readonly double _barDiam;
    private readonly Enums.OwnerProperty _owner;
    private readonly double _originPlaneDist;


    public DoorDiagonalRebarCurvesCreator(WallDataCollector elementData, DiagItemInConfig config, RebarBarType rebarBarType,
      CommonSettings commonSettings, SybeMex.Revit.ReinforcementTools.Enums.OwnerProperty owner)
    {
      _owner = owner;
      // Both flags are true only for a DoorDiagonal owner. They are later passed as the door flag,
      // with the negation as the window flag, so any other owner asks for window curves instead.
      _createPerimeterDoor = _owner == Enums.OwnerProperty.DoorDiagonal;
      _createOpeningDoor = _owner == Enums.OwnerProperty.DoorDiagonal;
      _count = config.Count;
      _maxSearchDist = config.MaxSearchDist;
      _minSearchDist = config.MinSearchDist;
      _rebarBarType = rebarBarType;
      _wallEdge = config.WallEdge;
      _minBarLength = commonSettings.MinimalRebarLength;
      _barLength = config.BarLength;
      // A configured length below the minimum is raised to it, e.g. 300 requested with a 500
      // minimum gives 500.
      if (_barLength < _minBarLength)
      {
        _barLength = _minBarLength;
      }
      // With no bar type the diameter counts as 0, so the covers below stay as configured.
      _barDiam = _rebarBarType?.BarModelDiameter ?? 0;
      // Adding half the diameter makes each cover a distance to the bar axis rather than to its
      // surface.
      _edgeCover = (config.EdgeCover + (_barDiam / 2));
      // An edge cover under 0.1 mm is replaced by 0.11 mm, so it never reaches zero.
      if (_edgeCover < 0.1.Milimeters().ToModelUnits())
        _edgeCover = 0.11.Milimeters().ToModelUnits();
      _endCover = (config.EndCover + (_barDiam / 2));
      _exteriorCover = config.ExteriorCover + (_barDiam / 2);
      _interiorCover = config.InteriorCover + (_barDiam / 2);
      _bendBarsAtEdge = config.BendBarsAtEdge;
      _elementData = elementData;
      _wallNormal = _elementData.WallNormal;
      _northWestDirection = _elementData.NorthWestDirection;
      _southWestDirection = _elementData.SouthWestDirection;
      _layerWidth = _elementData.GetLayerWidth();
      _layerPosition = _elementData.LayerSideName;
      _itemPosition = config.LayerSide;
      _coverSide = config.CoverSide;
      // A single bar set takes its depth from its own item side, and Center puts it mid-layer.
      // With several sets the depth starts from the side of the wall layer itself.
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

      // Kept unchanged because GetDoorDiagonalOriginalCurves may overwrite _planeDist.
      _originPlaneDist = _planeDist;
    }


    /// <summary>
    /// Moves the plane to the requested cover side, gathers the opening curves on that plane and
    /// reduces them to the original diagonal lines. It overwrites _planeDist as a side effect.
    /// </summary>
    private List<Curve> GetDoorDiagonalOriginalCurves()
    {
      if (_count == 1)
      {
        // A Default cover side, or one equal to the reference side, leaves the depth as it is.
        // Otherwise Center goes mid-layer and a side change mirrors the depth across the layer,
        // e.g. width 200 and depth 40 become 160.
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
              // From mid-layer a single set moves to the exterior cover, or to the interior cover
              // measured from the far face.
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

      var doorRebCurves = new List<List<RebarCurve>>();
      // An OpeningDiagonal owner uses openings that are neither doors nor windows, and each
      // outline becomes its own rebar curve list. Other owners take door or window curves from
      // both the wall perimeter and the inner openings.
      if (_owner == Enums.OwnerProperty.OpeningDiagonal)
      {
        _elementData.GetOpeningsCurvesNoDoorsNoWindows(_planeDist).ForEach(x =>
        {
          doorRebCurves.Add(_elementData.GetRebarCurves(x, false));
        });
      }
      else
      {
        doorRebCurves.AddRange(
          _elementData.GetPerimeterDoorOrWindowCurves(_planeDist, 0, _createPerimeterDoor, !_createPerimeterDoor));
        doorRebCurves.AddRange(
          _elementData.GetOpeningsDoorOrWindowCurves(_planeDist, _createOpeningDoor, !_createOpeningDoor));
      }

      CurveShapeGenerator.FilterDoorOrWindowCurvesByWidth(doorRebCurves, _minSearchDist, _maxSearchDist);

      return CurveShapeGenerator.GetDiagonalOriginalCurves(doorRebCurves, _wallEdge, _barLength,
        _northWestDirection, _southWestDirection);
    }


    /// <summary>
    /// Arguments are evaluated left to right, so the _planeDist passed here already reflects any
    /// move made inside GetDoorDiagonalOriginalCurves.
    /// </summary>
    public List<List<Curve>> GetDiagonalCurves()
    {
      var topLeftCurves = CurveShapeGenerator.GetDiagonalBarCurves(GetDoorDiagonalOriginalCurves(), _edgeCover, _endCover,
        _planeDist, _minBarLength, _elementData, _rebarBarType, _bendBarsAtEdge);

      // The number of sets, the cover side and both plane depths decide how the trimmed bars are
      // placed through the layer.
      return CurveShapeGenerator.GetOffsetCurvesByCoverSideInWall(topLeftCurves, _count, _coverSide,
        _itemPosition, _layerPosition, _wallNormal, _layerWidth, _exteriorCover, _interiorCover, _originPlaneDist,
        _planeDist);
    }
  }
}
