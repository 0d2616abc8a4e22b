using Autodesk.Revit.DB;

namespace SybeMex.ElementUtils.PartUtilities
{
    public static class PartUtilities
    {
        /// <summary>
        /// The thickness of the layer that the part was made from.
        /// </summary>
        public static double GetPartThickness(Part part) => part.LookupParameter("Thickness")?.AsDouble() ?? 0;

        /// <summary>
        /// The length of the part along its host's location line.
        /// </summary>
        public static double GetPartLength(Part part) => part.GetParentHostObject().GetLocationCurveCurve()?.Length ?? 0;
    }
}
