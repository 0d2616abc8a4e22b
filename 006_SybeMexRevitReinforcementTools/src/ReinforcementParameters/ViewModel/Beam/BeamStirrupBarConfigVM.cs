/*
 * Backs the list of stirrup rows in a beam's settings. It wraps a BeamStirrupBarConfig and shows
 * its rows as StirrupItemInConfigVM wrappers. Add, remove and move commands change the model list
 * and the wrapper list at the same index so they stay aligned. The main-bar view model is passed
 * to every stirrup wrapper. Unlike the main-bar list, there is no row syncing and no event
 * subscription.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Revit.WPFStyles.ObservableCollections;
using System.Linq;
using System.Windows.Input;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam {
    public class BeamStirrupBarConfigVM : ModelWrapperSimple<BeamStirrupBarConfig> {
        public CommonSettingsVM CommonSettings { get; set; }
        private ObservableCollectionEx<StirrupItemInConfigVM> _items = new ObservableCollectionEx<StirrupItemInConfigVM>();
        /// <summary>
        /// Used here only to pass to each stirrup wrapper.
        /// </summary>
        private BeamMainBarConfigVM _mainBarConfig;
        
        public BeamStirrupBarConfigVM(BeamStirrupBarConfig model, BeamMainBarConfigVM mainBarConfig) : base(model) {
            CommonSettings = new CommonSettingsVM(model.CommonSettings);
            _mainBarConfig = mainBarConfig;
        }
           

        public ObservableCollectionEx<StirrupItemInConfigVM> Items {
            get {
                // Rebuilds the wrappers when there are none or their count differs from
                // Model.Items; with an empty model, this runs on every read and adds nothing.
                if (_items.Count == 0 || _items.Count != Model.Items.Count) {
                    _items.Clear();
                    foreach (var i in Model.Items) {
                        _items.Add(new StirrupItemInConfigVM(i, OwnerProperty.BeamStirrup, _mainBarConfig));
                    }
                }

                return _items;

            }
            set => SetProperty(ref _items, value);
        }

        public ICommand NewItemCommand {
            get {
                if (_newItemCommand == null) {
                    // Created on first read and reused after that; unlike remove and move, no
                    // can-execute predicate is passed.
                    _newItemCommand = new RelayCommandWithRS(param => {
                        AddNewItem();
                    });
                }

                return _newItemCommand;
            }
        }

        private bool CanRemoveItem() {
            // IsAnyItemSelected already means the list is not empty, so the count check adds
            // nothing new.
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
            // Example: with 4 items, index 3 selected fails because 3 < 3 is false.
            return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
        }
        
        private void AddNewItem() {
            // добавляем в модель
            var newItem = new StirrupItemInConfig();
            // Copies from the selected row, or from the last row when nothing is selected; an
            // empty list leaves the defaults of a new StirrupItemInConfig.
            if (Items.Count > 0) {
                var index = GetSelectedItemIndex();
                var lastItem = index != -1 ? Items[index] : Items.Last();
                newItem.RowPos = lastItem.RowPos;
                // The bar type and both hook types are rebuilt from Id and Name so the new item
                // does not share these objects with the row it was copied from.
                newItem.RebarBarType = new PersistModel() { Id = lastItem.RebarBarType.Id, Name = lastItem.RebarBarType.Name };
                newItem.BarShape = lastItem.BarShape;
                newItem.StartHookType = new PersistModel() { Id = lastItem.StartHookType.Id, Name = lastItem.StartHookType.Name };
                newItem.EndHookType = new PersistModel() { Id = lastItem.EndHookType.Id, Name = lastItem.EndHookType.Name };
                newItem.LayoutType = lastItem.LayoutType;
                newItem.FirstBar = lastItem.FirstBar;
                newItem.SecondBar = lastItem.SecondBar;
                newItem.TopExtension = lastItem.TopExtension;
                newItem.L1 = lastItem.L1;
                newItem.L2 = lastItem.L2;
                newItem.L3 = lastItem.L3;
                newItem.StepL1 = lastItem.StepL1;
                newItem.StepL2 = lastItem.StepL2;
                newItem.StepL3 = lastItem.StepL3;
                newItem.StartOffset = lastItem.StartOffset;
                newItem.EndOffset = lastItem.EndOffset;                
            }

            // The new item goes to the end of both lists, whichever row was copied, so index i
            // still matches in each.
            Model.Items.Add(newItem);
            _items.Add(new StirrupItemInConfigVM(newItem, OwnerProperty.BeamStirrup, _mainBarConfig));
        }

        private void RemoveItem() {
            var index = GetSelectedItemIndex();
            if (index != -1) {
                // The same index is removed from the model and the wrappers, so their order stays
                // matched.
                Model.Items.RemoveAt(index);
                _items.RemoveAt(index);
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
            }
        }

        private void MoveItemDown() {
            if (CanMoveItemDown()) {
                var selectedIndex = GetSelectedItemIndex();
                // Same as MoveItemUp, except the item moves to selectedIndex + 1.
                Items.Move(selectedIndex, selectedIndex + 1);

                var selectedItem = Model.Items[selectedIndex];
                Model.Items.RemoveAt(selectedIndex);
                Model.Items.Insert(selectedIndex + 1, selectedItem);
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
    }
}
