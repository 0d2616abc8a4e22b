/*
 * Edits one side's list of diagonal rebar items and keeps a wrapper collection in step with the
 * model's item list, index by index. The add, remove and move commands act on the item flagged as
 * selected in the UI. They change both lists in the same way, so a position in one list always
 * matches the same position in the other. Two copy commands clear this owner's list in the parent
 * configuration and refill it with copies of a sibling list (door, window or opening). The owner
 * value set at construction decides the copy sources, the label texts, the image and which
 * controls are shown.
 */
using System.Windows;
using System.Windows.Input;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal;
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Revit.WPFStyles.ObservableCollections;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using Ac.Mui;
using System.Linq;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Diagonal
{
    public class OneSideDiagSettingsVM : ModelWrapperSimple<SideSettings<DiagItemInConfig>>
    {
        public OneSideDiagSettingsVM(SideSettings<DiagItemInConfig> model, OwnerProperty owner, WallDiagReinforcementConfigurationVM config)
            : base(model)
        {
            // The owner is fixed for the life of the instance, and every owner-dependent property
            // reads it on each get.
            _owner = owner;
            // The parent configuration is kept so the copy commands can reach the sibling door,
            // window and opening lists.
            _config = config;
        }
        private ObservableCollectionEx<DiagItemInConfigVM> _items;
        public ObservableCollectionEx<DiagItemInConfigVM> Items
        {
            get
            {
                // The wrappers are rebuilt when they are missing or when the model list has a
                // different count. For example, after an item is added to the model elsewhere, a
                // count of 3 against 2 makes a new collection. New wrappers replace the old ones,
                // so any state held only on the old wrappers, such as the selection flag, is lost.
                // A reorder that keeps the same count does not trigger a rebuild.
                if (_items == null || _items.Count != Model.Items.Count)
                {
                    _items = new ObservableCollectionEx<DiagItemInConfigVM>();
                    foreach (DiagItemInConfig item in Model.Items)
                    {
                        _items.Add(new DiagItemInConfigVM(item, _owner));
                    }
                }
                return _items;
            }
            set { SetProperty(ref _items, value); }
        }
        private OwnerProperty _owner;
        /// <summary>
        /// These five are fixed at Hidden for every owner, so the matching controls never show for
        /// diagonal items.
        /// </summary>
        public Visibility BarShapeVisibility { get; } = Visibility.Hidden;
        public Visibility ExtensionVisibility { get; } = Visibility.Hidden;
        public Visibility AnchorageVisibility { get; } = Visibility.Hidden;
        public Visibility LShapeLegVisibility { get; } = Visibility.Hidden;
        public Visibility StartCoverVisibility { get; } = Visibility.Hidden;

        private ICommand _newItemCommand;
        public ICommand NewItemCommand
        {
            get
            {
                // Each command is created on first access and cached, so bindings always get the
                // same instance.
                if (_newItemCommand == null)
                {
                    _newItemCommand = new RelayCommandWithRS(param =>
                    {
                        AddNewItem();
                    });
                }
                return _newItemCommand;
            }
        }

        private ICommand _removeItemCommand;
        public ICommand RemoveItemCommand
        {
            get
            {
                if (_removeItemCommand == null)
                {
                    _removeItemCommand = new RelayCommandWithRS(param =>
                    {
                        RemoveItem();
                    }, param => CanRemoveItem());
                }
                return _removeItemCommand;
            }
        }

        private ICommand _moveItemUpCommand;
        public ICommand MoveItemUpCommand
        {
            get
            {
                if (_moveItemUpCommand == null)
                {
                    _moveItemUpCommand = new RelayCommandWithRS(param =>
                    {
                        MoveItemUp();
                    }, param => CanMoveItemUp());
                }
                return _moveItemUpCommand;
            }
        }

        private ICommand _moveItemDownCommand;
        public ICommand MoveItemDownCommand
        {
            get
            {
                if (_moveItemDownCommand == null)
                {
                    _moveItemDownCommand = new RelayCommandWithRS(param =>
                    {
                        MoveItemDown();
                    }, param => CanMoveItemDown());
                }
                return _moveItemDownCommand;
            }
        }

        private ICommand _copyFromOpenOrDoorCommand;
        public ICommand CopyFromOpenOrDoorCommand
        {
            get
            {
                if (_copyFromOpenOrDoorCommand == null)
                {
                    _copyFromOpenOrDoorCommand = new RelayCommandWithRS(param =>
                    {
                        CopyOpenOrDoorItems();
                    });
                }
                return _copyFromOpenOrDoorCommand;
            }
        }
        private ICommand _copyFromDoorOrWindowCommand;
        public ICommand CopyFromDoorOrWindowCommand
        {
            get
            {
                if (_copyFromDoorOrWindowCommand == null)
                {
                    _copyFromDoorOrWindowCommand = new RelayCommandWithRS(param =>
                    {
                        CopyDoorOrWindowItems();
                    });
                }
                return _copyFromDoorOrWindowCommand;
            }
        }
        /// <summary>
        /// This holds the source list chosen by a copy command, and GetItems reads it right after
        /// it is set.
        /// </summary>
        private ObservableCollectionEx<DiagItemInConfigVM> _copyItems;
        private bool CanRemoveItem()
        {
            // The count check adds nothing once a selection exists, because a selected index only
            // comes from an existing item.
            return IsAnyItemSelected() && Items.Count > 0;
        }

        private bool CanMoveItemUp()
        {
            int selectedIndex = GetSelectedItemIndex();
            // An index above zero already implies a selection: none selected gives -1, and the
            // first item cannot move up.
            return selectedIndex > 0;
        }

        private bool CanMoveItemDown()
        {
            int selectedIndex = GetSelectedItemIndex();
            // Example: with 3 items and index 2 selected, 2 < 2 is false, so the last item cannot
            // move down.
            return IsAnyItemSelected() && selectedIndex < Items.Count - 1;
        }

        private void AddNewItem()
        {
            DiagItemInConfig itemInConfig = new DiagItemInConfig();
            // The new item copies the selected item, or the last item when none is selected. For
            // example, with 3 items and no selection, item 2 is the template. An empty list gives
            // a default item.
            if (_items.Count > 0)
            {
                int index = GetSelectedItemIndex();
                var viewModelInUi = index != -1 ? _items[index] : _items.Last();
                itemInConfig.MinSearchDist = viewModelInUi.MinSearchDist;
                itemInConfig.MaxSearchDist = viewModelInUi.MaxSearchDist;
                itemInConfig.Count = viewModelInUi.Count;
                itemInConfig.WallEdge = viewModelInUi.WallEdge;
                // A new PersistModel is created so the new item does not share the bar-type object
                // with its template.
                itemInConfig.RebarBarType = new PersistModel() { Id = viewModelInUi.RebarBarType.Id, Name = viewModelInUi.RebarBarType.Name };
                itemInConfig.BarLength = viewModelInUi.BarLength;
                itemInConfig.LayerSide = viewModelInUi.LayerSide;
                itemInConfig.EdgeCover = viewModelInUi.EdgeCover;
                itemInConfig.ExteriorCover = viewModelInUi.ExteriorCover;
                itemInConfig.InteriorCover = viewModelInUi.InteriorCover;
                itemInConfig.EndCover = viewModelInUi.EndCover;
                itemInConfig.BendBarsAtEdge = viewModelInUi.BendBarsAtEdge;
            }

            // The item is always appended at the end, whatever is selected. It goes to both lists
            // so their indices stay aligned.
            Model.Items.Add(itemInConfig);
            _items.Add(new DiagItemInConfigVM(itemInConfig, _owner));
        }

        private void RemoveItem()
        {
            int selectedItemIndex = GetSelectedItemIndex();
            if (selectedItemIndex != -1)
            {
                // The same index is removed from the model and the wrappers. This is correct only
                // because the two lists are kept in the same order.
                Model.Items.RemoveAt(selectedItemIndex);
                _items.RemoveAt(selectedItemIndex);
            }
        }

        private void MoveItemUp()
        {
            if (CanMoveItemUp())
            {
                int index = GetSelectedItemIndex();
                // The wrapper moves first, then the model item at the same index is taken out and
                // reinserted one place higher. Example: index 2 goes to 1 in both lists, and the
                // selected item stays selected at index 1.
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
                // This mirrors MoveItemUp. The guard in CanMoveItemDown keeps index + 1 within the
                // list.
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

        private int GetSelectedItemIndex()
        {
            // Returns the first wrapper flagged as selected, or -1 when none is. Reading Items can
            // rebuild the wrappers first.
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].IsSelectedInUi)
                {
                    return i;
                }
            }
            return -1;
        }
        private void CopyOpenOrDoorItems()
        {
            // Opening owners copy from the door list, while door and window owners copy from the
            // opening list. Both the view-model list and the model list are cleared first, so
            // their counts stay equal and the Items getter does not rebuild in between.
            switch (_owner)
            {
                case OwnerProperty.OpeningDiagonalEdgeBar:
                case OwnerProperty.OpeningDiagonal:
                    _copyItems = _config.DoorSettings.SideSettings.Items;
                    _config.OpeningSettings.SideSettings.Items.Clear();
                    _config.Model.OpeningSettings.SideSettings.Items.Clear();
                    GetItems();
                    // The change is raised so bindings read the refilled Items again.
                    OnPropertyChanged(nameof(Items));
                    break;
                
                case OwnerProperty.DoorDiagonal:
                    _copyItems = _config.OpeningSettings.SideSettings.Items;
                    _config.DoorSettings.SideSettings.Items.Clear();
                    _config.Model.DoorSettings.SideSettings.Items.Clear();
                    GetItems();
                    OnPropertyChanged(nameof(Items));
                    break;
                
                case OwnerProperty.WindowDiagonal:
                    _copyItems = _config.OpeningSettings.SideSettings.Items;
                    _config.WindowSettings.SideSettings.Items.Clear();
                    _config.Model.WindowSettings.SideSettings.Items.Clear();
                    GetItems();
                    OnPropertyChanged(nameof(Items));
                    break;
            }
        }
        private void CopyDoorOrWindowItems()
        {
            // Opening and door owners copy from the window list, and window owners copy from the
            // door list. This matches the label chosen in CopyDoorOrWindowName.
            switch (_owner)
            {
                case OwnerProperty.OpeningDiagonalEdgeBar:
                case OwnerProperty.OpeningDiagonal:
                    _copyItems = _config.WindowSettings.SideSettings.Items;
                    _config.OpeningSettings.SideSettings.Items.Clear();
                    _config.Model.OpeningSettings.SideSettings.Items.Clear();
                    GetItems();
                    OnPropertyChanged(nameof(Items));
                    break;
                
                case OwnerProperty.DoorDiagonal:
                    _copyItems = _config.WindowSettings.SideSettings.Items;
                    _config.DoorSettings.SideSettings.Items.Clear();
                    _config.Model.DoorSettings.SideSettings.Items.Clear();
                    GetItems();
                    OnPropertyChanged(nameof(Items));
                    break;
                
                case OwnerProperty.WindowDiagonal:
                    _copyItems = _config.DoorSettings.SideSettings.Items;
                    _config.WindowSettings.SideSettings.Items.Clear();
                    _config.Model.WindowSettings.SideSettings.Items.Clear();
                    GetItems();
                    OnPropertyChanged(nameof(Items));
                    break;
            }
        }
        
        /// <summary>
        /// Each source wrapper is turned into a new model item with its values copied one by one
        /// and a fresh bar-type object. The new item is then added to both this model list and the
        /// wrapper list, so edits to the copies leave the source untouched.
        /// </summary>
        private void GetItems()
        {
            foreach (var viewModelInUi in _copyItems)
            {
                var itemInConfig = new DiagItemInConfig();
                itemInConfig.MinSearchDist = viewModelInUi.MinSearchDist;
                itemInConfig.MaxSearchDist = viewModelInUi.MaxSearchDist;
                itemInConfig.Count = viewModelInUi.Count;
                itemInConfig.WallEdge = viewModelInUi.WallEdge;
                itemInConfig.RebarBarType = new PersistModel() { Id = viewModelInUi.RebarBarType.Id, Name = viewModelInUi.RebarBarType.Name };
                itemInConfig.BarLength = viewModelInUi.BarLength;
                itemInConfig.LayerSide = viewModelInUi.LayerSide;
                itemInConfig.EdgeCover = viewModelInUi.EdgeCover;
                itemInConfig.ExteriorCover = viewModelInUi.ExteriorCover;
                itemInConfig.InteriorCover = viewModelInUi.InteriorCover;
                itemInConfig.EndCover = viewModelInUi.EndCover;
                itemInConfig.BendBarsAtEdge = viewModelInUi.BendBarsAtEdge;
                Model.Items.Add(itemInConfig);
                _items.Add(new DiagItemInConfigVM(itemInConfig, _owner));
            }
        }

        /// <summary>
        /// Door, window and opening owners show the door front-view picture, and every other owner
        /// gets no image path.
        /// </summary>
        public string Image =>
            _owner == OwnerProperty.DoorDiagonal || _owner == OwnerProperty.WindowDiagonal ||
            _owner == OwnerProperty.OpeningDiagonal
                ? LocalizedResourcePathProvider.GetImagePathBase() +
                  LocalizedResourcePathProvider.GetLocalizedFileName("door_diagonal_front_view.png") : null;
        /// <summary>
        /// The label names door or window width for those owners, and opening width for every other
        /// owner.
        /// </summary>
        public string MinSearchName => _owner == OwnerProperty.DoorDiagonal
            ? Localization.GetString(@"labelMinDoorWidth", "Min door width")
            : _owner == OwnerProperty.WindowDiagonal
                ? Localization.GetString(@"labelMinWindowWidth", "Min window width")
                : Localization.GetString(@"labelMinOpeningWidth", "Min opening width");
        public string MaxSearchName => _owner == OwnerProperty.DoorDiagonal
            ? Localization.GetString(@"labelMaxDoorWidth", "Max door width")
            : _owner == OwnerProperty.WindowDiagonal
                ? Localization.GetString(@"labelMaxWindowWidth", "Max window width")
                : Localization.GetString(@"labelMaxOpeningWidth", "Max opening width");
        /// <summary>
        /// OpeningDiagonal gets the door label, which matches the door source that
        /// CopyOpenOrDoorItems uses for it. Other owners get the opening label.
        /// </summary>
        public string CopyOpenOrDoorName => _owner == OwnerProperty.OpeningDiagonal
            ? Localization.GetString(@"labelCopyFromDoor", "Copy from Door")
            : Localization.GetString(@"labelCopyFromOpening", "Copy from Opening");
        public string CopyDoorOrWindowName => _owner == OwnerProperty.WindowDiagonal
            ? Localization.GetString(@"labelCopyFromDoor", "Copy from Door")
            : Localization.GetString(@"labelCopyFromWindow", "Copy from Window");
        /// <summary>
        /// The wall edge field shows only for door, window and opening owners.
        /// </summary>
        public Visibility WallEdgeVisibility =>
            _owner == OwnerProperty.DoorDiagonal || _owner == OwnerProperty.WindowDiagonal ||
            _owner == OwnerProperty.OpeningDiagonal
                ? Visibility.Visible
                : Visibility.Hidden;
        /// <summary>
        /// Only the perimeter owner hides the search distance range.
        /// </summary>
        public Visibility SearchDistVisibility =>
            _owner == OwnerProperty.PerimeterDiagonal
                ? Visibility.Hidden
                : Visibility.Visible;
        public Visibility BarLengthVisibility { get; }
        public Visibility BendBarsVisibility { get; }
        public Visibility PreviewVisibility =>
            _owner == OwnerProperty.DoorDiagonal || _owner == OwnerProperty.WindowDiagonal ||
            _owner == OwnerProperty.OpeningDiagonal
                ? Visibility.Hidden
                : Visibility.Visible;
        /// <summary>
        /// The copy buttons take no space for owners without sibling lists to copy from.
        /// </summary>
        public Visibility CopyFromVisibility =>
            _owner != OwnerProperty.DoorDiagonal && _owner != OwnerProperty.WindowDiagonal &&
            _owner != OwnerProperty.OpeningDiagonal
                ? Visibility.Collapsed
                : Visibility.Visible;

        /// <summary>
        /// This is the parent configuration that holds all four diagonal settings, used only by the
        /// copy commands.
        /// </summary>
        private WallDiagReinforcementConfigurationVM _config;
    }
}
