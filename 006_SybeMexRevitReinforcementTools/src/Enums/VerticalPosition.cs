using SybeMex.Revit.WPFStyles.Attributes;

// ReSharper disable once IdentifierTypo
// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Вертикальное положение.
    /// </summary>
    public enum VerticalPosition
    {
        /// <summary>
        /// Expression.BottomStirrup
        /// </summary>
        [LocalizationKey("globalCaptionBotStirrup", "Bottom Stirrup")]
        BottomStirrup = 0,

        /// <summary>
        /// Expression.BottomCover
        /// </summary>
        [LocalizationKey("globalCaptionBotCoverStirrup", "Bottom Cover")]
        BottomCover = 1,

        /// <summary>
        /// Expression.TopStirrup
        /// </summary>
        [LocalizationKey("globalCaptionTopStirrup", "Top Stirrup")]
        TopStirrup = 2,

        /// <summary>
        /// Expression.TopCover
        /// </summary>
        [LocalizationKey("globalCaptionTopCoverStirrup", "Top Cover")]
        TopCover = 3,

        /// <summary>
        /// Expression.Center
        /// </summary>
        [LocalizationKey("globalCaptionCenterStirrup", "Center")]
        Center = 4,

        /// <summary>
        /// Expression.SeatTopStirrup
        /// </summary>
        [LocalizationKey("globalCaptionSeatTopStirrup", "Seat Top Stirrup")]
        SeatTopStirrup = 5,

        /// <summary>
        /// Expression.SeatTopCover
        /// </summary>
        [LocalizationKey("globalCaptionSeatTopCover", "Seat Top Cover")]
        SeatTopCover = 6,

        [LocalizationKey("labelNone", "None")]
        None = 7
    }
}
