// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Способ выбора арматуровки.
    /// </summary>
    public enum SelectRebarsByLayout
    {
        /// <summary>
        /// Expression.Один шаг арматуровки
        /// </summary>
        Single = 0,

        /// <summary>
        /// Expression.Другие шаги
        /// </summary>
        Other = 1
    }
}
