/*
 * Edits the ordered list of U-stirrup items for one opening, door or window setting. It keeps the
 * wrapper list and the model's Items list in step, index by index. Items rebuilds the wrappers
 * whenever the two counts differ. The add, remove and move commands find the selected row through
 * IsSelectedInUi and apply the same change to both lists. The two copy commands reach through the
 * shared configuration to replace the target's items with field-by-field copies of another owner's
 * items. The owner also picks the localized labels.
 */
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using System.Windows.Input;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Revit.WPFStyles.ObservableCollections;
using System.Linq;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup
{
    public class SideUStirrupSettingsVM : ModelWrapperSimple<SideSettings<UStirrupItemInConfig>>
    {
        /// <summary>
        /// Wrapper at index i must wrap Model.Items[i], so every add, remove or move below touches
        /// both lists at the same index.
        /// </summary>
        private ObservableCollectionEx<UStirrupItemInConfigVM> _items;
        /// <summary>
        /// Built once when the object is created, from the provider's base path and localized file
        /// name.
        /// </summary>
        public string Image { get; } = $"{LocalizedResourcePathProvider.GetImagePathBase()}{LocalizedResourcePathProvider.GetLocalizedFileName("door_stirrup_plan_view.png")}";
        private OwnerProperty _owner;
        private ICommand _newItemCommand;
        private ICommand _removeItemCommand;
        private ICommand _moveItemUpCommand;
        private ICommand _moveItemDownCommand;
        private ICommand _copyFromOpenOrDoorCommand;
        private ICommand _copyFromDoorOrWindowCommand;
        /// <summary>
        /// Holds a reference to another owner's live wrapper list between a copy command and
        /// GetItems; it is not a snapshot.
        /// </summary>
        private ObservableCollectionEx<UStirrupItemInConfigVM> _copyItems;

        /// <summary>
        /// Shared configuration view model, used only by the copy commands to reach the opening,
        /// door and window sides and their models.
        /// </summary>
        private WallUStirrupReinforcementConfigurationVM _config;

        public SideUStirrupSettingsVM(SideSettings<UStirrupItemInConfig> model, OwnerProperty owner, WallUStirrupReinforcementConfigurationVM config)
            : base(model)
        {
            _owner = owner;
            _config = config; 
        }

        public ObservableCollectionEx<UStirrupItemInConfigVM> Items
        {
            get
            {
                // Rebuilds all wrappers when the list is missing or the counts differ. For
                // example, 3 model items against 2 wrappers gives 3 new wrapper objects. A change
                // that keeps the count equal is not detected here.
                if (_items == null || _items.Count != Model.Items.Count)
                {
                    _items = new ObservableCollectionEx<UStirrupItemInConfigVM>();
                    foreach (var item in Model.Items)
                    {
                        _items.Add(new UStirrupItemInConfigVM(item, _owner));
                    }
                }
                return _items;
            }
            // Replaces the wrapper list without touching the model. The next get rebuilds it if
            // the counts no longer match.
            set => SetProperty(ref _items, value);
        }
        public ICommand NewItemCommand
        {
            get
            {
                if (_newItemCommand == null)
                {
                    // Each command is created on first read and cached, so every binding gets the
                    // same instance.
                    _newItemCommand = new RelayCommandWithRS(param => AddNewItem());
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
                    // The second delegate is CanRemoveItem, which gates removal on a selected row.
                    _removeItemCommand = new RelayCommandWithRS(param => RemoveItem(), param => CanRemoveItem());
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
                    _moveItemUpCommand = new RelayCommandWithRS(param => MoveItemUp(), param => CanMoveItemUp());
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
                    _moveItemDownCommand = new RelayCommandWithRS(param => MoveItemDown(), param => CanMoveItemDown());
                }
                return _moveItemDownCommand;
            }
        }
        public ICommand CopyFromOpenOrDoorCommand
        {
            get
            {
                if (_copyFromOpenOrDoorCommand == null)
                {
                    _copyFromOpenOrDoorCommand = new RelayCommandWithRS(param => CopyOpenOrDoorItems());
                }
                return _copyFromOpenOrDoorCommand;
            }
        }
        public ICommand CopyFromDoorOrWindowCommand
        {
            get
            {
                if (_copyFromDoorOrWindowCommand == null)
                {
                    _copyFromDoorOrWindowCommand = new RelayCommandWithRS(param => CopyDoorOrWindowItems());
                }
                return _copyFromDoorOrWindowCommand;
            }
        }

        private bool CanRemoveItem()
        {
            // Holds only when a row is selected, and a selected row implies at least one item.
            return IsAnyItemSelected() && Items.Count > 0;
        }
        private bool CanMoveItemUp()
        {
            // False both with no selection (-1) and when the first row is selected. With the third
            // row selected, index 2 > 0 gives true.
            return GetSelectedItemIndex() > 0;
        }
        private bool CanMoveItemDown()
        {
            // The selection check excludes -1, which would otherwise pass the bound test. With 3
            // items, index 1 gives 1 < 2, true; index 2 gives 2 < 2, false.
            return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
        }
        private void AddNewItem()
        {
            var newStirrupItemInConfig = new UStirrupItemInConfig();
            // Uses _items directly, so the Items getter must have run once for it to exist. On an
            // empty list the new item keeps UStirrupItemInConfig's own defaults.
            if (_items.Count > 0)
            {
                var selectedIndex = GetSelectedItemIndex();
                // The template is the selected row, or the last row when nothing is selected.
                var item = selectedIndex != -1 ? _items[selectedIndex] : _items.Last();
                newStirrupItemInConfig.MinSearchDist = item.MinSearchDist;
                newStirrupItemInConfig.MaxSearchDist = item.MaxSearchDist;
                newStirrupItemInConfig.WallEdge = item.WallEdge;
                newStirrupItemInConfig.BarShape = item.BarShape;
                // Bar type and hook type get new PersistModel instances so the new item does not
                // share those objects with its template. The other fields are copied as values.
                newStirrupItemInConfig.RebarBarType = new PersistModel() { Id = item.RebarBarType.Id, Name = item.RebarBarType.Name };
                newStirrupItemInConfig.MinLength = item.MinLength;
                newStirrupItemInConfig.BarLength = item.BarLength;
                newStirrupItemInConfig.EdgeCover = item.EdgeCover;
                newStirrupItemInConfig.InteriorCover = item.InteriorCover;
                newStirrupItemInConfig.ExteriorCover = item.ExteriorCover;
                newStirrupItemInConfig.LayoutRef = item.LayoutRef;
                newStirrupItemInConfig.Spacing = item.Spacing;
                newStirrupItemInConfig.EqualOffsets = item.EqualOffsets;
                newStirrupItemInConfig.StartOffset = item.StartOffset;
                newStirrupItemInConfig.EndOffset = item.EndOffset;
                newStirrupItemInConfig.CreateOShape = item.CreateOShape;
                newStirrupItemInConfig.WidthForOShape = item.WidthForOShape;
                newStirrupItemInConfig.RebarHookType = new PersistModel() { Id = item.RebarHookType.Id, Name = item.RebarHookType.Name };
            }
            // The new item is appended at the end of both lists, whatever the selection, so
            // indexes stay matched.
            Model.Items.Add(newStirrupItemInConfig);
            _items.Add(new UStirrupItemInConfigVM(newStirrupItemInConfig, _owner));
        }
        private void RemoveItem()
        {
            var selectedIndex = GetSelectedItemIndex();
            if (selectedIndex != -1)
            {
                // The same index is removed from model and wrappers. With no selection nothing
                // changes.
                Model.Items.RemoveAt(selectedIndex);
                _items.RemoveAt(selectedIndex);
            }
        }
        private void MoveItemUp()
        {
            // Rechecked because the command can be executed without its condition having been
            // queried.
            if (CanMoveItemUp())
            {
                // The index is read before the move, because after Move the scan would find the
                // selected wrapper at its new index.
                var selectedIndex = GetSelectedItemIndex();
                // For example, index 2: the wrapper moves to 1, then model item 2 is taken out and
                // reinserted at 1, keeping both lists aligned.
                Items.Move(selectedIndex, selectedIndex - 1);

                var selectedModelItem = Model.Items[selectedIndex];
                Model.Items.RemoveAt(selectedIndex);
                Model.Items.Insert(selectedIndex - 1, selectedModelItem);
            }
        }
        private void MoveItemDown()
        {
            if (CanMoveItemDown())
            {
                var selectedIndex = GetSelectedItemIndex();
                // Mirror of MoveItemUp. With index 1, the wrapper goes to 2 and model item 1 is
                // reinserted at 2.
                Items.Move(selectedIndex, selectedIndex + 1);

                var selectedModelItem = Model.Items[selectedIndex];
                Model.Items.RemoveAt(selectedIndex);
                Model.Items.Insert(selectedIndex + 1, selectedModelItem);
            }
        }
        private bool IsAnyItemSelected()
        {
            return GetSelectedItemIndex() != -1;
        }
        private int GetSelectedItemIndex()
        {
            // Linear scan through the Items getter, which may rebuild the wrappers first. The
            // first flagged row wins if several are flagged, and the scan returns -1 when none
            // are.
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].IsSelectedInUi)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// An opening owner copies from the door side; door and window owners copy from the opening
        /// side. Other owners do nothing. The target's wrappers and model items are cleared before
        /// GetItems refills them.
        /// </summary>
        private void CopyOpenOrDoorItems()
        {
            switch (_owner)
            {
                case OwnerProperty.OpeningUStirrup:
                    // The source list is captured before clearing. It belongs to another side, so
                    // the clear below does not empty it.
                    _copyItems = _config.DoorSettings.SideSettings.Items;
                    _config.OpeningSettings.SideSettings.Items.Clear();
                    // GetItems appends to this instance's Model.Items and _items, so the cleared
                    // lists and the refilled lists match only when the configuration's side for
                    // this owner is this instance.
                    _config.Model.OpeningSettings.SideSettings.Items.Clear();
                    GetItems();
                    break;
                case OwnerProperty.DoorUStirrup:
                    _copyItems = _config.OpeningSettings.SideSettings.Items;
                    _config.DoorSettings.SideSettings.Items.Clear();
                    _config.Model.DoorSettings.SideSettings.Items.Clear();
                    GetItems();
                    break;
                case OwnerProperty.WindowUStirrup:
                    _copyItems = _config.OpeningSettings.SideSettings.Items;
                    _config.WindowSettings.SideSettings.Items.Clear();
                    _config.Model.WindowSettings.SideSettings.Items.Clear();
                    GetItems();
                    break;
            }
        }
        /// <summary>
        /// Opening and door owners copy from the window side, and a window owner copies from the
        /// door side, matching the labels in CopyDoorOrWindowName.
        /// </summary>
        private void CopyDoorOrWindowItems()
        {
            switch (_owner)
            {
                case OwnerProperty.OpeningUStirrup:
                    _copyItems = _config.WindowSettings.SideSettings.Items;
                    _config.OpeningSettings.SideSettings.Items.Clear();
                    _config.Model.OpeningSettings.SideSettings.Items.Clear();
                    GetItems();
                    break;
                case OwnerProperty.DoorUStirrup:
                    _copyItems = _config.WindowSettings.SideSettings.Items;
                    _config.DoorSettings.SideSettings.Items.Clear();
                    _config.Model.DoorSettings.SideSettings.Items.Clear();
                    GetItems();
                    break;
                case OwnerProperty.WindowUStirrup:
                    _copyItems = _config.DoorSettings.SideSettings.Items;
                    _config.WindowSettings.SideSettings.Items.Clear();
                    _config.Model.WindowSettings.SideSettings.Items.Clear();
                    GetItems();
                    break;
            }
        }
        /// <summary>
        /// Copies each source wrapper's fields into a new model item in source order; for example,
        /// two source items give two new items. Bar and hook types get new PersistModel objects,
        /// and each new item is appended to both lists.
        /// </summary>
        private void GetItems()
        {
            foreach (var item in _copyItems)
            {
                var newStirrupItemInConfig = new UStirrupItemInConfig();
                newStirrupItemInConfig.MinSearchDist = item.MinSearchDist;
                newStirrupItemInConfig.MaxSearchDist = item.MaxSearchDist;
                newStirrupItemInConfig.WallEdge = item.WallEdge;
                newStirrupItemInConfig.BarShape = item.BarShape;
                newStirrupItemInConfig.RebarBarType = new PersistModel() { Id = item.RebarBarType.Id, Name = item.RebarBarType.Name };
                newStirrupItemInConfig.MinLength = item.MinLength;
                newStirrupItemInConfig.BarLength = item.BarLength;
                newStirrupItemInConfig.EdgeCover = item.EdgeCover;
                newStirrupItemInConfig.InteriorCover = item.InteriorCover;
                newStirrupItemInConfig.ExteriorCover = item.ExteriorCover;
                newStirrupItemInConfig.LayoutRef = item.LayoutRef;
                newStirrupItemInConfig.Spacing = item.Spacing;
                newStirrupItemInConfig.EqualOffsets = item.EqualOffsets;
                newStirrupItemInConfig.StartOffset = item.StartOffset;
                newStirrupItemInConfig.EndOffset = item.EndOffset;
                newStirrupItemInConfig.CreateOShape = item.CreateOShape;
                newStirrupItemInConfig.WidthForOShape = item.WidthForOShape;
                newStirrupItemInConfig.RebarHookType = new PersistModel() { Id = item.RebarHookType.Id, Name = item.RebarHookType.Name };

                Model.Items.Add(newStirrupItemInConfig);
                _items.Add(new UStirrupItemInConfigVM(newStirrupItemInConfig, _owner));
            }
        }

        /// <summary>
        /// The door and window owners get their own wording; every other owner, opening included,
        /// gets the opening wording.
        /// </summary>
        public string MinSearchName
        {
            get
            {
                string name;
                if (_owner == OwnerProperty.DoorUStirrup)
                    name = Localization.GetString("labelMinDoorWidth", "Min door width");
                else if (_owner == OwnerProperty.WindowUStirrup)
                    name = Localization.GetString("labelMinWindowWidth", "Min window width");
                else 
                    name = Localization.GetString("labelMinOpeningWidth", "Min opening width");
                return name;
            }
        }
        public string MaxSearchName
        {
            get
            {
                string name;
                if (_owner == OwnerProperty.DoorUStirrup)
                    name = Localization.GetString("labelMaxDoorWidth", "Max door width");
                else if (_owner == OwnerProperty.WindowUStirrup)
                    name = Localization.GetString("labelMaxWindowWidth", "Max window width");
                else
                    name = Localization.GetString("labelMaxOpeningWidth", "Max opening width");
                return name;
            }
        }
        /// <summary>
        /// Names the source that CopyOpenOrDoorItems uses: the opening side for every owner except
        /// the opening owner, which copies from the door side.
        /// </summary>
        public string CopyOpenOrDoorName
        {
            get
            {
                string name;
                if (_owner != OwnerProperty.OpeningUStirrup)
                    name = Localization.GetString("labelCopyFromOpening", "Copy from Opening");
                else
                    name = Localization.GetString("labelCopyFromDoor", "Copy from Door");
                return name;
            }
        }
        /// <summary>
        /// Names the source that CopyDoorOrWindowItems uses: the window side for every owner except
        /// the window owner, which copies from the door side.
        /// </summary>
        public string CopyDoorOrWindowName
        {
            get
            {
                string name;
                if (_owner != OwnerProperty.WindowUStirrup)
                    name = Localization.GetString("labelCopyFromWindow", "Copy from Window");
                else
                    name = Localization.GetString("labelCopyFromDoor", "Copy from Door");
                return name;
            }
        }
    }
}
