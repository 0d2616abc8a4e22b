// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Тип арматуры.
    /// </summary>
    public enum ReinforcementType
    {
        /// <summary>
        /// Expression.Undefined
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Expression.Edge
        /// </summary>
        Edge = 1,

        /// <summary>
        /// Expression.Diagonal
        /// </summary>
        Diagonal = 2,

        /// <summary>
        /// Expression.Main
        /// </summary>
        Main = 3,

        /// <summary>
        /// Expression.UStirrup
        /// </summary>
        UStirrup = 4,

        /// <summary>
        /// Expression.Stirrup
        /// </summary>
        Stirrup = 5
    }
}
