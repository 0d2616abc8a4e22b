/*
 * Works out what Revit needs to place a structural fabric area on one wall face: the boundary
 * loops, the origin point, the sheet direction, which face the sheets sit on, the major and minor
 * alignment rules and an extra cover offset. The constructor only copies values from the config
 * item and common settings, and reads directions and widths from the WallDataCollector.
 * GetPerimeterCurvesAndStartPt must then be called. Until it runs, every public property keeps its
 * default, which is null for the loops, the origin and the direction. The collector supplies all
 * geometry, and the collector's document supplies the wire diameters of the sheet type.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SybeMex.CollectionExtensions;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.FabricSheet;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.Services;
using SybeMex.Utilities;
using SybeMex.Geometry;
using static SybeMex.Geometry.CurveUtils;
using static SybeMex.Geometry.VectorUtils;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.FabricSheet
{
  public class FabricSheetCreator
  {
    /// <summary>
    /// Together with the layout direction and whether an exterior cover is set, decides which face
    /// SheetLocation selects.
    /// </summary>
    private readonly MajorRebar _majorBar;

    private readonly FabricLapSplicePosition _lapSplicePosition;
    private readonly double _exteriorCover;
    private readonly double _interiorCover;
    private readonly double _majorLapSpliceLength;
    private readonly double _minorLapSpliceLength;
    /// <summary>
    /// Horizontal uses the wall's horizontal direction as SheetDirection and keeps the configured
    /// rules on their own axes; any other value uses the vertical direction and swaps the rules
    /// between axes.
    /// </summary>
    private readonly MajorRebar _sheetLayoutDirection;
    private readonly FabricSheetAlignment _horLayoutRule;
    private readonly FabricSheetAlignment _verLayoutRule;

    private readonly bool _useModelCovers;
    private readonly PersistModel _modelExteriorCover;
    private readonly PersistModel _modelInteriorCover;
    private readonly PersistModel _modelOtherCover;

    public List<CurveLoop> LayoutLoops { get; private set; }
    public XYZ OriginPt { get; private set; }
    public XYZ SheetDirection { get; private set; }
    public FabricLocation SheetLocation { get; private set; }
    public double AdditionalOffset { get; private set; }
    public FabricSheetAlignment HorLayoutRule { get; private set; }
    public FabricSheetAlignment VerLayoutRule { get; private set; }

    private readonly FabricSheetType _sheetType;

    private readonly WallDataCollector _elementData;
    private readonly XYZ _wallNormal;
    private readonly XYZ _faceNormal;
    private readonly XYZ _horDirection;
    private readonly XYZ _verDirection;
    private readonly double _layerWidth;
    private readonly double _wallWidth;
    /// <summary>
    /// Written only by GetPerimeterCurvesAndStartPt, so it is zero before that call.
    /// </summary>
    private double _planeDist;

    public FabricSheetCreator(WallDataCollector elementData,
      FabricSheetItemInConfig config, FabricSheetType sheetType, CommonSettings commonSettings)
    {
      _majorBar = config.MajorBar;
      _lapSplicePosition = config.LapSplicePosition;
      _exteriorCover = config.ExteriorCover;
      _interiorCover = config.InteriorCover;
      _majorLapSpliceLength = config.MajorLapSpliceLength;
      _minorLapSpliceLength = config.MinorLapSpliceLength;
      _sheetLayoutDirection = config.SheetLayoutDirection;
      _horLayoutRule = config.HorLayoutRule;
      _verLayoutRule = config.VerLayoutRule;
      _useModelCovers = commonSettings.UseModelCovers;
      _modelExteriorCover = commonSettings.ExteriorCover;
      _modelInteriorCover = commonSettings.InteriorCover;
      _modelOtherCover = commonSettings.OtherCover;

      _sheetType = sheetType;

      _elementData = elementData;
      _wallNormal = _elementData.WallNormal;
      _faceNormal = _elementData.FaceNormal;
      _horDirection = _elementData.HorizontalDirection;
      _verDirection = _elementData.VerticalDirection;
      _layerWidth = _elementData.GetLayerWidth();
      _wallWidth = _elementData.GetAllWidth();
    }

    public void GetPerimeterCurvesAndStartPt()
    {
      // Alignment rules are mirrored: FabricStartingPoint becomes FabricEndingPoint and back, and
      // any other value passes through unchanged.
      if (_sheetLayoutDirection == MajorRebar.Horizontal)
      {
        SheetDirection = _horDirection;
        if (_horLayoutRule == FabricSheetAlignment.FabricStartingPoint)
          HorLayoutRule = FabricSheetAlignment.FabricEndingPoint;
        else if (_horLayoutRule == FabricSheetAlignment.FabricEndingPoint)
          HorLayoutRule = FabricSheetAlignment.FabricStartingPoint;
        else
          HorLayoutRule = _horLayoutRule;
        VerLayoutRule = _verLayoutRule;
      }
      else
      {
        // For a vertical layout the configured horizontal rule feeds VerLayoutRule and the
        // configured vertical rule feeds HorLayoutRule, each still mirrored. For example, a
        // horizontal rule of FabricStartingPoint yields VerLayoutRule = FabricEndingPoint.
        SheetDirection = _verDirection;
        if (_horLayoutRule == FabricSheetAlignment.FabricStartingPoint)
          VerLayoutRule = FabricSheetAlignment.FabricEndingPoint;
        else if (_horLayoutRule == FabricSheetAlignment.FabricEndingPoint)
          VerLayoutRule = FabricSheetAlignment.FabricStartingPoint;
        else
          VerLayoutRule = _horLayoutRule;

        if (_verLayoutRule == FabricSheetAlignment.FabricStartingPoint)
          HorLayoutRule = FabricSheetAlignment.FabricEndingPoint;
        else if (_verLayoutRule == FabricSheetAlignment.FabricEndingPoint)
          HorLayoutRule = FabricSheetAlignment.FabricStartingPoint;
        else
          HorLayoutRule = _verLayoutRule;
      }

      // With a non-zero exterior cover the sheets go on TopOrInternal when the major bar direction
      // equals the layout direction, and on BottomOrExternal otherwise. The else branch inverts
      // this: major Horizontal with layout Horizontal gives TopOrInternal here, but
      // BottomOrExternal when the exterior cover is zero.
      if (_exteriorCover.IsZero() == false)
      {
        if (_majorBar == MajorRebar.Horizontal)
          SheetLocation =
            _sheetLayoutDirection == MajorRebar.Horizontal ? FabricLocation.TopOrInternal : FabricLocation.BottomOrExternal;
        else
          SheetLocation =
            _sheetLayoutDirection == MajorRebar.Horizontal ? FabricLocation.BottomOrExternal : FabricLocation.TopOrInternal;
      }
      else
      {
        if (_majorBar == MajorRebar.Horizontal)
          SheetLocation =
            _sheetLayoutDirection == MajorRebar.Horizontal ? FabricLocation.BottomOrExternal : FabricLocation.TopOrInternal;
        else
          SheetLocation =
            _sheetLayoutDirection == MajorRebar.Horizontal ? FabricLocation.TopOrInternal : FabricLocation.BottomOrExternal;
      }

      var doc = _elementData.Doc;
      var modelExteriorCover = _elementData.ModelExteriorCover;
      var modelInteriorCover = _elementData.ModelInteriorCover;
      var modelOtherCover = _elementData.ModelOtherCover;
      var perimeterLoops = new List<CurveLoop>();
      // The layout plane sits at the interior cover when that is non-zero, otherwise at the
      // exterior cover, so it is zero when both covers are zero.
      _planeDist = _interiorCover.IsZero()
      ? _exteriorCover
       : _interiorCover;
      // The outer boundary is added first, so LayoutLoops[0] is the wall perimeter inset by the
      // model's other cover, and the opening loops follow in the collector's order.
      var wallPerimeter = _elementData.GetOffsetInsideWallPerimeterOnPlane(modelOtherCover, _planeDist, false);
      perimeterLoops.Add(wallPerimeter);
      var openingsCurves = _elementData.GetOffsetOpeningsCurvesOnPlane(modelOtherCover, _planeDist);
      foreach (var ok in openingsCurves)
      {
        var originLoop = new CurveLoop();
        // Curves are appended in their given order, and CurveLoop.Append requires each curve to
        // start where the previous one ended.
        ok.ForEach(x => { originLoop.Append(x); });
        perimeterLoops.Add(originLoop);
      }
      LayoutLoops = perimeterLoops;
      var wallLine = _elementData.GetLocationCurveOnPlane(wallPerimeter.First());

      // The origin is the start of the location line when the line runs along HorizontalDirection,
      // otherwise its end.
      if (GetVectorOfCurve(wallLine).IsVectorsEqual(_elementData.HorizontalDirection))
        OriginPt = wallLine.GetEndPoint(0);
      else
        OriginPt = wallLine.GetEndPoint(1);

      // The diameters come from the wire types of the sheet type's major and minor directions.
      // They are subtracted only in the second branch of each cover case below.
      var dirWireDiam = (doc.GetElement(_sheetType.MajorDirectionWireType) as FabricWireType).WireDiameter;
      var indirWireDiam = (doc.GetElement(_sheetType.MinorDirectionWireType) as FabricWireType).WireDiameter;
      var exteriorLine = _elementData.GetWallExteriorLine();
      var interiorLine = _elementData.GetWallInteriorLine();
      // AdditionalOffset is the 2D distance from the origin to a wall face line minus that face's
      // model cover, and in the second branch of each case also minus both wire diameters. For
      // example, a distance of 0.5, a cover of 0.1 and wires of 0.02 each give 0.5 - 0.1 - 0.02 -
      // 0.02 = 0.36.
      if (_exteriorCover.IsZero() == false)
      {
        if (SheetLocation == FabricLocation.TopOrInternal)
        {
          var preProjPt = exteriorLine.GetPointProjected(OriginPt);
          AdditionalOffset = OriginPt.Get2DDistance(preProjPt) - modelExteriorCover;
        }
        else
        {
          var preProjPt = interiorLine.GetPointProjected(OriginPt);
          AdditionalOffset = OriginPt.Get2DDistance(preProjPt) - modelInteriorCover - dirWireDiam - indirWireDiam;
        }
      }
      else
      {
        if (SheetLocation == FabricLocation.BottomOrExternal)
        {
          var preProjPt = interiorLine.GetPointProjected(OriginPt);
          AdditionalOffset = OriginPt.Get2DDistance(preProjPt) - modelInteriorCover;
        }
        else
        {
          var preProjPt = exteriorLine.GetPointProjected(OriginPt);
          AdditionalOffset = OriginPt.Get2DDistance(preProjPt) - modelExteriorCover - dirWireDiam - indirWireDiam;
        }
      }
    }
  }
}
