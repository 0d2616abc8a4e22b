using SybeMex.Revit.WPFStyles.Attributes;

// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Позиция ряда.
    /// </summary>
    public enum RowPosition
    {
        /// <summary>
        /// Expression.None.
        /// </summary>
        [LocalizationKey("labelNone", "None")]
        None = 0,

        /// <summary>
        /// Expression.Top.
        /// </summary>
        [LocalizationKey("globalCaptionTop", "Top", "1")]
        Top1 = 1,

        /// <summary>
        /// Expression.Top.
        /// </summary>
        [LocalizationKey("globalCaptionTop", "Top", "2")]
        Top2 = 2,

        /// <summary>
        /// Expression.Top.
        /// </summary>
        [LocalizationKey("globalCaptionTop", "Top", "3")]
        Top3 = 3,

        /// <summary>
        /// Expression.Bottom.
        /// </summary>
        [LocalizationKey("globalCaptionBot", "Bottom", "1")]
        Bot1 = 4,

        /// <summary>
        /// Expression.Bottom.
        /// </summary>
        [LocalizationKey("globalCaptionBot", "Bottom", "2")]
        Bot2 = 5,

        /// <summary>
        /// Expression.Bottom.
        /// </summary>
        [LocalizationKey("globalCaptionBot", "Bottom", "3")]
        Bot3 = 6,

        /// <summary>
        /// Expression.Center.
        /// </summary>
        [LocalizationKey("globalCaptionCenter", "Center", "1")]
        Center = 7,

        /// <summary>
        /// Expression.Center2.
        /// </summary>
        [LocalizationKey("globalCaptionCenter", "Center", "2")]
        Center2 = 8,

        /// <summary>
        /// Expression.Center3.
        /// </summary>
        [LocalizationKey("globalCaptionCenter", "Center", "3")]
        Center3 = 9,

        /// <summary>
        /// Expression.Center4.
        /// </summary>
        [LocalizationKey("globalCaptionCenter", "Center", "4")]
        Center4 = 10,

        /// <summary>
        /// Expression.SeatTop.
        /// </summary>
        [LocalizationKey("globalCaptionSeatTop", "Seat Top", "1")]
        SeatTop1 = 11,

        /// <summary>
        /// Expression.SeatTop.
        /// </summary>
        [LocalizationKey("globalCaptionSeatTop", "Seat Top", "2")]
        SeatTop2 = 12,

        /// <summary>
        /// Expression.SeatTop.
        /// </summary>
        [LocalizationKey("globalCaptionSeatTop", "Seat Top", "3")]
        SeatTop3 = 13,

        /// <summary>
        /// Expression.TopProtrusion.
        /// </summary>
        [LocalizationKey("globalCaptionTopCut", "Top Protrusion")]
        TopProtrusion = 14,

        /// <summary>
        /// Expression.BotProtrusion.
        /// </summary>
        [LocalizationKey("globalCaptionBotCut", "Bottom Protrusion")]
        BotProtrusion = 15,

        /// <summary>
        /// Expression.Bar1.
        /// </summary>
        [LocalizationKey("globalCaptionBar", "Bar", "1")]
        Bar1 = 16,

        /// <summary>
        /// Expression.Bar2.
        /// </summary>
        [LocalizationKey("globalCaptionBar", "Bar", "2")]
        Bar2 = 17,

        /// <summary>
        /// Expression.Bar3.
        /// </summary>
        [LocalizationKey("globalCaptionBar", "Bar", "3")]
        Bar3 = 18,

        /// <summary>
        /// Expression.Bar4.
        /// </summary>
        [LocalizationKey("globalCaptionBar", "Bar", "4")]
        Bar4 = 19,

        /// <summary>
        /// Expression.Bar5.
        /// </summary>
        [LocalizationKey("globalCaptionBar", "Bar", "5")]
        Bar5 = 20,

        /// <summary>
        /// Expression.Bar6.
        /// </summary>
        [LocalizationKey("globalCaptionBar", "Bar", "6")]
        Bar6 = 21,

        /// <summary>
        /// Expression.Bar7.
        /// </summary>
        [LocalizationKey("globalCaptionBar", "Bar", "7")]
        Bar7 = 22,

        /// <summary>
        /// Expression.Bar8.
        /// </summary>
        [LocalizationKey("globalCaptionBar", "Bar", "8")]
        Bar8 = 23,

        /// <summary>
        /// Expression.Bar9.
        /// </summary>
        [LocalizationKey("globalCaptionBar", "Bar", "9")]
        Bar9 = 24,

        /// <summary>
        /// A row that only sets a distance and carries no bar.
        /// </summary>
        [LocalizationKey("globalCaptionDistance", "Distance")]
        Distance = 25
    }
}
