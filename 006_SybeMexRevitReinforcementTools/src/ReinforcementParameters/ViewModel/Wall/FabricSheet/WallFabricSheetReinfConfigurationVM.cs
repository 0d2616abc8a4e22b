using System.Linq;
using System.Windows.Input;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.FabricSheet;
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.FabricSheet
{
    /// <summary>
    /// Wraps the wall fabric sheet configuration and builds the area settings view model once from
    /// the model's settings.
    /// </summary>
    public class WallFabricSheetReinfConfigurationVM : ModelWrapperSimple<WallFabricSheetReinfConfiguration>
    {
        public FabricSheetSettingsVM AreaFabricSheetSettings { get; set; }

        public WallFabricSheetReinfConfigurationVM(WallFabricSheetReinfConfiguration model) : base(model)
        {
            AreaFabricSheetSettings = new FabricSheetSettingsVM(model.AreaFabricSheetSettings);
        }
    }

    /// <summary>
    /// Wraps the single-side settings and exposes one side view model tagged as the wall's fabric
    /// area.
    /// </summary>
    public class FabricSheetSettingsVM : ModelWrapperSimple<SingleSideSettings<FabricSheetItemInConfig>>
    {
        public OneSideFabricSheetSettingsVM SideSettings { get; set; }

        public FabricSheetSettingsVM(SingleSideSettings<FabricSheetItemInConfig> model) : base(model)
        {
            SideSettings = new OneSideFabricSheetSettingsVM(model.SideSettings, OwnerProperty.StructuralFabricArea);
        }
    }

    /// <summary>
    /// View model for the list of fabric sheet rules; every list edit is applied to both
    /// Model.Items and the wrapper list so their indexes stay aligned.
    /// </summary>
    public class OneSideFabricSheetSettingsVM : ModelWrapperSimple<SideSettings<FabricSheetItemInConfig>>
    {
        private readonly OwnerProperty _owner;
        private ObservableCollectionEx<FabricSheetItemInConfigVM> _items;
        private ICommand _newItemCommand;
        private ICommand _removeItemCommand;
        private ICommand _moveItemUpCommand;
        private ICommand _moveItemDownCommand;

        public OneSideFabricSheetSettingsVM(SideSettings<FabricSheetItemInConfig> model, OwnerProperty owner) : base(model)
        {
            _owner = owner;
        }

        /// <summary>
        /// Rebuilt from the model whenever the counts differ, which drops the selection held on the
        /// old wrappers.
        /// </summary>
        public ObservableCollectionEx<FabricSheetItemInConfigVM> Items
        {
            get
            {
                if (_items == null || _items.Count != Model.Items.Count)
                {
                    _items = new ObservableCollectionEx<FabricSheetItemInConfigVM>();
                    foreach (var item in Model.Items)
                    {
                        _items.Add(new FabricSheetItemInConfigVM(item, _owner));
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
        /// A new rule copies the selected rule, or the last one when none is selected; with an empty
        /// list it keeps the model defaults.
        /// </summary>
        private void AddNewItem()
        {
            var item = new FabricSheetItemInConfig();
            if (Items.Count > 0)
            {
                int index = GetSelectedItemIndex();
                var source = index != -1 ? _items[index] : _items.Last();
                item.MajorBar = source.MajorBar;
                item.RebarBarType = new PersistModel { Id = source.RebarBarType.Id, Name = source.RebarBarType.Name };
                item.ExteriorCover = source.ExteriorCover;
                item.InteriorCover = source.InteriorCover;
                item.MajorLapSpliceLength = source.MajorLapSpliceLength;
                item.MinorLapSpliceLength = source.MinorLapSpliceLength;
                item.LapSplicePosition = source.LapSplicePosition;
                item.HorLayoutRule = source.HorLayoutRule;
                item.VerLayoutRule = source.VerLayoutRule;
                item.SheetLayoutDirection = source.SheetLayoutDirection;
            }

            Model.Items.Add(item);
            _items.Add(new FabricSheetItemInConfigVM(item, _owner));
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
        /// The first rule flagged as selected in the UI, or -1.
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
    }
}
