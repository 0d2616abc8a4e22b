/*
 * Creates Revit rebar at L-shaped wall connections. It works through four setting lists (L and B,
 * outer and inner) in a fixed order and returns the created bars, grouped per configuration item.
 * CreateRebar stores the document, wall, layer info and partition in static fields, then calls
 * GetConnectionRebar once per list. That method builds curves inside a rolled-back subtransaction
 * and hands them to GetRebarGroup or GetRebar. Those create the bars, assign numbering and append
 * to the shared _connectionRebar and RebarOwners lists. Only after all lists are done are
 * constraints and view visibility applied to every collected bar.
 */
using System.Collections.Generic;
using System.Linq;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SybeMex.Geometry;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.Services;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.Connections
{
  /// <summary>
  /// Класс для создания арматуры в местах примыкания стен.
  /// </summary>
  public class WallConnectionReinforcementTool
  {
    #region Fields

    /// <summary>
    /// Static state shared by every method; it is overwritten on each CreateRebar call, so the
    /// private methods depend on CreateRebar having set it first.
    /// </summary>
    private static Document _doc;
    private static Element _wall;
    private static HostObjectLayerConfigVM _layerInfo;
    /// <summary>
    /// Recomputed for each configuration item in GetConnectionRebar and then read by GetRebarGroup
    /// and GetRebar for that item's bars.
    /// </summary>
    private static XYZ _verDirection;
    private static XYZ _layoutDirection;
    private static string _partitionName;

    private static NumberingSchema _rebarNrSchema = null;
    /// <summary>
    /// Style and hook orientation are fixed for all bars. The bar type is replaced per
    /// configuration item.
    /// </summary>
    private static RebarStyle _rebarStyle = RebarStyle.StirrupTie;
    private static RebarBarType _rebarBarType = null;
    private static RebarHookOrientation _rebarHookOrient = RebarHookOrientation.Right;

    /// <summary>
    /// One inner list per GetRebarGroup or GetRebar call that produced at least one bar.
    /// </summary>
    private static List<List<Rebar>> _connectionRebar;

    #endregion

    #region Properties

    /// <summary>
    /// Kept index-aligned with _connectionRebar: entry i holds the owner values for the bars in
    /// entry i.
    /// </summary>
    public static List<List<OwnerProperty>> RebarOwners { get; private set; }

    #endregion

    #region Public and internal methods

    public static List<List<Rebar>> CreateRebar(UIDocument uiDoc, Element wall,
      WallConnectionsConfiguration config, HostObjectLayerConfigVM layerInfo, CommonSettings commonSettings)
    {
			_doc = uiDoc.Document;
      _wall = wall;
      _layerInfo = layerInfo;
      _rebarNrSchema = NumberingSchema.GetNumberingSchema(_doc,
          NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
      _partitionName = commonSettings.Partition;

      // Both lists are reset here so bars from a previous run are not returned again.
      _connectionRebar = new List<List<Rebar>>();
      RebarOwners = new List<List<OwnerProperty>>();

      // наружный слой
      if (GetConnectionRebar(config.LConnectionSettings.LOuter.Items,
        commonSettings, OwnerProperty.LOuter) == Result.Cancelled)
      {
        // Only a user cancel aborts the run with null, and bars already created for earlier lists
        // are not returned. A Failed result for an empty list lets processing continue.
        return null;
      }

      // наружный слой
      if (GetConnectionRebar(config.LConnectionSettings.BOuter.Items,
        commonSettings, OwnerProperty.BOuter) == Result.Cancelled)
      {
        return null;
      }

      // внутренний слой
      if (GetConnectionRebar(config.LConnectionSettings.LInner.Items,
        commonSettings, OwnerProperty.LInner) == Result.Cancelled)
      {
        return null;
      }

      // внутренний слой
      if (GetConnectionRebar(config.LConnectionSettings.BInner.Items,
        commonSettings, OwnerProperty.BInner) == Result.Cancelled)
      {
        return null;
      }

      // устанавливаем ограничения
      RebarCreator.SetPrefferedConstraintToHostFaceAll(_connectionRebar);

      // устанавливаем в активном 3D виде опции Unobscured
      if (commonSettings.IsSolidInView)
        RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, _connectionRebar);

      // устанавливаем в активном плане или развертке опции Unobscured
      if (commonSettings.IsUnobscured)
        RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, _connectionRebar);

      return _connectionRebar;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Метод для создания арматуры в виде групп.
    /// </summary>
    private static void GetRebarGroup(List<List<List<Curve>>> rebarCurvesList, OwnerProperty owner)
    {
      string status = Localization.GetString("labelInvalidName", "Invalid name");
      List<Rebar> connectionRebar = new List<Rebar>();

      // Item1 holds the curve count per group and Item2 the spacing, both indexed like
      // rebarCurvesList.
      var groupData = GetCurvesGroupData(rebarCurvesList);

      // проверяем наличие арматуры в элементе
      RebarCreator.CheckForExistingRebarGroupInElement(_wall, rebarCurvesList,
        groupData.Item1, groupData.Item2);

      // Each group becomes one rebar from its first curve list. For example, a group of 5 curve
      // lists 0.5 apart gives one bar laid out 5 times at 0.5 spacing.
      for (int i = 0; i < rebarCurvesList.Count; i++)
      {
        RebarCreatorData rebarData = new RebarCreatorData(_wall,
          rebarCurvesList[i].FirstOrDefault(), _rebarStyle, _rebarBarType, null, null,
          _rebarHookOrient, _rebarHookOrient, 0, 0);

        Rebar connRebar = RebarCreator.CreateSingleRebar(_doc,
          rebarData, _layoutDirection);
        // A failed creation skips layout, numbering and collection for that group.
        if (connRebar == null) continue;

        // Single-curve groups stay single bars, so their stored spacing of 0 is never applied.
        if (groupData.Item1[i] > 1)
        {
          RebarCreator.SetLayoutNumberWithSpacing(
            connRebar, groupData.Item1[i], groupData.Item2[i], true);
        }

        ISet<ElementId> hostIds = new HashSet<ElementId>() { connRebar.Id };
        // Numbering is assigned only for a non-blank partition name that the schema accepts.
        if (!string.IsNullOrWhiteSpace(_partitionName) &&
          NumberingSchema.IsValidPartitionName(_partitionName, out status))
        {
          _rebarNrSchema.AssignElementsToSequence(hostIds, _partitionName);
        }

        connectionRebar.Add(connRebar);
      }

      // Empty results add nothing to either list, which keeps RebarOwners and _connectionRebar
      // aligned.
      if (connectionRebar.Count != 0)
      {
        RebarOwners.Add(RebarCreator.SetRebarOwner(connectionRebar, owner));
        _connectionRebar.Add(connectionRebar);
      }
    }

    /// <summary>
    /// Метод для создания арматуры отдельными линиями
    /// </summary>
    private static void GetRebar(List<List<List<Curve>>> rebarCurvesList, OwnerProperty owner)
    {
      string status = Localization.GetString("labelInvalidName", "Invalid name");
      List<Rebar> connectionRebar = new List<Rebar>();

      // проверяем наличие арматуры в элементе
      RebarCreator.CheckForExistingRebarInElement(_wall, rebarCurvesList);

      // Unlike the group variant, each entry's full curve list is passed, and one call may return
      // several bars.
      for (int i = 0; i < rebarCurvesList.Count; i++)
      {
        RebarCreatorData rebarData = new RebarCreatorData(_wall,
          rebarCurvesList[i], _rebarStyle, _rebarBarType, null, null,
          _rebarHookOrient, _rebarHookOrient, 0, 0);

        var createdRebar = RebarCreator.CreateRebar(_doc,
          rebarData, _layoutDirection);

        ISet<ElementId> hostIds = new HashSet<ElementId>();
        foreach (var item in createdRebar)
        {
          hostIds.Add(item.Id);
        }

        if (!string.IsNullOrWhiteSpace(_partitionName) &&
          NumberingSchema.IsValidPartitionName(_partitionName, out status))
        {
          _rebarNrSchema.AssignElementsToSequence(hostIds, _partitionName);
        }

        connectionRebar.AddRange(createdRebar);
      }

      if (connectionRebar.Count != 0)
      {
        RebarOwners.Add(RebarCreator.SetRebarOwner(connectionRebar, owner));
        _connectionRebar.Add(connectionRebar);
      }
    }

    /// <summary>
    /// Возвращает данные по группам арматуры
    /// </summary>
    private static (List<int>, List<double>) GetCurvesGroupData(
      List<List<List<Curve>>> curvesGroups)
    {
      List<int> numbersInSet = new List<int>();
      List<double> spacingInSet = new List<double>();

      foreach (var group in curvesGroups)
      {
        numbersInSet.Add(group.Count);

        // A single curve has no neighbour to measure against, so its spacing is 0.
        if (group.Count == 1)
        {
          spacingInSet.Add(0);
          continue;
        }

        // Spacing is taken only between the first curves of the first two members, so it is
        // correct only when the curves are evenly spaced. Rounding to 7 decimals turns 0.65616797
        // into 0.656168.
        double spacing = System.Math.Round(
          CurveUtils.GetDistanceBetweenParallelLines(group[0][0], group[1][0]), 7);

        spacingInSet.Add(spacing);
      }

      return (numbersInSet, spacingInSet);
    }

    /// <summary>
    /// Основной метод для получения кривых армирования и создания арматуры.
    /// </summary>
    private static Result GetConnectionRebar(
      List<LConnectionItemInConfig> configItems, CommonSettings commonSettings, OwnerProperty owner)
    {
      // An empty list returns Failed, which CreateRebar does not treat as an abort.
      if (configItems.Count == 0) return Result.Failed;

      foreach (LConnectionItemInConfig configItem in configItems)
      {
        // Rows at these positions produce no bars.
        if (configItem.RowPos == RowPosition.Distance ||
          configItem.RowPos == RowPosition.Bar1 || configItem.RowPos == RowPosition.Bar2) continue;

        _rebarBarType = RebarCreator.GetRebarBarType(_doc, configItem.RebarBarType);
        if (_rebarBarType == null)
        {
          // Cancel aborts the whole run. Any other answer stops the remaining items of this list
          // but still returns Succeeded.
          TaskDialogResult res = MessageGenerator.ShowRebarTypeWarningCancel(owner.ToString());

          if (res == TaskDialogResult.Cancel) return Result.Cancelled;
          break;
        }

        List<List<List<Curve>>> rebarCurvesList = null;

        // Building the part and collecting data happen in a subtransaction that is rolled back, so
        // any model changes made while finding curves are undone and only the curves are kept.
        using (SubTransaction sub = new SubTransaction(_doc))
        {
          sub.Start();

          // L and B outer owners read the external layer side, and both inner owners read the
          // internal side.
          LayerSideName layerSide = (owner == OwnerProperty.LOuter || owner == OwnerProperty.BOuter) ?
            LayerSideName.External : LayerSideName.Internal;

          Element part = CurveShapeGenerator.GetPartByElement(_doc, _wall, _layerInfo);
          WallDataCollector wallDC = new WallDataCollector(part,
            _layerInfo, layerSide, commonSettings.RemoveInserts);

          _verDirection = wallDC.VerticalDirection;

          // An Up layout reverses the wall's vertical direction, and any other value keeps it as
          // is.
          _layoutDirection = configItem.LayoutDirection == LayoutDirection.Up ?
            _verDirection.Negate() : _verDirection;

          ConnectionFactory connectionFactory = new ConnectionFactory(part,
            _layerInfo, wallDC);

          LConnectionCurvesCreator rcCreator = new LConnectionCurvesCreator(wallDC,
            connectionFactory.ConnectionsInfo, configItem, _rebarBarType, commonSettings, owner);

          rebarCurvesList = rcCreator.GetConnectionMultipleCurves();

          sub.RollBack();
        }

        // ConnectionSet decides whether each curve group becomes one laid-out bar or separate
        // bars.
        if (commonSettings.ConnectionSet)
          GetRebarGroup(rebarCurvesList, owner);
        else
          GetRebar(rebarCurvesList, owner);
      }

      return Result.Succeeded;
    }

    #endregion
  }
}
