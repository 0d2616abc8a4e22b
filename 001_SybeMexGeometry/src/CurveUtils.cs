using Autodesk.Revit.DB;

namespace SybeMex.Geometry
{
    public static class CurveUtils
    {
        public static XYZ GetEndPoint(Curve curve, int index) => curve.GetEndPoint(index);
    }
}
