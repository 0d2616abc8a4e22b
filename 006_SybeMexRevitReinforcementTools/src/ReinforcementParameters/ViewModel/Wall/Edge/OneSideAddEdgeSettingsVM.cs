/*
 * Backs one side's list of added edge bar items, wrapping a side settings model and holding a
 * matching list of item view models over Model.Items. Commands add, remove and reorder items, and
 * each applies the same index change to both lists so a position in one always refers to the same
 * item in the other. Selection comes from each item's IsSelectedInUi flag. The visibility flags
 * are fixed for the life of the instance.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using SybeMex.Revit.WPFStyles.ObservableCollections;
using SybeMex.Revit.WPFStyles.Base;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge
{
    public class OneSideAddEdgeSettingsVM : ModelWrapperSimple<SideSettings<AddEdgeItemInConfig>>
    {
        private ObservableCollectionEx<AddEdgeItemInConfigVM> _items;
        /// <summary>
        /// Passed to every item view model this class creates, both when the list is rebuilt and
        /// when an item is added.
        /// </summary>
        private readonly OwnerProperty _owner;

        public string Image { get; } =
            $"{LocalizedResourcePathProvider.GetImagePathBase()}{LocalizedResourcePathProvider.GetLocalizedFileName("Edge_add_bars.png")}";

        public string MinSearchName { get; } =
            Ac.Mui.Localization.GetString("labelMinSearchDist", "Min search distance");

        public string MaxSearchName { get; } =
            Ac.Mui.Localization.GetString("labelMaxSearchDist", "Max search distance");

        public Visibility ExtensionVisibility { get; } = Visibility.Hidden;
        public Visibility BarLengthVisibility { get; } = Visibility.Hidden;
        public Visibility BendBarsVisibility { get; } = Visibility.Hidden;
        public Visibility PreviewVisibility { get; } = Visibility.Hidden;
        public Visibility CopyFromVisibility { get; } = Visibility.Collapsed;

        public OneSideAddEdgeSettingsVM(SideSettings<AddEdgeItemInConfig> model, OwnerProperty owner) : base(model)
        {
            _owner = owner;
        }

        public ObservableCollectionEx<AddEdgeItemInConfigVM> Items
        {
            get
            {
                // Rebuilds only when the counts differ: if Model.Items holds 3 entries and _items
                // holds 2, all 3 item view models are made anew, dropping earlier selection flags.
                // A list with the same count but different entries is kept as it is.
                if (_items == null || _items.Count != Model.Items.Count)
                {
                    _items = new ObservableCollectionEx<AddEdgeItemInConfigVM>();
                    foreach (AddEdgeItemInConfig config in Model.Items)
                    {
                        _items.Add(new AddEdgeItemInConfigVM(config, _owner));
                    }
                }

                return _items;
            }
            set => SetProperty(ref _items, value);
        }

        private ICommand _newItemCommand;

        /// <summary>
        /// Each command is built on first access and then reused for later bindings.
        /// </summary>
        public ICommand NewItemCommand => _newItemCommand ?? (_newItemCommand = new RelayCommandWithRS((param) => AddNewItem()));


        private ICommand _removeItemCommand;

        public ICommand RemoveItemCommand =>
            _removeItemCommand ?? (_removeItemCommand = new RelayCommandWithRS((param) => RemoveItem(), (param) => CanRemoveItem()));


        private ICommand _moveItemUpCommand;

        public ICommand MoveItemUpCommand =>
            _moveItemUpCommand ?? (_moveItemUpCommand = new RelayCommandWithRS((param) => MoveItemUp(), (param) => CanMoveItemUp()));

        private ICommand _moveItemDownCommand;

        public ICommand MoveItemDownCommand =>
            _moveItemDownCommand ?? (_moveItemDownCommand = new RelayCommandWithRS((param) => MoveItemDown(), (param) => CanMoveItemDown()));

        private bool CanRemoveItem()
        {
            return IsAnyItemSelected() && Items.Count > 0;
        }

        private bool CanMoveItemUp()
        {
            // Gives false both for the first row (index 0) and for no selection (-1), so no
            // separate selection check is needed.
            return GetSelectedItemIndex() > 0;
        }

        private bool CanMoveItemDown()
        {
            // With 3 items and row 2 selected, 2 < 2 is false, so the last row can't move down.
            return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
        }

        private void AddNewItem()
        {
            var newConfig = new AddEdgeItemInConfig();
            // A new item copies the settings of the selected item, or of the last item when none
            // is selected; when the list is empty it keeps the defaults of a new
            // AddEdgeItemInConfig.
            if (_items.Count > 0)
            {
                int indexSelected = GetSelectedItemIndex();
                AddEdgeItemInConfigVM lastConfig =
                    indexSelected != -1 ? _items[indexSelected] : _items.Last();

                newConfig.Count = lastConfig.Count;
                // A new PersistModel is built from the source's Id and Name, so the new config
                // holds its own bar type object.
                newConfig.RebarBarType = new PersistModel()
                {
                    Id = lastConfig.RebarBarType.Id,
                    Name = lastConfig.RebarBarType.Name,
                };
                newConfig.BarShape = lastConfig.BarShape;
                newConfig.WallEdge = lastConfig.WallEdge;
                newConfig.MaxSearchDist = lastConfig.MaxSearchDist;
                newConfig.MinSearchDist = lastConfig.MinSearchDist;
                newConfig.AnchorageLength = lastConfig.AnchorageLength;
                newConfig.LShapeLegLength = lastConfig.LShapeLegLength;
                newConfig.LayerSide = lastConfig.LayerSide;
                newConfig.EdgeCover = lastConfig.EdgeCover;
                newConfig.ExteriorCover = lastConfig.ExteriorCover;
                newConfig.InteriorCover = lastConfig.InteriorCover;
                newConfig.EndCover = lastConfig.EndCover;
                newConfig.CoverSide = lastConfig.CoverSide;
            }
            // Adding to both lists keeps their counts equal, so the Items getter keeps this
            // collection and does not rebuild it.
            Model.Items.Add(newConfig);
            _items.Add(new AddEdgeItemInConfigVM(newConfig, _owner));
        }

        private void RemoveItem()
        {
            int i = GetSelectedItemIndex();
            // With nothing selected the call does nothing.
            if (i == -1) return;
            Model.Items.RemoveAt(i);
            _items.RemoveAt(i);
        }

        private void MoveItemUp()
        {
            if (CanMoveItemUp() == false) return;
            var selectedIndex = GetSelectedItemIndex();
            // Example: with row 2 selected, the view model moves to index 1 and the model entry at
            // 2 is removed and inserted at 1, so both lists end in the same order.
            Items.Move(selectedIndex, selectedIndex - 1);
            AddEdgeItemInConfig itemInConfig = Model.Items[selectedIndex];
            Model.Items.RemoveAt(selectedIndex);
            Model.Items.Insert(selectedIndex - 1, itemInConfig);
        }

        private void MoveItemDown()
        {
            if (CanMoveItemDown() == false) return;
            var selectedIndex = GetSelectedItemIndex();
            // Mirrors MoveItemUp one position lower, with the same guard and the same order of
            // updates.
            Items.Move(selectedIndex, selectedIndex + 1);
            AddEdgeItemInConfig itemInConfig = Model.Items[selectedIndex];
            Model.Items.RemoveAt(selectedIndex);
            Model.Items.Insert(selectedIndex + 1, itemInConfig);
        }

        private bool IsAnyItemSelected()
        {
            return GetSelectedItemIndex() != -1 ? true : false;
        }

        private int GetSelectedItemIndex()
        {
            // The first flagged row wins if several are marked as selected.
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].IsSelectedInUi == true) return i;
            }

            return -1;
        }

        /// <summary>
        /// These have no initializer and the constructor never sets them, so they stay at the enum
        /// default, Visible.
        /// </summary>
        public Visibility BarShapeVisibility { get; }
        public Visibility WallEdgeVisibility { get; }
        public Visibility SearchDistVisibility { get; }
        public Visibility AnchorageVisibility { get; }
        public Visibility LShapeLegVisibility { get; }
        public Visibility StartCoverVisibility { get; }
    }
}
