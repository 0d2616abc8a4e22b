using SybeMex.Revit.WPFStyles.Attributes;

// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Тип засчет отверстия.
    /// </summary>
    public enum ExtensionName
    {
        /// <summary>
        /// Expression.Extension
        /// </summary>
        [LocalizationKey("globalCaptionExtension", "Extension")]
        Extension = 0,

        /// <summary>
        /// Expression.To the Bottom
        /// </summary>
        [LocalizationKey("globalCaptionToBottom", "To the Bottom")]
        ToBottom = 1,

        /// <summary>
        /// Expression.To the Top
        /// </summary>
        [LocalizationKey("globalCaptionToTop", "To the Top")]
        ToTop = 2,

        /// <summary>
        /// Expression.To the Left
        /// </summary>
        [LocalizationKey("globalCaptionToLeft", "To the Left")]
        ToLeft = 3,

        /// <summary>
        /// Expression.To the Right
        /// </summary>
        [LocalizationKey("globalCaptionToRight", "To the Right")]
        ToRight = 4,

        /// <summary>
        /// Expression.Top to Bottom
        /// </summary>
        [LocalizationKey("globalCaptionTopToBottom", "Top to Bottom")]
        TopToBottom = 5,

        /// <summary>
        /// Expression.Left to Right
        /// </summary>
        [LocalizationKey("globalCaptionLeftToRight", "Left to Right")]
        LeftToRight = 6
    }
}
