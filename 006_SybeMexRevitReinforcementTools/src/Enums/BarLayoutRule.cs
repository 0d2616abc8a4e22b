using SybeMex.Revit.WPFStyles.Attributes;

// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Способ расположения стержней.
    /// </summary>
    public enum BarLayoutRule
    {
        /// <summary>
        /// Expression.Equal spacing
        /// </summary>
        [LocalizationKey("globalCaptionEqualSpacing", "Equal spacing")]
        EqualSpacing = 0,

        /// <summary>
        /// Expression.Manual
        /// </summary>
        [LocalizationKey("globalCaptionManual", "Manual")]
        Manual = 1,

        /// <summary>
        ///   Expression .At start
        /// </summary>
        [LocalizationKey("globalCaptionAtStart", "Bottom")]
        Start = 2,

        /// <summary>
        /// Expression .At end
        /// </summary>
        [LocalizationKey("globalCaptionAtEnd", "Top")]
        End = 3,

        /// <summary>
        /// Expression .At start and end
        /// </summary>
        [LocalizationKey("globalCaptionAtStartAtEnd", "BottomTop")]
        StartEnd = 4
    }
}
