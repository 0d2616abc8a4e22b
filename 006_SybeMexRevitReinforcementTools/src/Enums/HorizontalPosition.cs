using SybeMex.Revit.WPFStyles.Attributes;

// ReSharper disable once IdentifierTypo
// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Горизонтальное положение.
    /// </summary>
    public enum HorizontalPosition
    {
        /// <summary>
        /// Expression.From Left.
        /// </summary>
        [LocalizationKey("labelFromLeft", "From Left.")]
        FromLeft = 0,

        /// <summary>
        /// Expression.From Right.
        /// </summary>
        [LocalizationKey("labelFromRight", "From Right.")]
        FromRight = 1,

        /// <summary>
        /// Expression.From Center.
        /// </summary>
        [LocalizationKey("labelFromCenter", "From Center.")]
        FromCenter = 2,

        /// <summary>
        /// Expression.From Left By Top.
        /// </summary>
        [LocalizationKey("labelFromLeftByTop", "From Left By Top.")]
        FromLeftByTop = 3
    }
}
