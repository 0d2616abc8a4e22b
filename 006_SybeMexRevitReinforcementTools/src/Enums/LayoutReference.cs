// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Расчет расположения.
    /// </summary>
    public enum LayoutReference
    {
        /// <summary>
        /// Expression.EdgeRebar
        /// </summary>
        EdgeRebar = 0,

        /// <summary>
        /// Expression.DoorEdge
        /// </summary>
        DoorEdge = 1
    }
}
