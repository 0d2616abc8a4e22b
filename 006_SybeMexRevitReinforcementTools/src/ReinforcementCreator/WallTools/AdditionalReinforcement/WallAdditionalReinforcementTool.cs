using System.Collections.Generic;
using System.Linq;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SybeMex.Geometry;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallUOStirrupsReinforcement;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Additional;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.Services;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.AdditionalReinforcement
{
    /// <summary>
    /// Creates the additional bars of one wall layer: straight, L, U or O bars across the wall
    /// edges that each item names. State is kept in static fields that every call resets, so
    /// calls must not overlap.
    /// </summary>
    public class WallAdditionalReinforcementTool
    {
        #region Fields

        private static Document _doc;
        private static Element _wall;
        private static HostObjectLayerConfigVM _layerInfo;
        private static XYZ _wallNormal;
        private static string _partitionName;
        private static NumberingSchema _rebarNrSchema;

        // Bar settings of the bars being created; set per item and shape.
        private static RebarStyle _rebarStyle = RebarStyle.Standard;
        private static RebarBarType _rebarBarType;
        private static RebarHookType _rebarStartHookType;
        private static RebarHookType _rebarEndHookType;
        private static RebarHookOrientation _rebarHookOrient = RebarHookOrientation.Right;

        private static List<List<Rebar>> _additionalRebar;

        #endregion

        #region Properties

        /// <summary>
        /// One owner list per returned rebar list, bar for bar.
        /// </summary>
        public static List<List<OwnerProperty>> RebarOwners { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs the items in order. Returns null when the user cancels at a missing bar type; any
        /// other answer skips the remaining items. Bars made before that stay in the document.
        /// </summary>
        public static List<List<Rebar>> CreateRebar(UIDocument uiDoc, Element wall,
            WallAdditionalReinfConfiguration config, HostObjectLayerConfigVM layerInfo, CommonSettings commonSettings)
        {
            _doc = uiDoc.Document;
            _wall = wall;
            _layerInfo = layerInfo;
            _rebarNrSchema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
            _partitionName = commonSettings.Partition;

            _additionalRebar = new List<List<Rebar>>();
            RebarOwners = new List<List<OwnerProperty>>();

            foreach (var item in config.AdditionalBarSettings.SideSettings.Items)
            {
                _rebarBarType = RebarCreator.GetRebarBarType(_doc, item.RebarBarType);
                if (_rebarBarType == null)
                {
                    if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelAdditionalBar", "Additional bar"))
                        == TaskDialogResult.Cancel) return null;
                    break;
                }

                (List<List<List<Curve>>>, List<List<List<Curve>>>) curves;

                // The part and the data collector are only needed to read the curves, so the
                // sub-transaction is rolled back and the bars are made on the wall afterwards.
                using (SubTransaction t = new SubTransaction(_doc))
                {
                    t.Start();

                    Element part = CurveShapeGenerator.GetPartByElement(_doc, _wall, _layerInfo);

                    // Center is placed from the external face, as for the edge bars.
                    var layerSide = item.LayerSide == LayerSideName.Internal ? LayerSideName.Internal : LayerSideName.External;
                    WallDataCollector wallData = new WallDataCollector(part, _layerInfo, layerSide,
                        commonSettings.RemoveInserts);
                    _wallNormal = wallData.WallNormal;

                    AdditionalBarsCurvesCreator additionalData = new AdditionalBarsCurvesCreator(wallData, item,
                        _rebarBarType, commonSettings);
                    curves = additionalData.GetAdditionalMultipleCurves();

                    t.RollBack();
                }

                var rebarIds = new HashSet<ElementId>();

                // Item1 holds the bars of the item's own shape, Item2 the closed bars.
                SetShapeSettings(item);
                GetRebar(curves.Item1, commonSettings.AdditionalSet, rebarIds);

                SetClosedShapeSettings(item);
                GetRebar(curves.Item2, commonSettings.AdditionalSet, rebarIds);

                WallUOStirrupReinforcementTool.AssignPartition(_rebarNrSchema, _partitionName, rebarIds);
            }

            if (_additionalRebar.Any())
            {
                RebarCreator.SetPrefferedConstraintToHostFaceAll(_additionalRebar);
                if (commonSettings.IsSolidInView) RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, _additionalRebar);
                if (commonSettings.IsUnobscured) RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, _additionalRebar);
            }

            return _additionalRebar;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The creator's groups hold equally spaced bars of one length. As a set each group is one
        /// bar laid out over the group, else each bar is its own. One rebar list per call.
        /// </summary>
        private static void GetRebar(List<List<List<Curve>>> curveGroups, bool useSet, ISet<ElementId> rebarIds)
        {
            var rebars = new List<Rebar>();

            if (useSet)
            {
                rebars = WallUOStirrupReinforcementTool.CreateRebarSets(_doc, _wall, curveGroups, GetBarNormal,
                    x => new RebarCreatorData(_wall, x, _rebarStyle, _rebarBarType,
                        _rebarStartHookType, _rebarEndHookType, _rebarHookOrient, _rebarHookOrient, 0, 0));
            }
            else
            {
                foreach (var group in curveGroups)
                {
                    RebarCreator.CheckForExistingRebarInElement(_wall, group);
                    if (group.Count == 0) continue;

                    // The bars of a group are parallel, so they share the first bar's normal.
                    RebarCreatorData rebarData = new RebarCreatorData(_wall, group, _rebarStyle, _rebarBarType,
                        _rebarStartHookType, _rebarEndHookType, _rebarHookOrient, _rebarHookOrient, 0, 0);
                    rebars.AddRange(RebarCreator.CreateRebar(_doc, rebarData, GetBarNormal(group[0])));
                }
            }

            if (rebars.Count == 0) return;

            _additionalRebar.Add(rebars);
            RebarOwners.Add(RebarCreator.SetRebarOwner(rebars, OwnerProperty.AdditionalBar));
            rebars.ForEach(x => rebarIds.Add(x.Id));
        }

        /// <summary>
        /// The normal of the plane a bar lies in: across its first two legs that are not parallel,
        /// or, for a straight bar, square to it in the wall's plane.
        /// </summary>
        private static XYZ GetBarNormal(List<Curve> barCurves)
        {
            for (int i = 1; i < barCurves.Count; i++)
            {
                var normal = barCurves[i - 1].GetVectorOfCurve().CrossProduct(barCurves[i].GetVectorOfCurve());
                if (!normal.IsZeroLength()) return normal.Normalize();
            }

            return barCurves[0].GetVectorOfCurve().CrossProduct(_wallNormal).Normalize();
        }

        /// <summary>
        /// Straight and L bars are standard bars, U and O bars stirrups. A straight bar takes its
        /// hook at both ends, the bent ones their start and end hooks.
        /// </summary>
        private static void SetShapeSettings(AdditionalBarItemInConfig item)
        {
            switch (item.BarShape)
            {
                case BarShape.Straight:
                    _rebarStyle = RebarStyle.Standard;
                    _rebarStartHookType = RebarCreator.GetRebarStandartHookType(_doc, item.RebarHookType);
                    _rebarEndHookType = _rebarStartHookType;
                    break;
                case BarShape.LShape:
                    _rebarStyle = RebarStyle.Standard;
                    _rebarStartHookType = RebarCreator.GetRebarStandartHookType(_doc, item.StartRebarHookType);
                    _rebarEndHookType = RebarCreator.GetRebarStandartHookType(_doc, item.EndRebarHookType);
                    break;
                default:
                    _rebarStyle = RebarStyle.StirrupTie;
                    _rebarStartHookType = RebarCreator.GetRebarStirrupHookType(_doc, item.StartRebarHookType);
                    _rebarEndHookType = RebarCreator.GetRebarStirrupHookType(_doc, item.EndRebarHookType);
                    break;
            }
        }

        /// <summary>
        /// Closed bars are stirrups. Those that replace U bars that did not fit take the item's
        /// closed bar hook at both ends; O bars keep their start and end hooks.
        /// </summary>
        private static void SetClosedShapeSettings(AdditionalBarItemInConfig item)
        {
            _rebarStyle = RebarStyle.StirrupTie;

            if (item.BarShape == BarShape.UShape)
            {
                _rebarStartHookType = RebarCreator.GetRebarStirrupHookType(_doc, item.RebarHookType);
                _rebarEndHookType = _rebarStartHookType;
            }
            else
            {
                _rebarStartHookType = RebarCreator.GetRebarStirrupHookType(_doc, item.StartRebarHookType);
                _rebarEndHookType = RebarCreator.GetRebarStirrupHookType(_doc, item.EndRebarHookType);
            }
        }

        #endregion
    }
}
