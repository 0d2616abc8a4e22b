using SybeMex.Revit.WPFStyles.Attributes;

// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Положение с именем.
    /// </summary>
    public enum PositionName
    {
        /// <summary>
        /// Expression.Undefined
        /// </summary>
        [LocalizationKey("globalCaptionUndefined", "Undefined")]
        Undefined = 0,

        /// <summary>
        /// Expression.Bottom
        /// </summary>
        [LocalizationKey("globalCaptionBottom", "Bottom")]
        Bottom = 1,

        /// <summary>
        /// Expression.Top
        /// </summary>
        [LocalizationKey("globalCaptionTop", "Top")]
        Top = 2,

        /// <summary>
        /// Expression.Left
        /// </summary>
        [LocalizationKey("globalCaptionLeft", "Left")]
        Left = 3,

        /// <summary>
        /// Expression.Right
        /// </summary>
        [LocalizationKey("globalCaptionRight", "Right")]
        Right = 4,

        /// <summary>
        /// Expression.BottomLeft
        /// </summary>
        [LocalizationKey("globalCaptionBottomLeft", "BottomLeft")]
        BottomLeft = 5,

        /// <summary>
        /// Expression.TopLeft
        /// </summary>
        [LocalizationKey("globalCaptionTopLeft", "TopLeft")]
        TopLeft = 6,

        /// <summary>
        /// Expression.TopRight
        /// </summary>
        [LocalizationKey("globalCaptionTopRight", "TopRight")]
        TopRight = 7,

        /// <summary>
        /// Expression.BottomRight
        /// </summary>
        [LocalizationKey("globalCaptionBottomRight", "BottomRight")]
        BottomRight = 8,

        /// <summary>
        /// Expression.LeftBottom
        /// </summary>
        [LocalizationKey("globalCaptionLeftBottom", "LeftBottom")]
        LeftBottom = 9,

        /// <summary>
        /// Expression.LeftTop
        /// </summary>
        [LocalizationKey("globalCaptionLeftTop", "LeftTop")]
        LeftTop = 10,

        /// <summary>
        /// Expression.RightBottom
        /// </summary>
        [LocalizationKey("globalCaptionRightBottom", "RightBottom")]
        RightBottom = 11,

        /// <summary>
        /// Expression.RightTop
        /// </summary>
        [LocalizationKey("globalCaptionRightTop", "RightTop")]
        RightTop = 12,

        /// <summary>
        /// Expression.Top&Bottom
        /// </summary>
        [LocalizationKey("globalCaptionTopBottom", "Top & Bottom")]
        TopAndBottom = 13,

        /// <summary>
        /// Expression.Left&Right
        /// </summary>
        [LocalizationKey("globalCaptionLeftAndRight", "Left & Right")]
        LeftAndRight = 14,

        /// <summary>
        /// Expression.Arc
        /// </summary>
        [LocalizationKey("globalCaptionArc", "Arc")]
        Arc = 15,

        /// <summary>
        /// Expression.Start
        /// </summary>
        [LocalizationKey("globalCaptionStart", "Start")]
        Start = 16,

        /// <summary>
        /// Expression.End
        /// </summary>
        [LocalizationKey("globalCaptionEnd", "End")]
        End = 17,

        /// <summary>
        /// Expression.Start&End
        /// </summary>
        [LocalizationKey("globalCaptionStartAndEnd", "Start & End")]
        StartAndEnd = 18
    }
}
