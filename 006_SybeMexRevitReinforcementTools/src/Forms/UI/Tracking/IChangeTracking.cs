namespace SybeMex.Revit.ReinforcementTools.Forms.UI.Tracking
{
    /// <summary>
    /// Дает возможность отслеживать изменения состояния.
    /// </summary>
    public interface IChangeTracking
    {
        /// <summary>
        /// Элемент содержит наборе отслеживаемые изменения.
        /// </summary>
        bool HasChanges { get; }

        /// <summary>
        /// Отображая принятие отслеживаемых изменений, сбрасывает
        /// HasChange, помечая элемент как неизмененный.
        /// </summary>
        void AcceptChanges();
    }
}
