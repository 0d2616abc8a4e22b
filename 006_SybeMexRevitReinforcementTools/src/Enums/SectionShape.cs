using SybeMex.Revit.WPFStyles.Attributes;

// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Тип сечения арматурного стержня.
    /// </summary>
    public enum SectionShape
    {
        /// <summary>
        /// Expression.Undefined
        /// </summary>
        [LocalizationKey("globalCaptionUndefined", "Undefined.")]
        Undefined = 0,

        /// <summary>
        /// Expression.Rect
        /// </summary>
        [LocalizationKey("globalCaptionRect", "Rectangle.")]
        Rect = 1,

        /// <summary>
        /// Expression.Round
        /// </summary>
        [LocalizationKey("globalCaptionRound", "Round.")]
        Round = 2,

        /// <summary>
        /// Expression.LLeft
        /// </summary>
        [LocalizationKey("globalCaptionLLeft", "L-Shape mirrored.")]
        LLeft = 3,

        /// <summary>
        /// Expression.LLeft180
        /// </summary>
        [LocalizationKey("globalCaptionLLeft180", "L-Shape mirrored 180.")]
        LLeft180 = 4,

        /// <summary>
        /// Expression.LRight
        /// </summary>
        [LocalizationKey("globalCaptionLRight", "L-Shape.")]
        LRight = 5,

        /// <summary>
        /// Expression.LRight180
        /// </summary>
        [LocalizationKey("globalCaptionLRight180", "L-Shape 180.")]
        LRight180 = 6,

        /// <summary>
        /// Expression.TSym
        /// </summary>
        [LocalizationKey("globalCaptionTSym", "Horizontal.")]
        TSym = 7,

        /// <summary>
        /// Expression.TSym90
        /// </summary>
        [LocalizationKey("xxxNotSet", "TSym90")]
        TSym90 = 8,

        /// <summary>
        /// Expression.TInvertSym
        /// </summary>
        [LocalizationKey("globalCaptionTInvertSym", "T Invert Sym.")]
        TInvertSym = 9,

        /// <summary>
        /// Expression.TInvertSym90
        /// </summary>
        [LocalizationKey("xxxNotSet", "TInvertSym90")]
        TInvertSym90 = 10,

        /// <summary>
        /// Expression.TNonSym
        /// </summary>
        [LocalizationKey("xxxNotSet", "TNonSym")]
        TNonSym = 11,

        /// <summary>
        /// Expression.TNonSym90
        /// </summary>
        [LocalizationKey("xxxNotSet", "TNonSym90")]
        TNonSym90 = 12,

        /// <summary>
        /// Expression.TInvertNonSym
        /// </summary>
        [LocalizationKey("xxxNotSet", "TInvertNonSym")]
        TInvertNonSym = 13,

        /// <summary>
        /// Expression.TInvertNonSym90
        /// </summary>
        [LocalizationKey("xxxNotSet", "TInvertNonSym90")]
        TInvertNonSym90 = 14,

        /// <summary>
        /// Expression.RectCutBot
        /// </summary>
        [LocalizationKey("xxxNotSet", "RectCutBot")]
        RectCutBot = 15,

        /// <summary>
        /// Expression.RectCutTop
        /// </summary>
        [LocalizationKey("xxxNotSet", "RectCutTop")]
        RectCutTop = 16
    }
}
