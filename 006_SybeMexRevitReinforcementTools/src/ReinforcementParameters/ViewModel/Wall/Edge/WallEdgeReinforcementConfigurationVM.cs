/*
 * Builds the view models behind the wall edge reinforcement settings.
 * WallEdgeReinforcementConfigurationVM wraps the whole configuration and creates one child per
 * edge group. The per-side editor OneSideEdgeSettingsVM keeps a list of item wrappers aligned
 * index for index with its model's Items list, so its add, remove and move commands change both
 * lists at the same position. The owner value passed down to each side decides which fields that
 * side shows. A separate preview view model picks its four side titles from the reinforcement type
 * once, at construction.
 */
using Ac.Mui;
using SybeMex.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Revit.WPFStyles.ObservableCollections;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge
{
    /// <summary>
    /// Edits one side's ordered list of edge bar items. The model list holds the stored data,
    /// _items holds one EdgeItemInConfigVM per model item at the same index, and the current
    /// selection is read from those wrappers' IsSelectedInUi flags.
    /// </summary>
    public class OneSideEdgeSettingsVM : ModelWrapperSimple<SideSettings<EdgeItemInConfig>>
    {
        private ObservableCollectionEx<EdgeItemInConfigVM> _items;
        /// <summary>
        /// Decides which search and leg fields are visible, and is handed to every item wrapper
        /// this side creates.
        /// </summary>
        private OwnerProperty _owner;

        /// <summary>
        /// The search-distance fields are labelled with the opening-width wording.
        /// </summary>
        public string MinSearchName { get; } = Ac.Mui.Localization.GetString(@"labelMinOpeningWidth", @"Min opening width");
        public string MaxSearchName { get; } = Ac.Mui.Localization.GetString(@"labelMaxOpeningWidth", @"Max opening width");

        /// <summary>
        /// Fixed visibilities: Hidden keeps the control's layout space, while Collapsed, used for
        /// CopyFrom, removes it.
        /// </summary>
        public Visibility BarShapeVisibility { get; } = Visibility.Hidden;

        public Visibility WallEdgeVisibility { get; } = Visibility.Hidden;

        public Visibility ExtensionVisibility { get; } = Visibility.Hidden;

        public Visibility BarLengthVisibility { get; } = Visibility.Hidden;

        public Visibility CopyFromVisibility { get; } = Visibility.Collapsed;

        public Visibility StartCoverVisibility { get; } = Visibility.Hidden;

        public OneSideEdgeSettingsVM(SideSettings<EdgeItemInConfig> model, OwnerProperty owner) : base(model)
        {
            _owner = owner;
        }

        public ObservableCollectionEx<EdgeItemInConfigVM> Items
        {
            get
            {
                // Rebuilds the wrappers when none exist yet or when the counts differ, e.g. after
                // the model list was edited elsewhere; a rebuild makes a new wrapper for every
                // model item instead of patching the old list.
                if (_items == null || _items.Count != Model.Items.Count)
                {
                    _items = new ObservableCollectionEx<EdgeItemInConfigVM>();

                    foreach (EdgeItemInConfig item in Model.Items)
                    {
                        _items.Add(new EdgeItemInConfigVM(item, _owner));
                    }
                }

                return _items;
            }
            set => SetProperty(ref _items, value);
        }

        private ICommand _newItemCommand;
        public ICommand NewItemCommand
        {
            get
            {
                if (_newItemCommand == null)
                {
                    _newItemCommand = new RelayCommandWithRS((param) =>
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
                    // Each command is created on first read and then reused; the second lambda is
                    // the command's availability check, delegating to the matching Can method.
                    _removeItemCommand = new RelayCommandWithRS((param) => { RemoveItem(); }, (param) => { return CanRemoveItem(); });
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
                    _moveItemUpCommand = new RelayCommandWithRS((param) => { MoveItemUp(); }, (param) => { return CanMoveItemUp(); });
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
                    _moveItemDownCommand = new RelayCommandWithRS((param) => { MoveItemDown(); }, (param) => { return CanMoveItemDown(); });
                }
                return _moveItemDownCommand;
            }
        }

        private bool CanRemoveItem()
        {
            return IsAnyItemSelected() && Items.Count > 0;
        }

        private bool CanMoveItemUp()
        {
            // An index above 0 already implies a selection, since no selection gives -1; the first
            // item cannot move up.
            return GetSelectedItemIndex() > 0;
        }

        private bool CanMoveItemDown()
        {
            // The selection check is needed here because -1 would pass the upper-bound test; with
            // 3 items, only indexes 0 and 1 can move down.
            return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
        }

        private void AddNewItem()
        {
            EdgeItemInConfig item = new EdgeItemInConfig();

            // With an empty list the new item keeps its defaults. Otherwise it copies settings
            // from the selected item, or from the last item when nothing is selected; with 3 items
            // and no selection it copies index 2.
            if (_items.Count > 0)
            {
                int idx = GetSelectedItemIndex();
                var orgItem = idx != -1 ? _items[idx] : _items.Last();

                item.Count = orgItem.Count;
                // A new PersistModel is built so the two items don't share one bar-type object and
                // a later edit to one doesn't change the other.
                item.RebarBarType = new PersistModel { Id = orgItem.RebarBarType.Id, Name = orgItem.RebarBarType.Name };
                item.AnchorageLength = orgItem.AnchorageLength;
                item.LShapeLegLength = orgItem.LShapeLegLength;
                item.LayerSide = orgItem.LayerSide;
                item.EdgeCover = orgItem.EdgeCover;
                item.ExteriorCover = orgItem.ExteriorCover;
                item.InteriorCover = orgItem.InteriorCover;
                item.EndCover = orgItem.EndCover;
                item.CoverSide = orgItem.CoverSide;
            }

            // Appending to both lists keeps the model and wrapper indexes aligned.
            Model.Items.Add(item);
            _items.Add(new EdgeItemInConfigVM(item, _owner));
        }

        private void RemoveItem()
        {
            int idx = GetSelectedItemIndex();

            // Nothing is removed when no item is selected; the same index is removed from both
            // lists so they stay aligned.
            if (idx != -1)
            {
                Model.Items.RemoveAt(idx);
                _items.RemoveAt(idx);
            }
        }

        private void MoveItemUp()
        {
            if (CanMoveItemUp())
            {
                int selectedItemIndex = GetSelectedItemIndex();
                // The wrapper list uses Move so the view sees a single move. The model item is
                // then taken out and reinserted one place earlier, so selected index 2 ends at
                // index 1 in both lists.
                Items.Move(selectedItemIndex, selectedItemIndex - 1);
                var itemToMove = Model.Items[selectedItemIndex];
                Model.Items.RemoveAt(selectedItemIndex);
                Model.Items.Insert(selectedItemIndex - 1, itemToMove);
            }
        }

        private void MoveItemDown()
        {
            if (CanMoveItemDown())
            {
                int selectedItemIndex = GetSelectedItemIndex();
                // Mirror of the upward move: index 1 of 3 ends at index 2 in both lists.
                Items.Move(selectedItemIndex, selectedItemIndex + 1);
                var itemToMove = Model.Items[selectedItemIndex];
                Model.Items.RemoveAt(selectedItemIndex);
                Model.Items.Insert(selectedItemIndex + 1, itemToMove);
            }
        }

        private bool IsAnyItemSelected()
        {
            return GetSelectedItemIndex() != -1;
        }

        private int GetSelectedItemIndex()
        {
            // Scans in list order and returns the first flagged wrapper's index, so if several are
            // flagged only the first counts; -1 means none is selected.
            for (int index = 0; index < Items.Count; index++)
            {
                if (Items[index].IsSelectedInUi) return index;
            }
            return -1;
        }

        #region UI

        public Visibility SearchDistVisibility
        {
            get
            {
                // Search distances show for every owner except the perimeter edge, while the
                // L-shape leg field below shows only for the perimeter edge.
                if (_owner != OwnerProperty.PerimeterEdge) return Visibility.Visible;

                return Visibility.Hidden;
            }
        }

        public Visibility AnchorageVisibility { get; } = Visibility.Visible;

        public Visibility LShapeLegVisibility
        {
            get
            {
                if (_owner == OwnerProperty.PerimeterEdge) return Visibility.Visible;

                return Visibility.Hidden;
            }
        }

        public Visibility BendBarsVisibility { get; } = Visibility.Visible;

        public Visibility PreviewVisibility { get; } = Visibility.Visible;

        #endregion UI
    }

    /// <summary>
    /// Holds four independent side editors for an opening; each is given its own owner value, so
    /// each side's item wrappers are created with that side's owner.
    /// </summary>
    public class OpeningEdgeSettingsVM : ModelWrapperSimple<MultipleSidesSettings<EdgeItemInConfig>>
    {
        public OneSideEdgeSettingsVM TopSettings { get; set; }
        public OneSideEdgeSettingsVM BottomSettings { get; set; }
        public OneSideEdgeSettingsVM LeftSettings { get; set; }
        public OneSideEdgeSettingsVM RightSettings { get; set; }

        public OpeningEdgeSettingsVM(MultipleSidesSettings<EdgeItemInConfig> model) : base(model)
        {
            TopSettings = new OneSideEdgeSettingsVM(model.TopSettings, OwnerProperty.OpeningTopEdgeBar);
            BottomSettings = new OneSideEdgeSettingsVM(model.BottomSettings, OwnerProperty.OpeningBottomEdgeBar);
            LeftSettings = new OneSideEdgeSettingsVM(model.LeftSettings, OwnerProperty.OpeningLeftEdgeBar);
            RightSettings = new OneSideEdgeSettingsVM(model.RightSettings, OwnerProperty.OpeningRightEdgeBar);

            LoadViewModel();
        }

        /// <summary>
        /// Reads and writes the model field directly; passing it by ref to SetProperty requires
        /// NotAsTop to be a field.
        /// </summary>
        public bool NotAsTop
        {
            get => Model.NotAsTop;
            set => SetProperty(ref Model.NotAsTop, value);
        }

        public bool NotAsLeft
        {
            get => Model.NotAsLeft;
            set => SetProperty(ref Model.NotAsLeft, value);
        }

        #region UI

        /// <summary>
        /// These titles have private setters and are set only by LoadViewModel, which the
        /// constructor runs before any binding can read them.
        /// </summary>
        public string OpenTopTitle { get; private set; }
        public string OpenBottomTitle { get; private set; }
        public string OpenLeftTitle { get; private set; }
        public string OpenRightTitle { get; private set; }

        private void LoadViewModel()
        {
            OpenTopTitle = Ac.Mui.Localization.GetString(@"labelTopEdgeBarConfiguration", @"Top Edge Bar Configuration");
            OpenBottomTitle = Ac.Mui.Localization.GetString(@"labelBottomEdgeBarConfiguration", @"Bottom Edge Bar Configuration");
            OpenLeftTitle = Ac.Mui.Localization.GetString(@"labelLeftEdgeBarConfiguration", @"Left Edge Bar Configuration");
            OpenRightTitle = Ac.Mui.Localization.GetString(@"labelRightEdgeBarConfiguration", @"Right Edge Bar Configuration");
        }

        #endregion UI
    }

    public class AddEdgeSettingsVM : ModelWrapperSimple<SingleSideSettings<AddEdgeItemInConfig>>
    {
        public OneSideAddEdgeSettingsVM SideSettings { get; set; }

        public AddEdgeSettingsVM(SingleSideSettings<AddEdgeItemInConfig> model, OwnerProperty owner) : base(model)
        {
            SideSettings = new OneSideAddEdgeSettingsVM(model.SideSettings, owner);
        }
    }

    public class PerimeterEdgeSettingsVM : ModelWrapperSimple<SingleSideSettings<EdgeItemInConfig>>
    {
        public OneSideEdgeSettingsVM SideSettings { get; set; }

        /// <summary>
        /// Perimeter settings always use the PerimeterEdge owner, which hides the search distances
        /// and shows the L-shape leg field.
        /// </summary>
        public PerimeterEdgeSettingsVM(SingleSideSettings<EdgeItemInConfig> model) : base(model)
        {
            SideSettings = new OneSideEdgeSettingsVM(model.SideSettings, OwnerProperty.PerimeterEdge);
        }
    }

    /// <summary>
    /// Root view model. The opening, door and window groups share the ExtendEdgeSettingsVM type,
    /// differ only by owner value, and each also receives this root instance; the perimeter and
    /// additional groups use their own wrapper types.
    /// </summary>
    public class WallEdgeReinforcementConfigurationVM : ModelWrapperSimple<WallEdgeReinforcementConfiguration>
    {
        public ExtendEdgeSettingsVM OpeningsSettings { get; set; }

        public ExtendEdgeSettingsVM DoorSettings { get; set; }

        public ExtendEdgeSettingsVM WindowSettings { get; set; }

        public PerimeterEdgeSettingsVM PerimeterSettings { get; set; }

        public AddEdgeSettingsVM AdditionalSettings { get; set; }

        public WallEdgeReinforcementConfigurationVM(WallEdgeReinforcementConfiguration model) : base(model)
        {
            OpeningsSettings = new ExtendEdgeSettingsVM(model.OpeningsSettings, OwnerProperty.OpeningEdge, this);
            DoorSettings = new ExtendEdgeSettingsVM(model.DoorSettings, OwnerProperty.DoorEdge, this);
            WindowSettings = new ExtendEdgeSettingsVM(model.WindowSettings, OwnerProperty.WindowEdge, this);
            PerimeterSettings = new PerimeterEdgeSettingsVM(model.PerimeterSettings);
            AdditionalSettings = new AddEdgeSettingsVM(model.AdditionalSettings, OwnerProperty.AdditionalEdge);
        }
    }

    public class WallEdgeReinforcementDifferentFromAnotherSideVM : ModelWrapperSimple<WallEdgeReinforcementDifferentFromAnotherSide>
    {
        public WallEdgeReinforcementDifferentFromAnotherSideVM(WallEdgeReinforcementDifferentFromAnotherSide model) : base(model)
        {
        }

        /// <summary>
        /// Same ref-to-field pattern as the opening settings' flags, on a model that has no
        /// per-side editors here.
        /// </summary>
        public bool NotAsTop
        {
            get => Model.NotAsTop;
            set => SetProperty(ref Model.NotAsTop, value);
        }

        public bool NotAsLeft
        {
            get => Model.NotAsLeft;
            set => SetProperty(ref Model.NotAsLeft, value);
        }
    }

    /// <summary>
    /// Supplies titles and connection settings for the four opening sides in the preview. Each
    /// connection object starts as a new CustomConnectionBase, so all four are non-null from
    /// construction, and every setter raises change notification.
    /// </summary>
    public class WallEdgeReinforcementPreviewConfigurationVM : BindableBase
    {
        private string _openingRightEdgeBarTitle;
        private CustomConnectionBase _openingTopEdgeBarSettings = new CustomConnectionBase();
        private CustomConnectionBase _openingBottomEdgeBarSettings = new CustomConnectionBase();
        private CustomConnectionBase _openingLeftEdgeBarSettings = new CustomConnectionBase();
        private CustomConnectionBase _openingRightEdgeBarSettings = new CustomConnectionBase();

        public WallEdgeReinforcementPreviewConfigurationVM(ReinforcementType reinforcementType)
        {
            LoadViewModel(reinforcementType);
        }

        public CustomConnectionBase OpeningTopEdgeBarSettings
        {
            get => _openingTopEdgeBarSettings;
            set => SetProperty(ref _openingTopEdgeBarSettings, value);
        }

        public CustomConnectionBase OpeningBottomEdgeBarSettings
        {
            get => _openingBottomEdgeBarSettings;
            set => SetProperty(ref _openingBottomEdgeBarSettings, value);
        }

        public CustomConnectionBase OpeningLeftEdgeBarSettings
        {
            get => _openingLeftEdgeBarSettings;
            set => SetProperty(ref _openingLeftEdgeBarSettings, value);
        }

        public CustomConnectionBase OpeningRightEdgeBarSettings
        {
            get => _openingRightEdgeBarSettings;
            set => SetProperty(ref _openingRightEdgeBarSettings, value);
        }

        #region UI

        private string _openingTopEdgeBarTitle;
        private string _openingBottomEdgeBarTitle;
        private string _openingLeftEdgeBarTitle;
        public string OpeningTopEdgeBarTitle
        {
            get => _openingTopEdgeBarTitle;
            set => SetProperty(ref _openingTopEdgeBarTitle, value);
        }
        public string OpeningBottomEdgeBarTitle
        {
            get => _openingBottomEdgeBarTitle;
            set => SetProperty(ref _openingBottomEdgeBarTitle, value);
        }
        public string OpeningLeftEdgeBarTitle
        {
            get => _openingLeftEdgeBarTitle;
            set => SetProperty(ref _openingLeftEdgeBarTitle, value);
        }
        public string OpeningRightEdgeBarTitle
        {
            get => _openingRightEdgeBarTitle;
            set => SetProperty(ref _openingRightEdgeBarTitle, value);
        }

        private void LoadViewModel(ReinforcementType reinforcementType)
        {
            // Only Edge and UStirrup set titles; for any other reinforcement type, all four titles
            // stay null.
            if (reinforcementType == ReinforcementType.Edge)
            {
                OpeningTopEdgeBarTitle = Ac.Mui.Localization.GetString(@"labelTopEdgeBarConfiguration", @"Top Edge Bar Configuration");
                OpeningBottomEdgeBarTitle = Ac.Mui.Localization.GetString(@"labelBottomEdgeBarConfiguration", @"Bottom Edge Bar Configuration");
                OpeningLeftEdgeBarTitle = Ac.Mui.Localization.GetString(@"labelLeftEdgeBarConfiguration", @"Left Edge Bar Configuration");
                OpeningRightEdgeBarTitle = Ac.Mui.Localization.GetString(@"labelRightEdgeBarConfiguration", @"Right Edge Bar Configuration");
            }
            else if (reinforcementType == ReinforcementType.UStirrup)
            {
                OpeningTopEdgeBarTitle = Ac.Mui.Localization.GetString(@"labelTopUStirrupBarConfiguration", @"Top U-Stirrup Bar Configuration");
                OpeningBottomEdgeBarTitle = Ac.Mui.Localization.GetString(@"labelBottomUStirrupBarConfiguration", @"Bottom U-Stirrup Bar Configuration");
                OpeningLeftEdgeBarTitle = Ac.Mui.Localization.GetString(@"labelLeftEdgeUStirrupConfiguration", @"Left Edge U-Stirrup Configuration");
                OpeningRightEdgeBarTitle = Ac.Mui.Localization.GetString(@"labelRightEdgeBarConfiguration", @"Right Edge U-Stirrup Configuration");
            }
        }

        #endregion UI
    }
}
