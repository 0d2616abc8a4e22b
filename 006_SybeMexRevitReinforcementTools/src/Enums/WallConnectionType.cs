// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Тип состыковки стен.
    /// </summary>
    public enum WallConnectionType
    {
        /// <summary>
        /// Expression.LOuter
        /// </summary>
        LOuter = 0,

        /// <summary>
        /// Expression.BOuter
        /// </summary>
        BOuter = 1,

        /// <summary>
        /// Expression.LInner
        /// </summary>
        LInner = 2,

        /// <summary>
        /// Expression.BInner
        /// </summary>
        BInner = 3,

        /// <summary>
        /// A wall whose end meets the middle of the host wall.
        /// </summary>
        TStandard = 4
    }
}
