using SybeMex.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;
// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Направление основной арматуры.
    /// </summary>
    public enum MajorRebar
    {
        /// <summary>
        /// Expression.Vertical
        /// </summary>
        [Localized("globalCaptionVertical", "Vertical.")]
        Vertical = 0,
        /// <summary>
        /// Expression.Horizontal
        /// </summary>
        [Localized("globalCaptionHorizontal", "Horizontal.")]
        Horizontal = 1
    }
}
