using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using Location = SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop.Location;
using SybeMex.Revit.InsertExtensions.Model.Base;
using SybeMex.Revit.InsertExtensions.Model.DataObjects;

namespace SybeMex.Revit.InsertExtensions.Intersections
{
    /// <summary>
    /// Finds the walls joined at the ends of a host wall, from the walls' location lines and widths.
    /// Both directions of search, All and Again, look at every end. An end is counted as one who
    /// looks at the host's exterior face sees it: 0 on the left, 1 on the right.
    /// </summary>
    public class WallEndConnectionFinder
    {
        private const double Tolerance = 1e-3;

        private readonly ElementHost _host;

        public WallEndConnectionFinder(ElementHost host)
        {
            _host = host;
        }

        /// <summary>
        /// The walls whose location line starts or ends where the host's does, at an angle.
        /// </summary>
        public IEnumerable<ConnectionData> GetConnectedElements(ConnectionDirection direction)
        {
            foreach (var (wall, line) in OtherWalls())
            {
                for (int end = 0; end < 2; end++)
                {
                    XYZ corner = _host.LocationLine.GetEndPoint(end);
                    int otherEnd = Enumerable.Range(0, 2).Where(i => line.GetEndPoint(i).IsAlmostEqualTo(corner, Tolerance)).DefaultIfEmpty(-1).First();
                    if (otherEnd < 0)
                    {
                        continue;
                    }

                    XYZ away = line.GetEndPoint(1 - otherEnd) - corner;
                    yield return new ConnectionData
                    {
                        ConnectToElementId = wall.Id.IntegerValue,
                        ConnectedEndIndex = FaceEnd(end),
                        ConnectionDirection = away.DotProduct(_host.Exterior) > 0 ? Location.Left : Location.Right
                    };
                }
            }
        }

        /// <summary>
        /// The walls that meet the host near one of its ends with one wall's end against the other's
        /// side.
        /// </summary>
        public IEnumerable<EndConnectionData> GetConnectionEnds(ConnectionDirection direction)
        {
            Line hostLine = _host.LocationLine;
            foreach (var (wall, line) in OtherWalls())
            {
                for (int end = 0; end < 2; end++)
                {
                    XYZ hostEnd = hostLine.GetEndPoint(end);
                    bool cornerJoin = Enumerable.Range(0, 2).Any(i => line.GetEndPoint(i).IsAlmostEqualTo(hostEnd, Tolerance));
                    bool hostEndOnWall = !cornerJoin && Butts(hostEnd, line, wall.Width, _host.Width);
                    bool wallEndOnHost = !cornerJoin && Enumerable.Range(0, 2).Any(i =>
                        Butts(line.GetEndPoint(i), hostLine, _host.Width, wall.Width) && NearerEnd(hostLine, line.GetEndPoint(i)) == end);
                    if (hostEndOnWall || wallEndOnHost)
                    {
                        yield return new EndConnectionData { ConnectToElementId = wall.Id.IntegerValue, ConnectedEndIndex = FaceEnd(end) };
                    }
                }
            }
        }

        /// <summary>
        /// True when the point lies within the wall's thickness and within the other wall's half width
        /// of one of the wall's ends.
        /// </summary>
        private static bool Butts(XYZ point, Line wallLine, double wallWidth, double otherWidth)
        {
            double along = (point - wallLine.GetEndPoint(0)).DotProduct(wallLine.Direction);
            double across = (point - (wallLine.GetEndPoint(0) + wallLine.Direction * along)).GetLength();
            double reach = otherWidth / 2 + wallWidth / 2 + Tolerance;
            return across <= wallWidth / 2 + Tolerance
                   && (Math.Abs(along) <= reach || Math.Abs(along - wallLine.Length) <= reach);
        }

        /// <summary>
        /// The index, seen from the exterior, of the location line's end: the other one where the
        /// line runs from right to left.
        /// </summary>
        private int FaceEnd(int end) =>
            _host.LocationLine.Direction.DotProduct(XYZ.BasisZ.CrossProduct(_host.Exterior)) > 0 ? end : 1 - end;

        private static int NearerEnd(Line line, XYZ point) =>
            point.DistanceTo(line.GetEndPoint(0)) <= point.DistanceTo(line.GetEndPoint(1)) ? 0 : 1;

        private IEnumerable<(Wall wall, Line line)> OtherWalls() =>
            new FilteredElementCollector(_host.Wall.Document).OfClass(typeof(Wall)).Cast<Wall>()
                .Where(x => x.Id != _host.Wall.Id)
                .Select(x => (wall: x, line: (x.Location as LocationCurve)?.Curve as Line))
                .Where(x => x.line != null && !x.line.Direction.CrossProduct(_host.LocationLine.Direction).IsZeroLength());
    }
}
