// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Слой с основной арматурой.
    /// </summary>
    public enum MainBarLayer
    {
        /// <summary>
        /// Expression.Internal
        /// </summary>
        Internal = 0,

        /// <summary>
        /// Expression.External
        /// </summary>
        External = 1
    }
}
