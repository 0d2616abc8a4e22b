/*
 * Builds a list of wall-to-wall connection records for one Revit wall. The constructor sets the
 * document on DetailSettings, wraps an arrangement-type connection setting for all directions in
 * an SDRule, and passes the wall's host data and that rule to a connection finder. The finder
 * returns two sets: connected elements and connection ends. The first set is recorded as L
 * connections and the second as butt connections. Each record is classified as inner or outer
 * against the wall normal, and the connected wall's horizontal direction is flipped to match.
 * ConnectionsInfo is filled only here, with all L records ahead of the butt records.
 */
using SybeMex.Geometry;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Rules;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Tabs;
using SybeMex.Revit.InsertExtensions.Intersections;
using SybeMex.Revit.InsertExtensions.Intersections.Factories;
using SybeMex.Revit.InsertExtensions.Model.Base;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using WorkShop = SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.WallTools.Connections
{
    public class ConnectionFactory
    {
        #region Constructors
        public ConnectionFactory(Element element, HostObjectLayerConfigVM layerInfo, WallDataCollector elementData)
        {
            _doc = element.Document;
            _layerInfo = layerInfo;

            // DetailSettings is reached through its type, not an instance, so this assignment is
            // shared and happens before any finder call below.
            DetailSettings.doc = _doc;

            // These settings ask for arrangement connections in every direction under the display
            // name "L". The rule built from them is the only filter handed to the finder.
            var connTypeSettingsMock = new ConnTypeSettings()
            {
                ConnectionType = WorkShop.ConnectionType.Arrangement,
                ConnectionDirection = WorkShop.ConnectionDirection.All,
                DisplayName = "L"
            };

            var rule = new SDRule()
            {
                ConnTypeSettings = connTypeSettingsMock
            };

            var hostData = ElementHost.GetObjectHost(element, false);
            // The same All direction is used to create the finder and for both queries, so neither
            // set is narrowed by side.
            var connectionFinder = new ConnectionFinderFactory(hostData, rule).Create(WorkShop.ConnectionDirection.All);
            var connectedElements = connectionFinder.GetConnectedElements(WorkShop.ConnectionDirection.All).ToList();
            var lButtConnections = connectionFinder.GetConnectionEnds(WorkShop.ConnectionDirection.All).ToList();

            // Both helpers read elementData for the base wall's normal and, for butt records, its
            // layer center curve.
            GetLConnectionInfo(connectedElements, elementData);
            GetLButtConnectionInfo(lButtConnections, elementData);
        }
        #endregion
        #region Fields
        private Document _doc;
        private HostObjectLayerConfigVM _layerInfo;
        /// <summary>
        /// The getter hands out the list itself, so callers can change its contents after
        /// construction.
        /// </summary>
        public List<WallConnectionInfo> ConnectionsInfo { get; } = new List<WallConnectionInfo>();
        #endregion
        #region Private Methods
        /// <summary>
        /// Each record stores the connected wall's external layer width and a direction oriented by
        /// side. Right gives LOuter and a direction not on the normal side. Left gives LInner and a
        /// direction not on the opposite side. Any other location leaves the type unset and the
        /// direction unflipped.
        /// </summary>
        private void GetLConnectionInfo(List<InsertExtensions.Model.DataObjects.ConnectionData> connectedElements, WallDataCollector elementData)
        {
            if (connectedElements.Count == 0) { return; }

            foreach (var data in connectedElements)
            {
                var connectedElement = _doc.GetElement(new ElementId(data.ConnectToElementId));
                // The connected wall is always measured on its external layer, whatever layer the
                // base wall used.
                var connectedElementData = new WallDataCollector(connectedElement, _layerInfo, LayerSideName.External, false);

                var connectedElementWidth = connectedElementData.GetLayerWidth();
                var connectedElementDir = connectedElementData.HorizontalDirection;

                var wallToWallInfo = new WallConnectionInfo();

                if (data.ConnectionDirection == WorkShop.Location.Right)
                {
                    // If the connected wall's direction points toward the base wall's normal, it
                    // is negated so every LOuter record faces the same way.
                    if (VectorUtils.IsVectorPointingToSide(connectedElementDir, elementData.WallNormal))
                    {
                        connectedElementDir = connectedElementDir.Negate();
                    }

                    wallToWallInfo.ConnectionType = WallConnectionType.LOuter;
                }
                else if (data.ConnectionDirection == WorkShop.Location.Left)
                {
                    if (VectorUtils.IsVectorPointingToSide(connectedElementDir, elementData.WallNormal.Negate()))
                    {
                        connectedElementDir = connectedElementDir.Negate();
                    }

                    wallToWallInfo.ConnectionType = WallConnectionType.LInner;
                }

                wallToWallInfo.ConnectedEndIndex = data.ConnectedEndIndex;
                wallToWallInfo.ConnectedToElementWidth = connectedElementWidth;
                wallToWallInfo.ConnectedToElementDirection = connectedElementDir;
                wallToWallInfo.ConnectToElementId = data.ConnectToElementId;

                ConnectionsInfo.Add(wallToWallInfo);
            }
        }

        /// <summary>
        /// The side is found from geometry rather than a location value. A vector runs from the
        /// base wall's layer center end at ConnectedEndIndex to the midpoint of the connected
        /// wall's center curve.
        /// </summary>
        private void GetLButtConnectionInfo(List<InsertExtensions.Model.DataObjects.EndConnectionData> lButtConnections, WallDataCollector elementData)
        {
            if (lButtConnections.Count == 0) { return; }

            foreach (var data in lButtConnections)
            {
                var connectedElement = _doc.GetElement(new ElementId(data.ConnectToElementId));
                var connectedElementData = new WallDataCollector(connectedElement, _layerInfo, LayerSideName.External, false);

                var connectedElementWidth = connectedElementData.GetLayerWidth();
                var connectedElementDir = connectedElementData.HorizontalDirection;
                // Revit curves accept only 0 or 1 as an end index, so ConnectedEndIndex must be
                // one of these.
                var baseWallElementEndPoint = elementData.GetLayerCenterCurve().GetEndPoint(data.ConnectedEndIndex);
                var connectedWallMidlePoint = CurveUtils.GetMiddlePointOfCurve(connectedElementData.GetLayerCenterCurve());
                var connectionDir = VectorUtils.GetVector(baseWallElementEndPoint, connectedWallMidlePoint);

                var wallToWallInfo = new WallConnectionInfo();

                // For example, if the connected wall's midpoint lies on the normal side of that
                // end, the record is BInner. Its direction is then flipped away from the negated
                // normal. Otherwise it is BOuter and flipped away from the normal.
                if (VectorUtils.IsVectorPointingToSide(connectionDir, elementData.WallNormal))
                {
                    wallToWallInfo.ConnectionType = WallConnectionType.BInner;

                    if (VectorUtils.IsVectorPointingToSide(connectedElementDir, elementData.WallNormal.Negate()))
                    {
                        connectedElementDir = connectedElementDir.Negate();
                    }
                }
                else
                {
                    wallToWallInfo.ConnectionType = WallConnectionType.BOuter;
                    if (VectorUtils.IsVectorPointingToSide(connectedElementDir, elementData.WallNormal))
                    {
                        connectedElementDir = connectedElementDir.Negate();
                    }
                }

                wallToWallInfo.ConnectedEndIndex = data.ConnectedEndIndex;
                wallToWallInfo.ConnectedToElementWidth = connectedElementWidth;
                wallToWallInfo.ConnectedToElementDirection = connectedElementDir;
                wallToWallInfo.ConnectToElementId = data.ConnectToElementId;

                ConnectionsInfo.Add(wallToWallInfo);
            }
        }
        #endregion
    }
}
