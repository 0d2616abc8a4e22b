// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Направление с именем.
    /// </summary>
    public enum DirectionName
    {
        /// <summary>
        /// Expression.Undefined
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Expression.Up
        /// </summary>
        Up = 1,

        /// <summary>
        /// Expression.Down
        /// </summary>
        Down = 2,

        /// <summary>
        /// Expression.Left
        /// </summary>
        Left = 3,

        /// <summary>
        /// Expression.Right
        /// </summary>
        Right = 4,

        /// <summary>
        /// Expression.SouthWest
        /// </summary>
        SouthWest = 5,

        /// <summary>
        /// Expression.NorthWest
        /// </summary>
        NorthWest = 6,

        /// <summary>
        /// Expression.NorthEast
        /// </summary>
        NorthEast = 7,

        /// <summary>
        /// Expression.SouthEast
        /// </summary>
        SouthEast = 8
    }
}
