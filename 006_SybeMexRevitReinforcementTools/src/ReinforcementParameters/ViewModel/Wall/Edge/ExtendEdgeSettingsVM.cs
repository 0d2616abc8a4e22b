using System.Linq;
using System.Windows.Input;
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge
{
    /// <summary>
    /// Thin wrapper that passes owner and config through to the side settings, where the list
    /// editing happens.
    /// </summary>
    public class ExtendEdgeSettingsVM : ModelWrapperSimple<SingleSideSettings<ExtendEdgeItemInConfig>>
    {
        public OneSideExtendEdgeSettingsVM SideSettings { get; set; }

        public ExtendEdgeSettingsVM(SingleSideSettings<ExtendEdgeItemInConfig> model, OwnerProperty owner, WallEdgeReinforcementConfigurationVM config)
            : base(model)
        {
            SideSettings = new OneSideExtendEdgeSettingsVM(model.SideSettings, owner, config);
        }
    }

    /// <summary>
    /// Edits the edge bar list of openings, doors or windows. Every change is applied to both
    /// Model.Items and the view-model list so the two stay aligned index by index; the copy
    /// commands replace the list with copies of a sibling list of the same configuration.
    /// </summary>
    public class OneSideExtendEdgeSettingsVM : ModelWrapperSimple<SideSettings<ExtendEdgeItemInConfig>>
    {
        private readonly OwnerProperty _owner;
        private readonly WallEdgeReinforcementConfigurationVM _config;
        private ObservableCollectionEx<ExtendEdgeItemInConfigVM> _items;
        private ICommand _newItemCommand;
        private ICommand _removeItemCommand;
        private ICommand _moveItemUpCommand;
        private ICommand _moveItemDownCommand;
        private ICommand _copyFromOpenOrDoorCommand;
        private ICommand _copyFromDoorOrWindowCommand;

        public OneSideExtendEdgeSettingsVM(SideSettings<ExtendEdgeItemInConfig> model, OwnerProperty owner, WallEdgeReinforcementConfigurationVM config)
            : base(model)
        {
            _owner = owner;
            _config = config;
        }

        /// <summary>
        /// Rebuilt from the model when the cache is empty or the counts differ, which drops the
        /// selection held on the old wrappers.
        /// </summary>
        public ObservableCollectionEx<ExtendEdgeItemInConfigVM> Items
        {
            get
            {
                if (_items == null || _items.Count != Model.Items.Count)
                {
                    _items = new ObservableCollectionEx<ExtendEdgeItemInConfigVM>();
                    foreach (var item in Model.Items)
                    {
                        _items.Add(new ExtendEdgeItemInConfigVM(item, _owner));
                    }
                }

                return _items;
            }
            set => SetProperty(ref _items, value);
        }

        public ICommand NewItemCommand => _newItemCommand ?? (_newItemCommand = new RelayCommandWithRS(param => AddNewItem()));

        public ICommand RemoveItemCommand => _removeItemCommand ?? (_removeItemCommand = new RelayCommandWithRS(param => RemoveItem(), param => CanRemoveItem()));

        public ICommand MoveItemUpCommand => _moveItemUpCommand ?? (_moveItemUpCommand = new RelayCommandWithRS(param => MoveItemUp(), param => CanMoveItemUp()));

        public ICommand MoveItemDownCommand => _moveItemDownCommand ?? (_moveItemDownCommand = new RelayCommandWithRS(param => MoveItemDown(), param => CanMoveItemDown()));

        public ICommand CopyFromOpenOrDoorCommand => _copyFromOpenOrDoorCommand ?? (_copyFromOpenOrDoorCommand = new RelayCommandWithRS(param => CopyOpenOrDoorItems()));

        public ICommand CopyFromDoorOrWindowCommand => _copyFromDoorOrWindowCommand ?? (_copyFromDoorOrWindowCommand = new RelayCommandWithRS(param => CopyDoorOrWindowItems()));

        public string MinSearchName => _owner == OwnerProperty.DoorEdge
            ? Localization.GetString(@"labelMinDoorWidth", "Min door width")
            : _owner == OwnerProperty.WindowEdge
                ? Localization.GetString(@"labelMinWindowWidth", "Min window width")
                : Localization.GetString(@"labelMinOpeningWidth", "Min opening width");

        public string MaxSearchName => _owner == OwnerProperty.DoorEdge
            ? Localization.GetString(@"labelMaxDoorWidth", "Max door width")
            : _owner == OwnerProperty.WindowEdge
                ? Localization.GetString(@"labelMaxWindowWidth", "Max window width")
                : Localization.GetString(@"labelMaxOpeningWidth", "Max opening width");

        /// <summary>
        /// The opening list copies from doors in its first button; every other list from openings.
        /// </summary>
        public string CopyOpenOrDoorName => _owner == OwnerProperty.OpeningEdge
            ? Localization.GetString(@"labelCopyFromDoor", "Copy from Door")
            : Localization.GetString(@"labelCopyFromOpening", "Copy from Opening");

        /// <summary>
        /// The window list copies from doors in its second button; every other list from windows.
        /// </summary>
        public string CopyDoorOrWindowName => _owner == OwnerProperty.WindowEdge
            ? Localization.GetString(@"labelCopyFromDoor", "Copy from Door")
            : Localization.GetString(@"labelCopyFromWindow", "Copy from Window");

        private bool CanRemoveItem()
        {
            return IsAnyItemSelected() && Items.Count > 0;
        }

        private bool CanMoveItemUp()
        {
            return GetSelectedItemIndex() > 0;
        }

        private bool CanMoveItemDown()
        {
            return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
        }

        /// <summary>
        /// A new item copies the selected item, or the last one when nothing is selected; an empty
        /// list gets a default item.
        /// </summary>
        private void AddNewItem()
        {
            var item = new ExtendEdgeItemInConfig();
            if (Items.Count > 0)
            {
                int index = GetSelectedItemIndex();
                CopyItem(index != -1 ? _items[index] : _items.Last(), item);
            }

            Model.Items.Add(item);
            _items.Add(new ExtendEdgeItemInConfigVM(item, _owner));
        }

        private void RemoveItem()
        {
            int index = GetSelectedItemIndex();
            if (index != -1)
            {
                Model.Items.RemoveAt(index);
                _items.RemoveAt(index);
            }
        }

        private void MoveItemUp()
        {
            if (CanMoveItemUp())
            {
                int index = GetSelectedItemIndex();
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

        /// <summary>
        /// The first item flagged as selected in the UI, or -1.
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

        /// <summary>
        /// An opening copies from doors, a door or a window from openings. Any other owner does
        /// nothing.
        /// </summary>
        private void CopyOpenOrDoorItems()
        {
            switch (_owner)
            {
                case OwnerProperty.OpeningEdge:
                    ReplaceItems(_config.DoorSettings.SideSettings.Items);
                    break;
                case OwnerProperty.DoorEdge:
                case OwnerProperty.WindowEdge:
                    ReplaceItems(_config.OpeningsSettings.SideSettings.Items);
                    break;
            }
        }

        /// <summary>
        /// An opening or a door copies from windows, a window from doors. Any other owner does
        /// nothing.
        /// </summary>
        private void CopyDoorOrWindowItems()
        {
            switch (_owner)
            {
                case OwnerProperty.OpeningEdge:
                case OwnerProperty.DoorEdge:
                    ReplaceItems(_config.WindowSettings.SideSettings.Items);
                    break;
                case OwnerProperty.WindowEdge:
                    ReplaceItems(_config.DoorSettings.SideSettings.Items);
                    break;
            }
        }

        /// <summary>
        /// Clears this list and its model list, then appends a field-by-field copy of each source
        /// item, so the copies share no PersistModel with the source.
        /// </summary>
        private void ReplaceItems(ObservableCollectionEx<ExtendEdgeItemInConfigVM> source)
        {
            Items.Clear();
            Model.Items.Clear();
            foreach (var sourceItem in source)
            {
                var item = new ExtendEdgeItemInConfig();
                CopyItem(sourceItem, item);
                Model.Items.Add(item);
                _items.Add(new ExtendEdgeItemInConfigVM(item, _owner));
            }

            OnPropertyChanged(nameof(Items));
        }

        private static void CopyItem(ExtendEdgeItemInConfigVM source, ExtendEdgeItemInConfig target)
        {
            target.Count = source.Count;
            target.RebarBarType = new PersistModel { Id = source.RebarBarType.Id, Name = source.RebarBarType.Name };
            target.MinSearchDist = source.MinSearchDist;
            target.MaxSearchDist = source.MaxSearchDist;
            target.AnchorageLength = source.AnchorageLength;
            target.LShapeLegLength = source.LShapeLegLength;
            target.Extension = source.Extension;
            target.WallEdge = source.WallEdge;
            target.BendBarsAtEdge = source.BendBarsAtEdge;
            target.LayerSide = source.LayerSide;
            target.EdgeCover = source.EdgeCover;
            target.ExteriorCover = source.ExteriorCover;
            target.InteriorCover = source.InteriorCover;
            target.EndCover = source.EndCover;
            target.CoverSide = source.CoverSide;
        }
    }
}
