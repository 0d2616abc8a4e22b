/*
 * Keeps the L-connection row view models of one wall side aligned, index for index, with the
 * model's Items list. It offers commands to add, remove and move the row selected in the UI. After
 * rows are added or removed, or a row changes shape, it recomputes each row's Bar1OrBar2Exists
 * flag and asks the other rows to refresh their BarShapes. Once any row holds Bar1 or Bar2, only
 * such rows keep those shapes selectable. Shape changes reach it through the UpdateSettingsEvent
 * it subscribes to in the constructor.
 */
using SybeMex.CollectionExtensions;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Events;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections;
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Revit.WPFStyles.ObservableCollections;
using System.Linq;
using System.Windows.Input;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Connections {
    public class OneSideLConnectionSettingsVM : ModelWrapperSimple<SideSettings<LConnectionItemInConfig>> {

        private ObservableCollectionEx<LConnectionItemInConfigVM> _items;
        private OwnerProperty _owner;
        public OneSideLConnectionSettingsVM(
            SideSettings<LConnectionItemInConfig> model,
            OwnerProperty owner) : base(model) {
            _owner = owner;
            RebarEventAggregator
                .EventAggregator
                .GetEvent<UpdateSettingsEvent>()
                .Subscribe(payloadChanged);
        }

        public ObservableCollectionEx<LConnectionItemInConfigVM> Items {
            get {
                // Rebuilds all wrappers when they do not exist yet or their count differs from the
                // model's. Rebuilt wrappers are new instances, so any selection kept on the old
                // ones is not carried over.
                if (_items == null || _items.Count != Model.Items.Count) { 
                    _items = new ObservableCollectionEx<LConnectionItemInConfigVM>();
                    foreach (var item in Model.Items) 
                        _items.Add(new LConnectionItemInConfigVM(item, _owner));
                    CheckIfBar1OrBar2Exists();
                }
                return _items; 
            }
            set { SetProperty(ref _items, value); }
        }

        public ICommand NewItemCommand {
            get {
                if (_newItemCommand == null)
                    _newItemCommand = new RelayCommandWithRS((param) => AddNewItem());
                return _newItemCommand;
            }
        }

        public ICommand RemoveItemCommand {
            get {
                if (_removeItemCommand == null)
                    _removeItemCommand = new RelayCommandWithRS((param) => RemoveItem(), (param) => CanRemoveItem());
                return _removeItemCommand;
            }
        }

        public ICommand MoveItemUpCommand {
            get {
                if (_moveItemUpCommand == null)
                    _moveItemUpCommand = new RelayCommandWithRS((param) => MoveItemUp(), (param) => CanMoveItemUp());
                return _moveItemUpCommand;
            }
        }

        public ICommand MoveItemDownCommand {
            get {
                if (_moveItemDownCommand == null)
                    _moveItemDownCommand = new RelayCommandWithRS((param) => MoveItemDown(), (param) => CanMoveItemDown());
                return _moveItemDownCommand;
            }
        }

        private bool CanRemoveItem() {
            // The Items.Count test adds nothing beyond a found selection, since a selected index
            // can only exist in a non-empty list.
            return IsAnyItemSelected() && Items.Count > 0;
        }

        private bool CanMoveItemUp() {
            // An index of -1 (no selection) and 0 (first row) both fail this test.
            return GetSelectedItemIndex() > 0;
        }

        private bool CanMoveItemDown() {
            return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
        }

        /// <summary>
        /// Uses _items directly, so Items must have been read before, or _items is still null.
        /// </summary>
        private void AddNewItem() {
            var newItem = new LConnectionItemInConfig();
            if (_items.Count > 0) {
                int selectedItemIndex = GetSelectedItemIndex();
                // The new row copies its values from the selected row, or from the last row when
                // nothing is selected.
                var lastItem = selectedItemIndex != -1 ? _items[selectedItemIndex] : _items.Last();
                // Bar1 and Bar2 are replaced by Bar3 so that copying does not add another Bar1 or
                // Bar2 row. Example: copying a Bar2 row gives a Bar3 row with the same covers and
                // distances.
                newItem.RowPos = (lastItem.BarShape == RowPosition.Bar1 || lastItem.BarShape == RowPosition.Bar2) ? RowPosition.Bar3 : lastItem.BarShape;
                // A new PersistModel is built so that the new row does not share the bar type
                // object with the row it copies.
                newItem.RebarBarType = new PersistModel() { Id = lastItem.RebarBarType.Id, Name = lastItem.RebarBarType.Name };
                newItem.InteriorCover = lastItem.InteriorCover;
                newItem.ExteriorCover = lastItem.ExteriorCover;
                newItem.LInterior = lastItem.LInterior;
                newItem.LExterior = lastItem.LExterior;
                newItem.DistA = lastItem.DistA;
                newItem.DistB = lastItem.DistB;
                newItem.LayoutDirection = lastItem.LayoutDirection;
                newItem.Spacing = lastItem.Spacing;
                newItem.StartOffset = lastItem.StartOffset;
                newItem.EndOffset = lastItem.EndOffset;
            }
            // The model and the wrapper list get the new row at the same end, which keeps their
            // indexes matching.
            Model.Items.Add(newItem);
            _items.Add(new LConnectionItemInConfigVM(newItem, _owner));
            CheckIfBar1OrBar2Exists();
        }

        private void RemoveItem() {
            int removeItemIndex = GetSelectedItemIndex();
            if (removeItemIndex != -1) {
                // The same index is removed from both lists to keep them aligned. The remaining
                // rows then refresh their shape lists, because a Bar1 or Bar2 row may have been
                // the one removed.
                Model.Items.RemoveAt(removeItemIndex);
                _items.RemoveAt(removeItemIndex);
                CheckIfBar1OrBar2Exists();
                ChangeProperty(nameof(LConnectionItemInConfigVM.BarShapes));
            }
        }

        private void MoveItemUp() {
            if (CanMoveItemUp()) {
                int moveItemUpIndex = GetSelectedItemIndex();
                // The wrapper is moved first, and then the model row at the same index is moved
                // the same way, so both orders stay equal.
                Items.Move(moveItemUpIndex, moveItemUpIndex - 1);
                var item = Model.Items[moveItemUpIndex];
                Model.Items.RemoveAt(moveItemUpIndex);
                Model.Items.Insert(moveItemUpIndex - 1, item);
            }
        }

        private void MoveItemDown() {
            if (CanMoveItemDown()) {
                int moveItemDownIndex = GetSelectedItemIndex();
                Items.Move(moveItemDownIndex, moveItemDownIndex + 1);
                var item = Model.Items[moveItemDownIndex];
                Model.Items.RemoveAt(moveItemDownIndex);
                Model.Items.Insert(moveItemDownIndex + 1, item);
            }
        }

        private bool IsAnyItemSelected() {
            return GetSelectedItemIndex() != -1;
        }

        private int GetSelectedItemIndex() {
            for (int i = 0; i < Items.Count; i++) {
                // The first selected row counts. With no selected row the result is -1.
                if (Items[i].IsSelectedInUi)
                    return i;
            }
            return -1;
        }

        public string Image {
            get {
                // Owners other than LOuter, BOuter and LInner fall through to the BInner picture.
                if (_owner == OwnerProperty.LOuter)
                    return LocalizedResourcePathProvider.GetImagePathBase()
                        + LocalizedResourcePathProvider.GetLocalizedFileName("LOuter.png");
                else if (_owner == OwnerProperty.BOuter)
                    return LocalizedResourcePathProvider.GetImagePathBase()
                        + LocalizedResourcePathProvider.GetLocalizedFileName("BOuter.png");
                else if (_owner == OwnerProperty.LInner)
                    return LocalizedResourcePathProvider.GetImagePathBase()
                        + LocalizedResourcePathProvider.GetLocalizedFileName("LInner.png");
                return LocalizedResourcePathProvider.GetImagePathBase()
                        + LocalizedResourcePathProvider.GetLocalizedFileName("BInner.png");
            }
        }

        private void payloadChanged(UpdateSettingsPayload payload) {
            // A single row has no other rows to restrict, so a shape change is ignored unless
            // there are at least two rows.
            if (payload.RowPosUpdate && Items.Count > 1) {
                CheckIfBar1OrBar2Exists();
                ChangeProperty(nameof(LConnectionItemInConfigVM.BarShapes));
            }
        }

        /// <summary>
        /// Flags are set per row. If some row holds Bar1 or Bar2, those rows get false and every
        /// other row gets true. If no row does, all rows get false. Example: shapes Bar1, Bar3,
        /// Bar4 give flags false, true, true.
        /// </summary>
        private void CheckIfBar1OrBar2Exists() {
            var items = _items.FindAllExt(x => x.BarShape == RowPosition.Bar1
                || x.BarShape == RowPosition.Bar2);
            for (int i = 0; i < _items.Count; i++) {
                if (items.Count() != 0) {
                    if (_items[i].BarShape == RowPosition.Bar1
                            || _items[i].BarShape == RowPosition.Bar2)
                        _items[i].Bar1OrBar2Exists = false;
                    else
                        _items[i].Bar1OrBar2Exists = true;
                }
                else
                    _items[i].Bar1OrBar2Exists = false;
            }
        }

        private void ChangeProperty(string propertyName) {
            int selectedItemIndex = GetSelectedItemIndex();
            // The selected row is skipped, and its BarShapes notice is not raised from here.
            for (int i = 0; i < _items.Count; i++) {
                if (i != selectedItemIndex)
                    _items[i].ChangeProperty(propertyName);
            }
        }

        #region Vars
        private ICommand _newItemCommand;
        private ICommand _removeItemCommand;
        private ICommand _moveItemUpCommand;
        private ICommand _moveItemDownCommand;
        #endregion
    }
}
