using System.Linq;
using System.Windows.Input;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common
{
    /// <summary>
    /// Edits the item list of one side. Every change is applied to both Model.Items and the
    /// view-model list so the two stay aligned index by index.
    /// </summary>
    public abstract class SideItemsSettingsVM<TItem, TItemVM> : ModelWrapperSimple<SideSettings<TItem>>
        where TItem : new()
    {
        protected readonly OwnerProperty _owner;
        private ObservableCollectionEx<TItemVM> _items;
        private ICommand _newItemCommand;
        private ICommand _removeItemCommand;
        private ICommand _moveItemUpCommand;
        private ICommand _moveItemDownCommand;

        protected SideItemsSettingsVM(SideSettings<TItem> model, OwnerProperty owner)
            : base(model)
        {
            _owner = owner;
        }

        /// <summary>
        /// Rebuilt from the model when the cache is empty or the counts differ, which drops the
        /// selection held on the old wrappers.
        /// </summary>
        public ObservableCollectionEx<TItemVM> Items
        {
            get
            {
                if (_items == null || _items.Count != Model.Items.Count)
                {
                    _items = new ObservableCollectionEx<TItemVM>();
                    foreach (var item in Model.Items)
                    {
                        _items.Add(CreateItemVM(item));
                    }
                }

                return _items;
            }
            set => SetProperty(ref _items, value);
        }

        public ICommand NewItemCommand => _newItemCommand ?? (_newItemCommand = new RelayCommandWithRS(param => AddNewItem()));

        public ICommand RemoveItemCommand => _removeItemCommand ?? (_removeItemCommand = new RelayCommandWithRS(param => RemoveItem(), param => CanRemoveItem()));

        public ICommand MoveItemUpCommand => _moveItemUpCommand ?? (_moveItemUpCommand = new RelayCommandWithRS(param => MoveItemUp(), param => CanMoveItemUp()));

        public ICommand MoveItemDownCommand => _moveItemDownCommand ?? (_moveItemDownCommand = new RelayCommandWithRS(param => MoveItemDown(), param => CanMoveItemDown()));

        protected abstract TItemVM CreateItemVM(TItem item);

        protected abstract bool IsSelectedInUi(TItemVM item);

        /// <summary>
        /// Copies the source's fields into the target; a bar type is copied as a new PersistModel.
        /// </summary>
        protected abstract void CopyItem(TItemVM source, TItem target);

        /// <summary>
        /// Appends the item to the model list and its wrapper to the view-model list.
        /// </summary>
        protected void AddItem(TItem item)
        {
            Model.Items.Add(item);
            _items.Add(CreateItemVM(item));
        }

        private bool CanRemoveItem()
        {
            return IsAnyItemSelected() && Items.Count > 0;
        }

        private bool CanMoveItemUp()
        {
            return GetSelectedItemIndex() > 0;
        }

        private bool CanMoveItemDown()
        {
            return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
        }

        /// <summary>
        /// A new item copies the selected item, or the last one when nothing is selected; an empty
        /// list gets a default item.
        /// </summary>
        private void AddNewItem()
        {
            var item = new TItem();
            if (Items.Count > 0)
            {
                int index = GetSelectedItemIndex();
                CopyItem(index != -1 ? _items[index] : _items.Last(), item);
            }

            AddItem(item);
        }

        private void RemoveItem()
        {
            int index = GetSelectedItemIndex();
            if (index != -1)
            {
                Model.Items.RemoveAt(index);
                _items.RemoveAt(index);
            }
        }

        private void MoveItemUp()
        {
            if (CanMoveItemUp())
            {
                int index = GetSelectedItemIndex();
                Items.Move(index, index - 1);
                var item = Model.Items[index];
                Model.Items.RemoveAt(index);
                Model.Items.Insert(index - 1, item);
            }
        }

        private void MoveItemDown()
        {
            if (CanMoveItemDown())
            {
                int index = GetSelectedItemIndex();
                Items.Move(index, index + 1);
                var item = Model.Items[index];
                Model.Items.RemoveAt(index);
                Model.Items.Insert(index + 1, item);
            }
        }

        private bool IsAnyItemSelected()
        {
            return GetSelectedItemIndex() != -1;
        }

        /// <summary>
        /// The first item flagged as selected in the UI, or -1.
        /// </summary>
        private int GetSelectedItemIndex()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (IsSelectedInUi(Items[i]))
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
