using SybeMex.Revit.WPFStyles.Attributes;

// ReSharper disable once IdentifierTypo
// ReSharper disable once CheckNamespace

namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Тип шага арагубровки.
    /// </summary>
    public enum BarLayoutType
    {
        /// <summary>
        /// Expression.One Step.
        /// </summary>
        [LocalizationKey("labelOneStep", "One Step.")]
        OneStep = 0,

        /// <summary>
        /// Expression.Each 3 steps.
        /// </summary>
        [LocalizationKey("labelThreeSteps", "Three Steps.")]
        ThreeSteps = 1,

        /// <summary>
        /// Expression.One Bar.
        /// </summary>
        [LocalizationKey("labelOneBar", "One Bar.")]
        OneBar = 2
    }
}
