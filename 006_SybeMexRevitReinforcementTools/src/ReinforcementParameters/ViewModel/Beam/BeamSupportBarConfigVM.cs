/*
 * Edits the ordered list of support bar items for a beam. Items mirrors Model.Items as item view
 * models, and the add, remove and move commands change both lists at the same index so they stay
 * aligned. The item acted on is the first one whose IsSelectedInUi flag is set. A new item copies
 * every setting from the selected item, or from the last item when none is selected. Commands are
 * created once and cached, except the help command, which publishes its parameter as a help key.
 */
using Ac.Mui;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SybeMex.Revit.ReinforcementTools.Services;
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Revit.WPFStyles.Events;
using SybeMex.Revit.WPFStyles.ObservableCollections;
using System;
using System.Linq;
using System.Windows.Input;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam
{
    public class BeamSupportBarConfigVM : ModelWrapperSimple<BeamSupportBarConfig>
    {
        /// <summary>
        /// Backing list of wrappers; it is kept index-aligned with Model.Items and is rebuilt from
        /// it when the counts differ.
        /// </summary>
        private ObservableCollectionEx<SupportItemInConfigVM> _items = new ObservableCollectionEx<SupportItemInConfigVM>();

        private ICommand _newItemCommand;
        private ICommand _removeItemCommand;
        private ICommand _moveItemUpCommand;
        private ICommand _moveItemDownCommand;

        // Properties
        public CommonSettingsVM CommonSettings { get; set; }
        public string Image { get; } = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("BeamSupport.png");
        public CustomTabControlHeaderColor CustomListHeaderColor { get; } = CustomTabControlHeaderColor.YellowCustom;

        public BeamSupportBarConfigVM(BeamSupportBarConfig model) : base(model)
        {
            // The common settings wrapper is built once, over the model's own CommonSettings
            // object.
            CommonSettings = new CommonSettingsVM(model.CommonSettings);
        }

        public ObservableCollectionEx<SupportItemInConfigVM> Items
        {
            get
            {
                // A rebuild creates fresh wrappers, so every selection flag is lost. For example,
                // if the model has 3 items and this list holds 2, it is cleared and refilled with
                // 3 new wrappers. If the counts match but the contents differ, no rebuild happens.
                // An empty model leaves the list empty.
                if (_items.Count == 0 || _items.Count != Model.Items.Count)
                {
                    _items.Clear();
                    foreach (var item in Model.Items)
                    {
                        _items.Add(new SupportItemInConfigVM(item, OwnerProperty.BeamSupport));
                    }
                }

                return _items;
            }
            // Replacing the collection does not change Model.Items; the next get rebuilds it if
            // the counts disagree.
            set => SetProperty(ref _items, value);
        }
        #region Commands

        public ICommand NewItemCommand
        {
            get
            {
                if (_newItemCommand == null)
                {
                    // No can-execute delegate is passed, unlike the other list commands.
                    _newItemCommand = new RelayCommandWithRS((param) => AddNewItem());
                }

                return _newItemCommand;
            }
        }

        public ICommand RemoveItemCommand
        {
            get
            {
                if (_removeItemCommand == null)
                {
                    _removeItemCommand = new RelayCommandWithRS((param) => RemoveItem(), (param) => CanRemoveItem());
                }

                return _removeItemCommand;
            }
        }

        public ICommand MoveItemUpCommand
        {
            get
            {
                if (_moveItemUpCommand == null)
                {
                    _moveItemUpCommand = new RelayCommandWithRS((param) => MoveItemUp(), (param) => CanMoveItemUp());
                }

                return _moveItemUpCommand;
            }
        }

        public ICommand MoveItemDownCommand
        {
            get
            {
                if (_moveItemDownCommand == null)
                {
                    _moveItemDownCommand = new RelayCommandWithRS((param) => MoveItemDown(), (param) => CanMoveItemDown());
                }

                return _moveItemDownCommand;
            }
        }

        public RelayCommandWithRS InteractiveHelpCommand
        {
            get
            {
                // A new command object is built on every read rather than cached.
                return new RelayCommandWithRS((param) => InteractiveHelpExecute(param));
            }
        }

        #endregion
        #region ICommandMethods

        private bool CanRemoveItem()
        {
            // Removal needs a selected row.
            return IsAnyItemSelected() && Items.Count > 0;
        }

        private bool CanMoveItemUp()
        {
            var index = GetSelectedItemIndex();
            // Both -1 (nothing selected) and 0 (already first) return false.
            return index > 0;
        }

        private bool CanMoveItemDown()
        {
            var index = GetSelectedItemIndex();
            // The selection check is needed because -1 would otherwise pass the bound test. With 3
            // items, index 1 gives true (1 < 2), and index 2 gives false.
            return IsAnyItemSelected() && index < Items.Count - 1;
        }

        private void AddNewItem()
        {
            var item = new SupportItemInConfig();

            if (Items.Count > 0)
            {
                int index = GetSelectedItemIndex();
                // Uses the selected item if there is one, otherwise the last item.
                var selectedItem = index != -1 ? Items[index] : Items.Last();

                item.FacePosition = selectedItem.FacePosition;
                item.MinSearchDist = selectedItem.MinSearchDist;
                item.MaxSearchDist = selectedItem.MaxSearchDist;
                item.BarShape = selectedItem.BarShape;
                // A new PersistModel is created, so the new item does not share the rebar type
                // object with the item it was copied from.
                item.RebarBarType = new PersistModel() { Id = selectedItem.RebarBarType.Id, Name = selectedItem.RebarBarType.Name };
                item.BarLength = selectedItem.BarLength;
                item.ExtendDist = selectedItem.ExtendDist;
                item.AnchorageLength = selectedItem.AnchorageLength;
                item.EndCover = selectedItem.EndCover;
                item.LayoutDirection = selectedItem.LayoutDirection;
                item.Count = selectedItem.Count;
                item.Spacing = selectedItem.Spacing;
                item.TopCover = selectedItem.TopCover;
                item.BottomCover = selectedItem.BottomCover;
                item.LeftCover = selectedItem.LeftCover;
                item.RightCover = selectedItem.RightCover;
            }

            // Adding to _items directly, rather than through the Items getter, keeps both counts
            // equal, so the getter does not clear the list and lose the current selection.
            Model.Items.Add(item);
            _items.Add(new SupportItemInConfigVM(item, OwnerProperty.BeamSupport));
        }

        private void RemoveItem()
        {
            int index = GetSelectedItemIndex();
            if (index != -1)
            {
                // The same index is removed from both lists, which keeps the model and its
                // wrappers aligned.
                Model.Items.RemoveAt(index);
                _items.RemoveAt(index);
            }
        }

        private void MoveItemUp()
        {
            // The guard is checked again because the method can run without going through the
            // command's can-execute check.
            if (CanMoveItemUp())
            {
                int index = GetSelectedItemIndex();
                // The wrapper moves first; the model item at the old index is then removed and
                // reinserted one slot earlier. For example, selected index 2 ends up at index 1 in
                // both lists.
                Items.Move(index, index - 1);

                var item = Model.Items[index];
                // Remove the item from its current position
                Model.Items.RemoveAt(index);

                // Insert the item at the new position 
                Model.Items.Insert(index - 1, item);
            }
        }

        private void MoveItemDown()
        {
            if (CanMoveItemDown())
            {
                int index = GetSelectedItemIndex();
                // Mirrors MoveItemUp: with 3 items, selected index 0 moves to index 1 in both
                // lists.
                Items.Move(index, index + 1);

                var item = Model.Items[index];
                // Remove the item from its current position
                Model.Items.RemoveAt(index);

                // Insert the item at the new position 
                Model.Items.Insert(index + 1, item);
            }
        }

        private void InteractiveHelpExecute(object param)
        {
            // A null parameter gives a null HelpKey.
            EventAgregatorProvider.GetWpfStylesEventAggregator().GetEvent<UpdateToolTipHelpWindowEvent>().Publish(new UpdateToolTipHelpWindowPayload()
            {
                HelpKey = param?.ToString()
            });
        }
        #endregion
        #region Methods

        private bool IsAnyItemSelected()
        {
            var index = GetSelectedItemIndex();
            return index != -1;
        }

        /// <summary>
        /// Linear scan through the Items getter, which can rebuild the list first; the first
        /// selected row wins, and -1 means none.
        /// </summary>
        private int GetSelectedItemIndex()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].IsSelectedInUi)
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion
    }
}
