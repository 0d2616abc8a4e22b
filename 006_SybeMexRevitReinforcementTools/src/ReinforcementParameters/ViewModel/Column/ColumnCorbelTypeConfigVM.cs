/*
 * Edits one corbel type entry, which is an ordered list of corbel bar items. Each item is wrapped
 * in a ColumnCorbelItemInConfigVM tagged with OwnerProperty.ColumnCorbel. The model's Items list
 * is the source, and the wrapper collection is rebuilt from it when the counts differ. Add, remove
 * and move commands act on the item selected in the UI and change the model and the wrappers at
 * the same index, which keeps both lists in the same order. IsSelectedInUi lets the parent
 * ColumnCorbelBarConfigVM find which type entry is selected.
 */
using SybeMex.Common.Model;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SybeMex.Revit.WPFStyles.ObservableCollections;
using System.Windows.Input;
using SybeMex.Revit.WPFStyles.Base;
using System;
using SybeMex.Revit.ReinforcementTools.Services;
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using System.Linq;
using System.Runtime.Remoting.Contexts;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using System.Windows;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column
{
    public class ColumnCorbelTypeConfigVM : ModelWrapperSimple<ColumnCorbelTypeConfig>
    {
        public ColumnCorbelTypeConfigVM(ColumnCorbelTypeConfig model) : base(model)
        {
        }

        public DisplayModel CorbelType
        {
            get
            {
                // Returns a new DisplayModel on each read, so comparisons against it must use Id
                // and Name, not the reference.
                return new DisplayModel() { Id = Model.CorbelType.Id, Name = Model.CorbelType.Name };
            }
        }

        private ObservableCollectionEx<ColumnCorbelItemInConfigVM> _items = new ObservableCollectionEx<ColumnCorbelItemInConfigVM>();
        public ObservableCollectionEx<ColumnCorbelItemInConfigVM> Items
        {
            get
            {
                // Rebuilds all wrappers when the counts differ. After AddNewItem grows the model,
                // the "Items" notification leads here and produces the new wrapper. Rebuilt
                // wrappers start with no selection.
                if (_items.Count == 0 || _items.Count != Model.Items.Count)
                {
                    _items.Clear();
                    foreach (var item in Model.Items)
                    {
                        _items.Add(new ColumnCorbelItemInConfigVM(item, OwnerProperty.ColumnCorbel));
                    }
                }
                return _items;
            }
            set { SetProperty(ref _items, value); }
        }

        private ICommand _newItemCommand;
        private ICommand _removeItemCommand;
        private ICommand _moveItemUpCommand;
        private ICommand _moveItemDownCommand;

        public ICommand NewItemCommand
        {
            get
            {
                return _newItemCommand ?? (_newItemCommand = new RelayCommandWithRS(
                        param => AddNewItem()));
            }
        }

        public ICommand RemoveItemCommand
        {
            get
            {
                return _removeItemCommand ?? (_removeItemCommand = new RelayCommandWithRS(
                        param => RemoveItem(),
                        param => CanRemoveItem()));
            }
        }

        public ICommand MoveItemUpCommand
        {
            get
            {
                return _moveItemUpCommand ?? (_moveItemUpCommand = new RelayCommandWithRS(
                        param => MoveItemUp(),
                        param => CanMoveItemUp()));
            }
        }

        public ICommand MoveItemDownCommand
        {
            get
            {
                return _moveItemDownCommand ?? (_moveItemDownCommand = new RelayCommandWithRS(
                        param => MoveItemDown(),
                        param => CanMoveItemDown()));
            }
        }

        private bool CanRemoveItem()
        {
            return IsAnyItemSelected() && Items.Count > 0;
        }

        private bool CanMoveItemUp()
        {
            // False for -1 (nothing selected) and for 0 (already the first item).
            return GetSelectedItemIndex() > 0;
        }

        private bool CanMoveItemDown()
        {
            // Requires a selection that is not the last row, so index + 1 stays in range.
            return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
        }

        private void AddNewItem()
        {
            var item = new ColumnCorbelItemInConfig();
            // With no items, the new item keeps the ColumnCorbelItemInConfig defaults. Otherwise
            // it copies the selected item's settings, or the last item's settings when nothing is
            // selected.
            if (Items.Count > 0)
            {

                var index = GetSelectedItemIndex();
                var srcItem = index != -1 ? Items[index] : Items.Last();
                item.RowPos = srcItem.RowPos;
                // Bar and hook type references are copied into new PersistModel instances, so the
                // new item does not share them with its source.
                item.RebarBarType = new PersistModel() { Id = srcItem.RebarBarType.Id, Name = srcItem.RebarBarType.Name };
                item.Count = srcItem.Count;
                item.Spacing = srcItem.Spacing;
                item.FOffset = srcItem.FOffset;
                item.BOffset = srcItem.BOffset;
                item.ROffset = srcItem.ROffset;
                item.LOffset = srcItem.LOffset;
                item.StartOffset = srcItem.StartOffset;
                item.EndOffset = srcItem.EndOffset;
                item.L1 = srcItem.L1;
                item.L2 = srcItem.L2;
                item.StartHookType = new PersistModel() { Id = srcItem.StartHookType.Id, Name = srcItem.StartHookType.Name };
                item.EndHookType = new PersistModel() { Id = srcItem.EndHookType.Id, Name = srcItem.EndHookType.Name };
            }
            Model.Items.Add(item);
            // Triggers the rebuild in the Items getter, because the model now holds one more item
            // than the wrappers.
            this.OnPropertyChanged("Items");
        }

        private void RemoveItem()
        {
            var selectedItemIndex = GetSelectedItemIndex();
            if (selectedItemIndex != -1)
            {
                // The wrapper is removed first, then the model item at the same index. Removing
                // the model item first would make the Items getter see mismatched counts and
                // rebuild before this removal.
                Items.RemoveAt(selectedItemIndex);
                Model.Items.RemoveAt(selectedItemIndex);
            }
        }

        private void MoveItemUp()
        {
            if (CanMoveItemUp())
            {
                var index = GetSelectedItemIndex();
                // The wrapper instance moves together with its selection, and the model list is
                // then reordered to match. Example: moving up selected index 2 in [A,B,C] gives
                // [A,C,B] in both lists.
                Items.Move(index, index - 1);
                var nearItem = Model.Items[index];
                Model.Items.RemoveAt(index);
                Model.Items.Insert(index - 1, nearItem);
            }
            // Raised even when nothing moved. The counts are still equal, so the getter returns
            // the same wrappers.
            this.OnPropertyChanged("Items");
        }

        private void MoveItemDown()
        {
            if (CanMoveItemDown())
            {
                var index = GetSelectedItemIndex();
                Items.Move(index, index + 1);
                var nearItem = Model.Items[index];
                Model.Items.RemoveAt(index);
                Model.Items.Insert(index + 1, nearItem);
            }
            this.OnPropertyChanged("Items");
        }

        private bool IsAnyItemSelected() => GetSelectedItemIndex() != -1;

        /// <summary>
        /// The first selected wrapper wins. Returns -1 when none is selected.
        /// </summary>
        private int GetSelectedItemIndex()
        {
            for (int i = 0; i < Items.Count; i++)
                if (Items[i].IsSelectedInUi)
                    return i;
            return -1;
        }

        private bool _isSelectedInUi = false;
        /// <summary>
        /// Set from the UI and read by the parent view model to locate the selected type entry.
        /// </summary>
        public bool IsSelectedInUi
        {
            get
            {
                return _isSelectedInUi;
            }
            set
            {
                this.SetProperty(ref _isSelectedInUi, value);
            }
        }
    }
}
