using SybeMex.Revit.WPFStyles.Attributes;

// ReSharper disable StringLiteralTypo
// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Форма стержня.
    /// </summary>
    public enum BarShape
    {
        /// <summary>
        /// Expression.O-Shape
        /// </summary>
        [LocalizationKey("labelOShape", "O-Shape")]
        OShape = 0,

        /// <summary>
        /// Expression.U-Shape
        /// </summary>
        [LocalizationKey("labelUShape", "U-Shape")]
        UShape = 1,

        /// <summary>
        /// Expression.U-Shape 90
        /// </summary>
        [LocalizationKey("labelUShape90", "U-Shape 90")]
        UShape90 = 2,

        /// <summary>
        /// Expression.U-Shape Inverted
        /// </summary>
        [LocalizationKey("labelUShapeInverted", "U-Shape Inverted")]
        UShapeInverted = 3,

        /// <summary>
        /// Expression.I-Shape
        /// </summary>
        [LocalizationKey("labelIShape", "I-Shape")]
        IShape = 4,

        /// <summary>
        /// Expression.I-Shape 90
        /// </summary>
        [LocalizationKey("labelIShape90", "I-Shape 90")]
        IShape90 = 5,

        /// <summary>
        /// Expression.L-Shape
        /// </summary>
        [LocalizationKey("labelLShape", "L-Shape")]
        LShape = 6,

        /// <summary>
        /// Expression.L-Shape CW
        /// </summary>
        [LocalizationKey("labelLShapeCW", "L-Shape CW")]
        LShapeCW = 7,

        /// <summary>
        /// Expression.L-Shape CCW
        /// </summary>
        [LocalizationKey("labelLShapeCCW", "L-Shape CCW")]
        LShapeCCW = 8,

        /// <summary>
        /// Expression.Straight
        /// </summary>
        [LocalizationKey("labelStraight", "Straight")]
        Straight = 9,

        /// <summary>
        /// Expression.Type-1
        /// </summary>
        [LocalizationKey("labelType1", "Type-1")]
        Type1 = 10,

        /// <summary>
        /// Expression.Type-2
        /// </summary>
        [LocalizationKey("labelType2", "Type-2")]
        Type2 = 11
    }
}
