// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Тип элемента, к которому применяются параметры арматуровки элемента.
    /// </summary>
    public enum ToolType
    {
        /// <summary>
        /// Expression.WallReinforcement
        /// </summary>
        WallReinforcement = 0,

        /// <summary>
        /// Expression.BeamReinforcement
        /// </summary>
        BeamReinforcement = 1,

        /// <summary>
        /// Expression.ColumnReinforcement
        /// </summary>
        ColumnReinforcement = 2
    }
}
