using System.Linq;
using Autodesk.Revit.DB;
using SybeMex.Geometry;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Utilities;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors
{
    /// <summary>
    /// A corbel hosted on a column face, read in its side section, cut square to its length at a
    /// parameter: FacingDirect is turned up the column, Normal points out of the column face and
    /// HandleDirect runs along it. Width is how far the corbel stands out, Height its height at
    /// the column and HeightShort at its front, Length its size along the face. With four sides
    /// it is a Rect, or a RectCutBot when the front is lower than the back and the top is flat;
    /// any other section is Undefined.
    /// </summary>
    public class CorbelDataCollector : FamilyDataCollector
    {
        public SectionShape SectionType { get; }

        public double HeightShort { get; }

        public double Length { get; }

        /// <summary>
        /// The column face the corbel stands on, by the column's sides: Top on its facing side,
        /// Bottom opposite, Right on its hand side, Left opposite.
        /// </summary>
        public PositionName CorbelPos { get; }

        public CorbelDataCollector(Element element, double param, XYZ columnNormal, XYZ columnFacing)
            : base(element, param, columnNormal)
        {
            var sides = _instanceSectionNoChamfer.ToList();
            var front = sides.OrderBy(x => x.GetMiddlePointOfCurve().DotProduct(Normal)).Last();
            HeightShort = front.Length;
            Length = _lengthCurve.Length;

            var top = sides.Max(x => x.GetEndPoint(0).DotProduct(FacingDirect));
            var frontTop = new[] { front.GetEndPoint(0), front.GetEndPoint(1) }.Max(x => x.DotProduct(FacingDirect));
            SectionType = sides.Count != 4 ? SectionShape.Undefined
                : HeightShort.IsDoublesEqual(Height) ? SectionShape.Rect
                : frontTop.IsDoublesEqual(top) ? SectionShape.RectCutBot
                : SectionShape.Undefined;

            var columnHand = columnFacing.CrossProduct(columnNormal);
            CorbelPos = Normal.IsVectorsEqual(columnFacing) ? PositionName.Top
                : Normal.IsVectorsEqual(columnFacing.Negate()) ? PositionName.Bottom
                : Normal.IsVectorsEqual(columnHand) ? PositionName.Right
                : PositionName.Left;
        }

        /// <summary>
        /// The middle of the corbel's face against the column.
        /// </summary>
        public XYZ GetFaceAtColumnCenterPoint()
        {
            var faces = FaceUtils.FindFacesByDirection(Normal.Negate(), Transform.Identity, InstanceSolid.Faces.Cast<Face>().ToList());
            return CurveShapeGenerator.GetMidPointOfFaceBoundBox(faces.OrderBy(x => x.Area).Last());
        }

        /// <summary>
        /// How far the corbel stands out at the given fraction of its height above its bottom at
        /// the column, measured through the middle of its length.
        /// </summary>
        public double GetCorbelInstanceWidthAtParameter(double param)
        {
            var back = GetFaceAtColumnCenterPoint().OffsetPoint(Height * (param - 0.5), FacingDirect);
            return InstanceSolid.IntersectWithCurve(back.GetCurveFromMidPointByDirection(4 * Width, Normal), null).Sum(x => x.Length);
        }
    }
}
