namespace SybeMex.CommonControls.UI.TreeConfiguration.Classes.Interfaces
{
    /// <summary>
    /// One tab of a tree node: its caption, the key of the template that shows it, and the object
    /// that template edits.
    /// </summary>
    public interface ITreeViewTabProvider
    {
        string DisplayName { get; }

        string TAG { get; }

        object Data { get; }
    }
}
