using System.Windows.Input;
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Revit.WPFStyles.EventsHandlers.WeakAction;

namespace SybeMex.CommonControls.UI.TreeConfiguration.Classes
{
    /// <summary>
    /// A tab that the user may repeat or drop: its Add command asks its owner to add a tab like it,
    /// its Remove command asks the owner to remove it. The owner is held weakly.
    /// </summary>
    public class TreeViewTabProviderWithAddRemove : TreeViewTabProviderBase
    {
        private readonly WeakAction<TreeViewTabProviderWithAddRemove> _addTabAction;
        private readonly WeakAction<TreeViewTabProviderWithAddRemove> _removeTabAction;

        public TreeViewTabProviderWithAddRemove(WeakAction<TreeViewTabProviderWithAddRemove> addTabAction, WeakAction<TreeViewTabProviderWithAddRemove> removeTabAction)
        {
            _addTabAction = addTabAction;
            _removeTabAction = removeTabAction;
        }

        public ICommand AddCommand => new RelayCommandWithRS(x => _addTabAction?.Execute(this));

        public ICommand RemoveCommand => new RelayCommandWithRS(x => _removeTabAction?.Execute(this));
    }
}
