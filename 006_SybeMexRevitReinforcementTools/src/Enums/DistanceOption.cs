// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Вид расстояния.
    /// </summary>
    public enum DistanceOption
    {
        /// <summary>
        /// Расстояние на первом шаге арматуровки.
        /// </summary> 
        DistanceFirst = 0,

        /// <summary>
        /// Расстояние на последнем шаге арматуровки.
        /// </summary>
        DistanceLast = 1,

        /// <summary>
        /// Расстояние на первом и последнем шагах арматуровки.
        /// </summary>
        DistanceBoth = 2,

        /// <summary>
        /// Равномерное распределение.
        /// </summary>
        DistanceEqual = 3
    }
}
