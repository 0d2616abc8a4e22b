/*
 * Bundles a Revit split curve with six direction vectors, derived from three input axes by pairing
 * each axis with its negation.
 */
using Autodesk.Revit.DB;

using SybeMex.GeometryAnalyzer.ValueObjects;

namespace SybeMex.SplitExtentions.Providers.MainSplitLineAndDirsByOrientation
{
    public class SplitLineAndDirs
    {
        public Curve SplitCurve { get; private set; }

        public PositionVectors  PV { get; private set; }

        public SplitLineAndDirs(Curve splitCurve, XYZ bottomToTop, XYZ leftToRight, XYZ normal)
        {
            this.SplitCurve = splitCurve;

            // A null axis leaves both of its opposite slots null because of ?.; for example,
            // leftToRight (1,0,0) gives Right (1,0,0) and Left (-1,0,0).
            this.PV = new PositionVectors
            {
                Left = leftToRight?.Negate(),
                Right = leftToRight,
                Bottom = bottomToTop?.Negate(),
                Top = bottomToTop,
                Back = normal?.Negate(),
                Front = normal,
            };
        }
    }
}
