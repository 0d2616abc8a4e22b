using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace SybeMex.Geometry.DataClasses
{
    /// <summary>
    /// A closed loop of curves (an opening or a perimeter) split into its sides by a frame of two
    /// directions, left to right and bottom to top. A loop of straight lines runs counterclockwise
    /// in the frame and starts at its bottom left: bottom curves run left to right, right side
    /// curves upwards, top curves right to left and left side curves downwards. Each curve is on
    /// the side that its outside faces. A loop with arcs has only AllCurves.
    /// </summary>
    public class ProfileCurveModel
    {
        /// <summary>
        /// Every curve of the loop, in loop order.
        /// </summary>
        public List<Curve> AllCurves { get; } = new List<Curve>();

        /// <summary>
        /// The level curves whose outside faces down.
        /// </summary>
        public List<Curve> BottomCurves { get; } = new List<Curve>();

        /// <summary>
        /// The level curves whose outside faces up.
        /// </summary>
        public List<Curve> TopCurves { get; } = new List<Curve>();

        /// <summary>
        /// The curves that are not level and whose outside faces left.
        /// </summary>
        public List<Curve> LeftSideCurves { get; } = new List<Curve>();

        /// <summary>
        /// The curves that are not level and whose outside faces right.
        /// </summary>
        public List<Curve> RightSideCurves { get; } = new List<Curve>();

        /// <summary>
        /// Every curve of the loop in loop order, starting with the first left side curve; AllCurves
        /// as it is when the loop has no left side.
        /// </summary>
        public List<Curve> AllCurvesStartingFromLeftSide
        {
            get
            {
                int start = LeftSideCurves.Count == 0 ? -1 : AllCurves.IndexOf(LeftSideCurves[0]);
                if (start <= 0)
                    return new List<Curve>(AllCurves);

                var curves = new List<Curve>(AllCurves.GetRange(start, AllCurves.Count - start));
                curves.AddRange(AllCurves.GetRange(0, start));
                return curves;
            }
        }
    }
}
