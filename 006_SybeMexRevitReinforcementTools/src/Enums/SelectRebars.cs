// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Критерии выбора коллекции арматуры.
    /// </summary>
    public enum SelectRebars
    {
        /// <summary>
        /// Expression.AllInView
        /// </summary>
        AllInView = 0,

        /// <summary>
        /// Expression.BySelectedHosts
        /// </summary>
        BySelectedHosts = 1,

        /// <summary>
        /// Expression.SelectedRebars
        /// </summary>
        SelectedRebars = 2
    }
}
