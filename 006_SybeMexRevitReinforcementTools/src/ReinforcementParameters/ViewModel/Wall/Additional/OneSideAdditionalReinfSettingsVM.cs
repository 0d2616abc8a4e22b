/*
 * Edits the additional bar items for one side of a wall. Each AdditionalBarItemInConfig in the
 * model is shown through an AdditionalBarItemInConfigVM that carries the owner passed in. The
 * wrapper collection is created from the model on first read and recreated whenever the counts
 * differ. Add, remove and move change the model list and the wrapper collection together at the
 * same index, so the counts stay equal and the existing wrappers keep their selection. Commands
 * act on the first item selected in the UI.
 */
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Additional;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Revit.WPFStyles.ObservableCollections;
using System;
using System.Linq;
using System.Windows.Input;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Additional
{
    public class OneSideAdditionalReinfSettingsVM : ModelWrapperSimple<SideSettings<AdditionalBarItemInConfig>>
    {
        /// <summary>
        /// Image path computed once, when the view model is built.
        /// </summary>
        public string Image { get; } = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("Add_bars.png");

        public OneSideAdditionalReinfSettingsVM(SideSettings<AdditionalBarItemInConfig> model, OwnerProperty owner) : base(model)
        {
            _owner = owner;
        }

        private ObservableCollectionEx<AdditionalBarItemInConfigVM> _items;
        /// <summary>
        /// Passed to every wrapper built for this side.
        /// </summary>
        private readonly OwnerProperty _owner;

        public ObservableCollectionEx<AdditionalBarItemInConfigVM> Items
        {
            get
            {
                // On a count mismatch a new collection instance is created rather than the old one
                // cleared, so a view only sees it after reading Items again.
                if (_items is null || _items.Count != Model.Items.Count)
                {
                    _items = new ObservableCollectionEx<AdditionalBarItemInConfigVM>();
                    foreach (var item in Model.Items)
                        _items.Add(new AdditionalBarItemInConfigVM(item, _owner));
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
                // Has no can-execute check, so adding is always enabled.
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
            // False when nothing is selected (-1) or when the first item is selected (0).
            return GetSelectedItemIndex() > 0;
        }

        private bool CanMoveItemDown()
        {
            // Keeps index + 1 within the list.
            return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
        }

        private void AddNewItem()
        {
            var item = new AdditionalBarItemInConfig();
            // Reads the field directly, so the collection must already exist; it is created on the
            // first read of Items. With no items, the new item keeps its model defaults.
            if (_items.Count > 0)
            {
                var index = GetSelectedItemIndex();
                // Copies from the selected item, or from the last item when nothing is selected.
                var srcItem = index != -1 ? _items[index] : _items.Last();
                item.WallEdge = srcItem.WallEdge;
                item.MinSearchDist = srcItem.MinSearchDist;
                item.MaxSearchDist = srcItem.MaxSearchDist;
                item.BarShape = srcItem.BarShape;
                // Bar and hook type references are copied into new PersistModel instances, so the
                // new item shares no reference objects with its source.
                item.RebarBarType = new PersistModel() { Id = srcItem.RebarBarType.Id, Name = srcItem.RebarBarType.Name };
                item.BarLength = srcItem.BarLength;
                item.ExtendDist = srcItem.ExtendDist;
                item.AnchorageLength = srcItem.AnchorageLength;
                item.EdgeCover = srcItem.EdgeCover;
                item.InteriorCover = srcItem.InteriorCover;
                item.ExteriorCover = srcItem.ExteriorCover;
                item.EndCover = srcItem.EndCover;
                item.Flip = srcItem.Flip;
                item.LayoutDirection = srcItem.LayoutDirection;
                item.Count = srcItem.Count;
                item.Spacing = srcItem.Spacing;
                item.StartOffset = srcItem.StartOffset;
                item.EndOffset = srcItem.EndOffset;
                item.WholeWallCover = srcItem.WholeWallCover;
                item.CreateOShape = srcItem.CreateOShape;
                item.DeleteNotFit = srcItem.DeleteNotFit;
                item.RebarHookType = new PersistModel() { Id = srcItem.RebarHookType.Id, Name = srcItem.RebarHookType.Name };
                item.StartRebarHookType = new PersistModel() { Id = srcItem.StartRebarHookType.Id, Name = srcItem.StartRebarHookType.Name };
                item.EndRebarHookType = new PersistModel() { Id = srcItem.EndRebarHookType.Id, Name = srcItem.EndRebarHookType.Name };
                item.LayerSide = srcItem.LayerSide;
                item.CoverSide = srcItem.CoverSide;
            }
            Model.Items.Add(item);
            // Adding to both lists keeps the counts equal. The Items getter therefore keeps
            // returning the same collection, which now holds the new wrapper.
            _items.Add(new AdditionalBarItemInConfigVM(item, _owner));
        }

        private void RemoveItem()
        {
            var selectedItemIndex = GetSelectedItemIndex();
            if (selectedItemIndex != -1)
            {
                // The model index and the wrapper index match, because every change is applied to
                // both lists at the same position.
                Model.Items.RemoveAt(selectedItemIndex);
                _items.RemoveAt(selectedItemIndex);
            }
        }

        private void MoveItemUp()
        {
            if (CanMoveItemUp())
            {
                var index = GetSelectedItemIndex();
                // The wrapper is moved first, then the model is reordered at the same positions.
                // Example: moving up selected index 1 in [A,B,C] gives [B,A,C] in both lists.
                Items.Move(index, index - 1);

                var nearItem = Model.Items[index];
                Model.Items.RemoveAt(index);
                Model.Items.Insert(index - 1, nearItem);
            }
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
        }

        private bool IsAnyItemSelected() => GetSelectedItemIndex() != -1;

        /// <summary>
        /// The first selected wrapper wins. Returns -1 when none is selected or the list is empty.
        /// </summary>
        private int GetSelectedItemIndex()
        {
            for (var i = 0; i < Items.Count; i++)
                if (Items[i].IsSelectedInUi)
                    return i;
            return -1;
        }
    }
}
