/*
 * Creates one Revit fabric area for each configured side item of a wall and returns them to the
 * caller. CreateRebar resets the shared static state and then runs GetFabricSheetArea. For each
 * item, that method computes the layout with a FabricSheetCreator inside a rolled-back
 * SubTransaction and creates the area through RebarCreator in the shared document transaction. It
 * then applies location, cover offset, alignment and lap splices, and assigns the area to the
 * numbering partition. Because the state is static, calls must not overlap, and each CreateRebar
 * call replaces the previous results.
 */
using System.Collections.Generic;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SybeMex.Geometry;
using SybeMex.Repository;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.FabricSheet;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.Services;
using System.Windows.Forms;
using SybeMex.Utilities;
using SybeMex.ElementExtentions;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.FabricSheet
{
  public class WallFabricSheetReinforcementTool
  {
    private static Document _doc;
    private static Element _wall;
    private static HostObjectLayerConfigVM _layerInfo;
    private static LayerSideName _layerSide;
    private static NumberingSchema _rebarNrSchema;
    private static string _partitionName;

    private static FabricSheetType _fabricSheetType;
    private static List<FabricArea> _fabricAreas;
    /// <summary>
    /// Filled together with the fabric areas, so both lists have the same count and order.
    /// </summary>
    public static List<OwnerProperty> FabricOwners { get; private set; }
    public static List<FabricArea> CreateRebar(UIDocument uiDoc, Element wall,
      WallFabricSheetReinfConfiguration config,
      HostObjectLayerConfigVM layerInfo,
      CommonSettings commonSettings)
    {
      _doc = uiDoc.Document;
      _wall = wall;
      _layerInfo = layerInfo;
      
      _rebarNrSchema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
      _partitionName = commonSettings.Partition;
      _fabricAreas = new List<FabricArea>();
      FabricOwners = new List<OwnerProperty>();
      // Only Result.Failed makes this return an empty list. A cancelled run, or one stopped early
      // by the warning dialog, still returns the areas created before it stopped.
      if (GetFabricSheetArea(config.AreaFabricSheetSettings.SideSettings.Items,
            commonSettings,
            OwnerProperty.StructuralFabricArea, uiDoc.Application) == Result.Failed)
        return new List<FabricArea>();
      return _fabricAreas;
    }

    private static Result GetFabricSheetArea(List<FabricSheetItemInConfig> configItems,
      CommonSettings commonSettings, OwnerProperty owner, UIApplication uIApp)
    {
      // An empty item list returns Cancelled, and CreateRebar then answers with the still empty
      // result list.
      if (configItems.Count == 0) return Result.Cancelled;
      foreach (var item in configItems)
      {
        _fabricSheetType = RebarCreator.GetFabricSheetType(_doc, item.RebarBarType);
        var type = RebarCreator.GetFabricAreaType(_doc);
        // A missing sheet type shows a warning. Choosing Cancel aborts with Cancelled; any other
        // answer stops the loop, skips the remaining items and keeps the areas already made.
        if (_fabricSheetType == null)
        {
          var dialogResult = MessageGenerator.ShowFabricSheetWarningCancel(owner.ToString());
          if (dialogResult != TaskDialogResult.Cancel)
            break;
          return Result.Cancelled;
        }

        var fabricSheet = default(FabricSheetCreator);

        // The layout is computed in a sub-transaction that is rolled back, so model changes made
        // while building the collector are undone. The curves, points and values held by
        // fabricSheet remain usable afterwards.
        using (var t1 = new SubTransaction(_doc))
        {
          _ = t1.Start();
          // A non-zero exterior cover selects the external layer side, otherwise the internal
          // side.
          _layerSide = item.ExteriorCover.IsZero() == false ? LayerSideName.External : LayerSideName.Internal;
          fabricSheet = new FabricSheetCreator(new WallDataCollector(CurveShapeGenerator.GetPartByElement(_doc, _wall, _layerInfo), 
                _layerInfo, _layerSide, commonSettings.RemoveInserts), item, _fabricSheetType, commonSettings);
          fabricSheet.GetPerimeterCurvesAndStartPt();
          _ = t1.RollBack();
        }
        var container = GlobalToolHelper.DocContainer;
        // Pending work in the shared transaction is committed and a new transaction is started
        // before the area is created.
        if (container.Transaction.HasStarted())
        {
          container.CommitTransaction(false, false);
          container.StartTransaction("FabricArea transaction", null, null);
        }

        var fabricArea = RebarCreator.CreateFabricSheetArea(_doc, _wall, fabricSheet.LayoutLoops,
        fabricSheet.SheetDirection, fabricSheet.OriginPt, type.Id, _fabricSheetType.Id);
        if (fabricArea == null) return Result.Failed;
        fabricArea.FabricLocation = fabricSheet.SheetLocation;
        fabricArea.LapSplicePosition = item.LapSplicePosition;
        // The offset is applied only when the area accepts it; otherwise the area keeps its
        // default cover offset.
        if (fabricArea.IsCoverOffsetValid(fabricSheet.AdditionalOffset))
          fabricArea.CoverOffset = fabricSheet.AdditionalOffset;

        // The area, its location and its cover are committed before alignment and lap splices are
        // set in a separate transaction. If any of those setters throws, the method returns
        // Failed, and the committed area stays in the model but is not added to the results.
        container.CommitTransaction(false, false);
        container.StartTransaction("FabricArea modify transaction", null, null);

        try
        {
          fabricArea.MajorSheetAlignment = fabricSheet.HorLayoutRule;
          fabricArea.MinorSheetAlignment = fabricSheet.VerLayoutRule;
          if (fabricArea.IsValidMajorLapSplice(item.MajorLapSpliceLength))
          {
            fabricArea.MajorLapSpliceLength = item.MajorLapSpliceLength;
          }
          if (fabricArea.IsValidMinorLapSplice(item.MinorLapSpliceLength))
          {
            fabricArea.MinorLapSpliceLength = item.MinorLapSpliceLength;
          }
        }
        catch
        {
          return Result.Failed;
        }
        
        var errorMessage = Localization.GetString("labelInvalidName", "Invalid name");
        // Assignment runs only for a non-blank name that the schema accepts. Errors from it are
        // swallowed, so the area is still recorded.
        if (!string.IsNullOrWhiteSpace(_partitionName) && NumberingSchema.IsValidPartitionName(_partitionName, out errorMessage))
        {
          try
          {
            _rebarNrSchema.AssignElementsToSequence(new HashSet<ElementId> { fabricArea?.Id }, _partitionName);
          }
          catch  { }
        }
        if (fabricArea == null) continue;

        FabricOwners.Add(owner);
        _fabricAreas.Add(fabricArea);
      }
      return Result.Succeeded;
    }
  }
}
