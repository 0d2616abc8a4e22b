/*
 * Extends change tracking with a way to discard pending changes.
 */
namespace SybeMex.Revit.ReinforcementTools.Forms.UI.Tracking
{
    public interface IRevertibleChangeTracking : IChangeTracking
    {
        void RejectChanges();
    }
}
