/*
 * Backs the column stirrup settings form and follows the same pattern as the main-bar view model.
 * Item view models are kept in a list beside Model.Items and are rebuilt whenever the counts
 * differ. The add, remove and move commands keep both lists index-aligned, and the selected row is
 * the first one flagged IsSelectedInUi. Unlike the main-bar view model, it subscribes to no
 * events; each stirrup item receives the main-bar and parent configurations.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column
{
    public class ColumnStirrupBarConfigVM : ModelWrapperSimple<ColumnStirrupBarConfig>
    {
        private ICommand _newItemCommand;
        private ICommand _removeItemCommand;
        private ICommand _moveItemUpCommand;
        private ICommand _moveItemDownCommand;
        /// <summary>
        /// Not read here directly; it is passed into every stirrup item view model.
        /// </summary>
        private ColumnMainBarConfigVM _mainBarConfig;
        /// <summary>
        /// Parent configuration: its BType sets ColumnVisibility, and it is passed to each stirrup
        /// item.
        /// </summary>
        private ColumnReinforcementConfigVM _config;

        public CommonSettingsVM CommonSettings { get; set; }

        /// <summary>
        /// Mirrors Model.Items one-to-one while the counts match.
        /// </summary>
        private ObservableCollectionEx<ColumnStirrupItemInConfigVM> _items = new ObservableCollectionEx<ColumnStirrupItemInConfigVM>();

        public ColumnStirrupBarConfigVM(ColumnStirrupBarConfig model, ColumnMainBarConfigVM mainBarConfig, ColumnReinforcementConfigVM config) : base(model)
        {
            CommonSettings = new CommonSettingsVM(model.CommonSettings);
            _mainBarConfig = mainBarConfig;
            _config = config;

        }

        public Visibility ColumnVisibility
        {
            get
            {
                // Hidden for round sections; Hidden keeps the layout space reserved.
                if (_config.BType != SectionShape.Round) return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public ObservableCollectionEx<ColumnStirrupItemInConfigVM> Items
        {
            get
            {
                // A rebuild discards existing item view models and any selection they held; for an
                // empty model, every read clears and adds nothing.
                if (_items.Count == 0 || _items.Count != Model.Items.Count)
                {
                    _items.Clear();
                    foreach (var stirrupItemInConfig in Model.Items)
                    {
                        _items.Add(new ColumnStirrupItemInConfigVM(stirrupItemInConfig, OwnerProperty.ColumnStirrup, _mainBarConfig, _config));
                    }
                }

                return _items;
            }
            // The getter still rebuilds an assigned collection if its count differs from
            // Model.Items.
            set => SetProperty(ref _items, value);
        }

        public ICommand NewItemCommand
        {
            get
            {
                // Created once and reused, so bindings always get the same command instance.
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

        public ICommand RemoveItemCommand
        {
            get
            {
                if (_removeItemCommand == null)
                {
                    _removeItemCommand = new RelayCommandWithRS(
                        param =>
                        {
                            RemoveItem();
                        },
                        param => CanRemoveItem());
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
                    _moveItemUpCommand = new RelayCommandWithRS(
                        param =>
                        {
                            MoveItemUp();
                        },
                        param => CanMoveItemUp());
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
                    _moveItemDownCommand = new RelayCommandWithRS(
                        param =>
                        {
                            MoveItemDown();
                        },
                        param => CanMoveItemDown());
                }

                return _moveItemDownCommand;
            }
        }

        private bool CanRemoveItem()
        {
            // A found selection already implies Count > 0.
            if (IsAnyItemSelected() == true && Items.Count > 0) return true;
            return false;
        }

        private bool CanMoveItemUp()
        {
            int index = GetSelectedItemIndex();
            // Rejects both no selection (-1) and the first row.
            return index > 0;
        }

        private bool CanMoveItemDown()
        {
            // Required because -1 would otherwise satisfy the upper bound check.
            if (IsAnyItemSelected() == false) return false;

            int index = GetSelectedItemIndex();
            return index < Items.Count - 1;
        }

        private void AddNewItem()
        {
            // With no existing rows, the new row keeps model defaults.
            ColumnStirrupItemInConfig newModel = new ColumnStirrupItemInConfig();


            if (Items.Count > 0)
            {
                // The template is the selected row, or the last row when none is selected.
                int index = GetSelectedItemIndex();
                ColumnStirrupItemInConfigVM item;
                if (index != -1) item = Items[index];
                else item = Items.Last();

                newModel.RowPos = item.RowPos;
                // Bar and hook types are copied into new PersistModel instances rather than shared
                // with the template row.
                newModel.RebarBarType = new PersistModel { Id = item.RebarBarType.Id, Name = item.RebarBarType.Name };
                newModel.BarShape = item.BarShape;
                newModel.StartHookType = new PersistModel { Id = item.StartHookType.Id, Name = item.StartHookType.Name };
                newModel.EndHookType = new PersistModel { Id = item.EndHookType.Id, Name = item.EndHookType.Name };
                newModel.LayoutType = item.LayoutType;
                newModel.FirstBar = item.FirstBar;
                newModel.SecondBar = item.SecondBar;
                newModel.TopExtension = item.TopExtension;
                newModel.Offset = item.Offset;
                newModel.L1 = item.L1;
                newModel.L2 = item.L2;
                newModel.L3 = item.L3;
                newModel.StepL1 = item.StepL1;
                newModel.StepL2 = item.StepL2;
                newModel.StepL3 = item.StepL3;
                newModel.StartOffset = item.StartOffset;
                newModel.EndOffset = item.EndOffset;

            }


            // Only the model grows; the notification makes bindings re-read Items, which then
            // rebuilds from the model.
            Model.Items.Add(newModel);
            OnPropertyChanged("Items");
        }

        private void RemoveItem()
        {
            int index = GetSelectedItemIndex();
            if (index != -1)
            {
                // The view-model list is removed from first, while the counts still agree.
                // Reversing the order would make this Items read rebuild the list first and then
                // remove a second row.
                Items.RemoveAt(index);
                Model.Items.RemoveAt(index);
            }
        }

        private void MoveItemUp()
        {
            if (CanMoveItemUp() == true)
            {
                int index = GetSelectedItemIndex();
                // Both lists are moved at the same index so the rows stay aligned, and the count
                // is unchanged, so no rebuild follows.
                Items.Move(index, index - 1);

                var item = Model.Items[index];
                Model.Items.RemoveAt(index);
                Model.Items.Insert(index - 1, item);
            }

            // The notification is raised even when the move was refused.
            OnPropertyChanged("Items");
        }

        private void MoveItemDown()
        {
            if (CanMoveItemDown() == true)
            {
                int index = GetSelectedItemIndex();
                Items.Move(index, index + 1);

                var item = Model.Items[index];
                Model.Items.RemoveAt(index);
                Model.Items.Insert(index + 1, item);
            }

            OnPropertyChanged("Items");
        }

        private bool IsAnyItemSelected()
        {
            if (GetSelectedItemIndex() == -1) return false;
            return true;
        }

        /// <summary>
        /// Returns the first selected row's index or -1; it reads through the Items getter, which
        /// may rebuild the list.
        /// </summary>
        private int GetSelectedItemIndex()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].IsSelectedInUi == true) return i;
            }

            return -1;
        }

    }
}
