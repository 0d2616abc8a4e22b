// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Наличие анкеровки для граней контура.
    /// </summary>
    public enum EdgeCurveName
    {
        /// <summary>
        /// Экспресион.Обе анкеровки
        /// </summary>
        AncBoth = 0,

        /// <summary>
        /// Экспресион.С анкеровкой в начале
        /// </summary>
        AncStart = 1,

        /// <summary>
        /// Экспресион.С анкеровкой в конце
        /// </summary>
        AncEnd = 2,

        /// <summary>
        /// Экспресион.Без анкеровки
        /// </summary>
        NoAnc = 3
    }
}
