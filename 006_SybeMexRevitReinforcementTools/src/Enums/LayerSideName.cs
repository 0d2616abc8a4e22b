using SybeMex.Revit.WPFStyles.Attributes;

// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Сторона слоя.
    /// </summary>
    public enum LayerSideName
    {
        /// <summary>
        /// Expression.Undefined
        /// </summary>
        [LocalizationKey("globalCaptionUndefined", "Undefined")]
        Undefined = 0,

        /// <summary>
        /// Expression.External
        /// </summary>
        [LocalizationKey("globalCaptionExternal", "External")]
        External = 1,

        /// <summary>
        /// Expression.Internal
        /// </summary>
        [LocalizationKey("globalCaptionInternal", "Internal")]
        Internal = 2,

        /// <summary>
        /// Expression.Center
        /// </summary>
        [LocalizationKey("globalCaptionCenter", "Center")]
        Center = 3,

        /// <summary>
        /// Expression.Default
        /// </summary>
        [LocalizationKey("globalCaptionDefault", "Default")]
        Default = 4
    }
}
