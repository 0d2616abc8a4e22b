// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Действия над арматурой.
    /// </summary>
    public enum RebarAction
    {
        /// <summary>
        /// Expression.Выбрать
        /// </summary>
        Select = 0,

        /// <summary>
        /// Expression.Скрыть
        /// </summary>
        Hide = 1,

        /// <summary>
        /// Expression.Изолировать
        /// </summary>
        Isolate = 2
    }
}
