/*
 * Backs the settings screen for a beam's main longitudinal bars. It wraps a BeamMainBarConfig and
 * shows its rows as MainItemInConfigVM wrappers. Add, remove and move commands change the model
 * list and the wrapper list at the same index so the two stay aligned. The parent
 * BeamReinforcementConfigVM supplies the section shape, which decides the picture and which
 * columns show. After every list change, and when an UpdateSettingsEvent asks for it, rows that
 * share a RowPos are synced: the first one keeps an editable VerDist, and the others copy its
 * VerDist and VerPos and are locked.
 */
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Events;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SybeMex.Revit.ReinforcementTools.Services;
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Revit.WPFStyles.ObservableCollections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SybeMex.CollectionExtensions;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using Ac.Mui;
using SybeMex.Geometry;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam {
    public class BeamMainBarConfigVM : ModelWrapperSimple<BeamMainBarConfig> {
        /// <summary>
        /// Image overwrites this on every read, so it never holds a value from one read to the
        /// next.
        /// </summary>
        private string _image;
        public CommonSettingsVM CommonSettings { get; set; }
        /// <summary>
        /// Built once when the object is created, from the localized image folder and file name;
        /// unlike Image it does not depend on the section shape.
        /// </summary>
        public string Image2 { get; }
            = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("MainEnds.png");

        /// <summary>
        /// Parent view model: the shape-dependent getters read its BType each time, and every item
        /// wrapper receives it.
        /// </summary>
        private BeamReinforcementConfigVM _config;
        /// <summary>
        /// Kept index-aligned with Model.Items, so position i wraps Model.Items[i]; RemoveItem, the
        /// move methods and CheckRowPos all rely on this.
        /// </summary>
        private ObservableCollectionEx<MainItemInConfigVM> _items = new ObservableCollectionEx<MainItemInConfigVM>();
        public string LabelL { get; } = Localization.GetString("labelL1", "L1");

        public BeamMainBarConfigVM(BeamMainBarConfig model, BeamReinforcementConfigVM _config) : base(model) {
            CommonSettings = new CommonSettingsVM(model.CommonSettings);
            this._config = _config;
            // Lets other parts of the settings UI ask this view model to re-sync its rows, through
            // payloadChanged.
            RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>().Subscribe(payloadChanged);
        }

        public Visibility EndColumnVisibility {
            get {
                // Hidden, not Collapsed, so WPF still reserves the column's layout space when the
                // tool is not beam reinforcement.
                if (GlobalToolHelper.ToolType != ToolType.BeamReinforcement)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        public Visibility MainColumnVisibility {
            get {
                // Round sections hide the main column and, below, disable rotating corner bars by
                // 45 degrees.
                if (_config.BType != SectionShape.Round)
                    return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public bool IsRotateCornerBars45Enabled {
            get {
                return _config.BType != SectionShape.Round;
            }
        }

        public string Image {
            get {
                // Rect, LRight and TInvertSym each map to their own localized picture; every other
                // shape, Round included, gets the literal "-1".
                if (_config.BType == SectionShape.Rect)
                    _image = LocalizedResourcePathProvider.GetImagePathBase() +
                             LocalizedResourcePathProvider.GetLocalizedFileName("BR_Rect main bar settings_970x320.png");
                else if (_config.BType == SectionShape.LRight)
                    _image = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("BR_L main bar expl_970x320.png");
                else if (_config.BType == SectionShape.TInvertSym)
                    _image = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("BR_IT_main bar expl_970x320.png");
                else
                    _image = "-1";

                return _image;
            }
        }

        public ObservableCollectionEx<MainItemInConfigVM> Items {
            get {
                // Rebuilds the wrappers when there are none or their count differs from the
                // model's; when Model.Items is empty, this runs on every read and produces
                // nothing.
                if (_items.Count == 0 || _items.Count != Model.Items.Count) {
                    _items.Clear();
                    foreach (var i in Model.Items) {
                        _items.Add(new MainItemInConfigVM(i, OwnerProperty.BeamMainBar, _config));
                    }

                    // New wrappers carry no row locking yet, so the row rules are applied again
                    // after every rebuild.
                    CheckRowPosAllItems();

                }

                return _items;
            }
            set => SetProperty(ref _items, value);
        }

        public ICommand NewItemCommand {
            get {
                if (_newItemCommand == null) {
                    // Created on first read and reused after that; no can-execute predicate is
                    // passed for adding.
                    _newItemCommand = new RelayCommandWithRS(param => {
                        AddNewItem();
                    });
                }

                return _newItemCommand;
            }
        }

        private bool CanRemoveItem() {
            return IsAnyItemSelected() && Items.Count > 0;
        }

        public ICommand RemoveItemCommand {
            get {
                if (_removeItemCommand == null) {
                    _removeItemCommand = new RelayCommandWithRS(param => {
                        RemoveItem();
                    }, param => CanRemoveItem());
                }

                return _removeItemCommand;
            }
        }

        public ICommand MoveItemUpCommand {
            get {
                if (_moveItemUpCommand == null) {
                    _moveItemUpCommand = new RelayCommandWithRS(param => {
                        MoveItemUp();
                    }, param => CanMoveItemUp());
                }

                return _moveItemUpCommand;
            }
        }

        public ICommand MoveItemDownCommand {
            get {
                if (_moveItemDownCommand == null) {
                    _moveItemDownCommand = new RelayCommandWithRS(param => {
                        MoveItemDown();
                    }, param => CanMoveItemDown());
                }

                return _moveItemDownCommand;
            }
        }

        private ICommand _newItemCommand;
        private ICommand _removeItemCommand;
        private ICommand _moveItemUpCommand;
        private ICommand _moveItemDownCommand;

        private bool CanMoveItemUp() {
            // Both -1 (nothing selected) and 0 (already first) fail this test.
            return GetSelectedItemIndex() > 0;
        }

        private bool CanMoveItemDown() {
            // Example: with 3 items and index 2 selected, 2 < 2 is false; with nothing selected,
            // the first check stops it.
            return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
        }
        
        private void AddNewItem() {
            // добавляем в модель
            var newItem = new MainItemInConfig();
            // Copies from the selected row, or from the last row when nothing is selected; an
            // empty list leaves the new item at its defaults.
            if (Items.Count > 0) {
                var index = GetSelectedItemIndex();
                var lastItem = index != -1 ? Items[index] : Items.Last();
                newItem.RowPos = lastItem.RowPos;
                // Each PersistModel is rebuilt from Id and Name so the new item does not share
                // these objects with the row it was copied from.
                newItem.RebarBarType = new PersistModel() { Id = lastItem.RebarBarType.Id, Name = lastItem.RebarBarType.Name };
                newItem.Count = lastItem.Count;
                newItem.StartCoupler = new PersistModel() { Id = lastItem.StartCoupler.Id, Name = lastItem.StartCoupler.Name };
                newItem.EndCoupler = new PersistModel() { Id = lastItem.EndCoupler.Id, Name = lastItem.EndCoupler.Name };
                newItem.HorPos = lastItem.HorPos;
                newItem.VerPos = lastItem.VerPos;
                newItem.HorLayoutRule = lastItem.HorLayoutRule;
                newItem.HorDist = lastItem.HorDist;
                newItem.VerDist = lastItem.VerDist;
                newItem.StartOffset = lastItem.StartOffset;
                newItem.EndOffset = lastItem.EndOffset;
                newItem.BarShape = lastItem.BarShape;
                newItem.L1 = lastItem.L1;
                newItem.C1 = lastItem.C1;
            }

            // The new item goes to the end of both lists, whichever row it was copied from, so
            // they stay aligned; then only its RowPos group is re-synced.
            Model.Items.Add(newItem);
            _items.Add(new MainItemInConfigVM(newItem, OwnerProperty.BeamMainBar, _config));

            CheckRowPos(newItem.RowPos);
        }
        
        private void RemoveItem() {
            var index = GetSelectedItemIndex();
            if (index != -1) {
                Model.Items.RemoveAt(index);
                _items.RemoveAt(index);

                // Every row is checked again, because the removed item may have been the first of
                // its row; the next item in that row must then be unlocked.
                CheckRowPosAllItems();
            }
        }

        private void MoveItemUp() {
            if (CanMoveItemUp()) {
                var selectedIndex = GetSelectedItemIndex();
                // The wrapper moves with Move and the model item by remove-then-insert, so both
                // lists end up in the same order.
                Items.Move(selectedIndex, selectedIndex - 1);

                var selectedItem = Model.Items[selectedIndex];
                Model.Items.RemoveAt(selectedIndex);
                Model.Items.Insert(selectedIndex - 1, selectedItem);
                
                // Only the moved item's row is re-synced. Example: rows [Top, Top, Bottom] with
                // index 1 selected; after the move it is first in Top, so it becomes editable and
                // the other Top item takes its VerDist and VerPos.
                CheckRowPos(Model.Items[selectedIndex - 1].RowPos);
            }
        }

        private void MoveItemDown() {
            if (CanMoveItemDown()) {
                var selectedIndex = GetSelectedItemIndex();
                Items.Move(selectedIndex, selectedIndex + 1);

                var selectedItem = Model.Items[selectedIndex];
                Model.Items.RemoveAt(selectedIndex);
                Model.Items.Insert(selectedIndex + 1, selectedItem);
                                
                // Same as MoveItemUp, except the moved item now sits at selectedIndex + 1.
                CheckRowPos(Model.Items[selectedIndex + 1].RowPos);
            }
        }

        private bool IsAnyItemSelected() {
            var selectedItemIndex = GetSelectedItemIndex();

            return !selectedItemIndex.Equals(-1);
        }

        private int GetSelectedItemIndex() {
            // Scans in order and returns the first wrapper with IsSelectedInUi, so if several are
            // selected only the top one is used; returns -1 when none is.
            for (int i = 0; i < Items.Count; i++) {
                if (Items[i].IsSelectedInUi) {
                    return i;
                }
            }

            return -1;
        }

        private void payloadChanged(UpdateSettingsPayload payload) {
            // Payloads without RowPosUpdate are ignored.
            if (payload.RowPosUpdate) {
                if (Items.Count == 0)
                    return;

                CheckRowPosAllItems();
            }
        }

        private void CheckRowPosAllItems() {            
            foreach (var item in _items) {
                CheckRowPos(item.Model.RowPos);
            }
        }

        private void CheckRowPos(RowPosition rowPos) {
            // Gathers every wrapper in the given row with its index in _items; the first entry
            // found becomes the row's reference item.
            var modelItemsInRowList =
                _items.FindAllExt(x => x.Model.RowPos == rowPos)
                .ToList();

            List<int> indexItemsInRowGroup = new List<int>();
            foreach(var modItem in modelItemsInRowList) {
                int ndx = _items.IndexOf(modItem);
                indexItemsInRowGroup.Add(ndx);
            }

            if (modelItemsInRowList.Count > 0)
            {               
                for (int i = 0; i < indexItemsInRowGroup.Count; i++)
                {
                    var modelItemInRowIndex = indexItemsInRowGroup[i];
                    // Example: rows [Top with VerDist 50, Bottom, Top with VerDist 30] give
                    // indices [0, 2] for Top, so item 2 takes VerDist 50 and item 0's VerPos, and
                    // its VerDist is locked.
                    if (modelItemInRowIndex != indexItemsInRowGroup[0] && _items[modelItemInRowIndex].Model.RowPos == rowPos)
                    {
                        ((_items[modelItemInRowIndex].Model as SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam.MainItemInConfig).VerDist) = 
                            ((modelItemsInRowList[0].Model as SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam.MainItemInConfig).VerDist);
                        ((_items[modelItemInRowIndex].Model as SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam.MainItemInConfig).VerPos) = 
                            ((modelItemsInRowList[0].Model as SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam.MainItemInConfig).VerPos);
                        _items[modelItemInRowIndex].IsVerDistEnabled = false;

                        // These values were written straight into the model, so the wrapper has to
                        // raise change notifications itself for the UI to refresh.
                        _items[modelItemInRowIndex].ChangeProperty(nameof(SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam.MainItemInConfig.VerDist));
                        _items[modelItemInRowIndex].ChangeProperty(nameof(SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam.MainItemInConfig.VerPos));
                        _items[modelItemInRowIndex].ChangeProperty(nameof(MainItemInConfigVM.IsVerDistEnabled));
                    }
                    else if (modelItemInRowIndex == indexItemsInRowGroup[0] && _items[modelItemInRowIndex].Model.RowPos == rowPos)
                    {
                        // The row's reference item keeps VerDist editable, because the other items
                        // in its row follow it.
                        _items[modelItemInRowIndex].IsVerDistEnabled = true;
                        _items[modelItemInRowIndex].ChangeProperty(nameof(MainItemInConfigVM.IsVerDistEnabled));
                    }  
                }
            }
        }
    }
}
