// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Часть кривой с именем.
    /// </summary>
    public enum CurvePartName
    {
        /// <summary>
        /// Expression.Undefined
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Expression.Start
        /// </summary>
        Start = 1,

        /// <summary>
        /// Expression.End
        /// </summary>
        End = 2
    }
}
