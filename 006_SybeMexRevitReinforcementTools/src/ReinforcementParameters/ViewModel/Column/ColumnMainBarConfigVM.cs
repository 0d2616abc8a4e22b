/*
 * Backs the column main-bar settings form: it wraps the main-bar model and exposes its items,
 * flags and commands to WPF bindings. It keeps a list of item view models alongside Model.Items,
 * and rebuilds that list whenever the two counts differ. The add, remove and move commands edit
 * both lists in step so that index i refers to the same row in each. The selected row is the first
 * item whose IsSelectedInUi is true. Visibility, enabled state and the explanatory image all
 * follow the section shape held by the parent configuration. An UpdateSettingsEvent subscription
 * makes later items in a row position take the first item's vertical distance and position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SybeMex.CollectionExtensions;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Events;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SybeMex.Revit.ReinforcementTools.Services;
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column
{
    public class ColumnMainBarConfigVM : ModelWrapperSimple<ColumnMainBarConfig>
    {
        /// <summary>
        /// Holds the path computed by the last read of Image; every read recomputes it, so the
        /// field is never used as a cache.
        /// </summary>
        private string _image;
        /// <summary>
        /// Parent configuration: its BType decides shape-dependent properties, and it is handed to
        /// every item view model.
        /// </summary>
        private ColumnReinforcementConfigVM _config;
        /// <summary>
        /// Each command field is created on first read of its property and then reused, so every
        /// binding receives the same command instance.
        /// </summary>
        private ICommand _newItemCommand;
        private ICommand _removeItemCommand;
        private ICommand _moveItemUpCommand;
        private ICommand _moveItemDownCommand;

        public CommonSettingsVM CommonSettings { get; set; }

        /// <summary>
        /// Mirrors Model.Items one-to-one while the counts match; the Items getter rebuilds it when
        /// they diverge.
        /// </summary>
        private ObservableCollectionEx<ColumnMainItemInConfigVM> _items = new ObservableCollectionEx<ColumnMainItemInConfigVM>();
        /// <summary>
        /// Fixed pack URIs into this assembly's resources, unlike Image, which depends on section
        /// shape and localization.
        /// </summary>
        public string Image2 { get; } = @"pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\Resources\Bend_rebar_270x260.jpg";
        public string ImageCrank { get; } = @"pack://application:,,,/SybeMex.Revit.ReinforcementTools;component\Resources\Cranked_rebar_270x260.jpg";

        public string LabelL { get; } = Ac.Mui.Localization.GetString("labelL", "L");

        /// <summary>
        /// Each instance adds its own subscription to the shared event aggregator, so every
        /// constructed view model reacts to UpdateSettingsEvent.
        /// </summary>
        public ColumnMainBarConfigVM(ColumnMainBarConfig model, ColumnReinforcementConfigVM config) : base(model)
        {
            CommonSettings = new CommonSettingsVM(model.CommonSettings);
            _config = config;
            RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>().Subscribe(payloadChanged);
        }

        public Visibility EndColumnVisibility
        {
            get
            {
                // Visible only for the beam tool; Hidden, unlike Collapsed, still reserves the
                // element's layout space.
                if (GlobalToolHelper.ToolType != ToolType.BeamReinforcement) return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        public Visibility MainColumnVisibility
        {
            get
            {
                // MainColumnVisibility and RotateVisibility are complementary: a round section
                // shows the rotate controls and hides the main-column ones.
                if (_config.BType != SectionShape.Round) return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public Visibility RotateVisibility
        {
            get
            {
                if (_config.BType == SectionShape.Round) return Visibility.Visible;
                return Visibility.Hidden;
            }
        }
        /// <summary>
        /// Corner-bar rotation only applies to non-round sections.
        /// </summary>
        public bool IsRotateCornerBars45Enabled => _config.BType != SectionShape.Round;

        public string Image
        {
            get
            {
                // The path is the localized image base followed by a localized file name per
                // shape; any shape not listed yields the literal "-1".
                if (_config.BType == SectionShape.Rect) _image = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("CR_rect_main_bar_settings.png");
                else if (_config.BType == SectionShape.LRight) _image = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("BR_L main bar expl_970x320.png");
                else if (_config.BType == SectionShape.TInvertSym) _image = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("BR_IT_main bar expl_970x320.png");
                else if (_config.BType == SectionShape.Round) _image = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("Round_main_rebar_270x260.jpg");
                else _image = "-1";

                return _image;
            }
        }

        public ObservableCollectionEx<ColumnMainItemInConfigVM> Items
        {
            get
            {
                // Rebuilds when the list is empty or out of step with the model, discarding
                // existing item view models and their UI state. For example, after AddNewItem the
                // model holds 4 rows and this list 3, so all 4 are recreated. An empty model
                // re-enters this branch on every read but adds nothing.
                if (_items.Count == 0 || _items.Count != Model.Items.Count)
                {
                    _items.Clear();
                    foreach (var mainItemInConfig in Model.Items)
                    {
                        _items.Add(new ColumnMainItemInConfigVM(mainItemInConfig, OwnerProperty.ColumnMainBar, _config));
                    }
                }

                return _items;
            }
            // Replacing the collection does not stop the getter from rebuilding it if its count
            // differs from Model.Items.
            set => SetProperty(ref _items, value);
        }

        public bool UseRatioForCrank
        {
            get => Model.UseRatioForCrank;
            // The model member is passed by ref, so the value is written straight into the wrapped
            // model.
            set => SetProperty(ref Model.UseRatioForCrank, value);
        }

        public bool RotateCornerBars45
        {
            get => Model.RotateCornerBars45;
            set => SetProperty(ref Model.RotateCornerBars45, value);
        }

        public bool MeasureFromBarEnd
        {
            get => Model.MeasureFromBarEnd;
            set => SetProperty(ref Model.MeasureFromBarEnd, value);
        }

        /// <summary>
        /// A new command is created on every read, and it runs an empty handler.
        /// </summary>
        public RelayCommandWithRS InteractiveHelpCommand => new RelayCommandWithRS(InteractiveHelpExecute);

        public ICommand NewItemCommand
        {
            get
            {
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
            // index > 0 rules out both no selection (-1) and the first row.
            return index > 0;
        }

        private bool CanMoveItemDown()
        {
            // Without this guard, no selection (-1) would pass the bound check below; with 3
            // items, -1 < 2 is true.
            if (IsAnyItemSelected() == false) return false;

            int index = GetSelectedItemIndex();
            return index < Items.Count - 1;
        }

        private void AddNewItem()
        {
            // With no existing rows, the new row keeps the model's default values.
            ColumnMainItemInConfig newModel = new ColumnMainItemInConfig();

            if (Items.Count > 0)
            {
                // The new row copies the selected row, or the last row when nothing is selected.
                int index = GetSelectedItemIndex();
                ColumnMainItemInConfigVM item;
                if (index != -1) item = Items[index];
                else item = Items.Last();

                newModel.RowPos = item.RowPos;
                // New PersistModel instances are created, so the new row does not share these
                // objects with its template.
                newModel.RebarBarType = new PersistModel { Id = item.RebarBarType.Id, Name = item.RebarBarType.Name };
                newModel.Count = item.Count;
                newModel.Rotate = item.Rotate;
                newModel.StartCoupler = new PersistModel { Id = item.StartCoupler.Id, Name = item.StartCoupler.Name};
                newModel.EndCoupler = new PersistModel { Id = item.EndCoupler.Id, Name = item.EndCoupler.Name };
                newModel.HorPos = item.HorPos;
                newModel.VerPos = item.VerPos;
                newModel.HorLayoutRule = item.HorLayoutRule;
                newModel.HorDist = item.HorDist;
                newModel.VerDist = item.VerDist;
                newModel.StartOffset = item.StartOffset;
                newModel.EndOffset = item.EndOffset;
                newModel.DistFromTop = item.DistFromTop;
                newModel.CrankTopHorDist = item.CrankTopHorDist;
                newModel.CrankTopVerDist = item.CrankTopVerDist;
                newModel.DistFromBot = item.DistFromBot;
                newModel.CrankBotHorDist = item.CrankBotHorDist;
                newModel.CrankBotVerDist = item.CrankBotVerDist;
                newModel.LayoutDirection = item.LayoutDirection;
                newModel.L1 = item.L1;

            }


            // Only the model is changed here; the notification makes bindings re-read Items, whose
            // getter sees the count mismatch and rebuilds every item view model.
            Model.Items.Add(newModel);
            OnPropertyChanged("Items");
        }

        private void RemoveItem()
        {
            int index = GetSelectedItemIndex();
            if (index != -1)
            {
                // The view-model list is changed first, while the counts still match. If the model
                // were changed first, the next Items read would rebuild to n-1 entries, and this
                // RemoveAt would then drop a second row.
                Items.RemoveAt(index);
                Model.Items.RemoveAt(index);
            }
        }

        /// <summary>
        /// Intentionally has no effect; InteractiveHelpCommand runs this.
        /// </summary>
        private void InteractiveHelpExecute(object param)
        {
        }

        private void MoveItemUp()
        {
            if (CanMoveItemUp() == true)
            {
                int index = GetSelectedItemIndex();
                // Both lists are reordered at the same index so they stay aligned. For example,
                // selected index 2 moves to 1 in each, and the model count is unchanged, so no
                // rebuild follows.
                Items.Move(index, index -1);

                var item = Model.Items[index];
                Model.Items.RemoveAt(index);
                Model.Items.Insert(index - 1, item);
            }

            // The change notification is raised even when no move happened.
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
        /// Only the first selected row counts. Each call reads Items through its getter, which may
        /// rebuild the list.
        /// </summary>
        private int GetSelectedItemIndex()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].IsSelectedInUi == true) return i;
            }

            return -1;
        }

        private void payloadChanged(UpdateSettingsPayload payload)
        {
            // Runs only on row-position updates with at least one item, then checks fifteen row
            // positions in turn.
            if (payload.RowPosUpdate == true && Items.Count != 0)
            {
                CheckRowPos(RowPosition.Top1);
                CheckRowPos(RowPosition.Top2);
                CheckRowPos(RowPosition.Top3);
                CheckRowPos(RowPosition.Bot1);
                CheckRowPos(RowPosition.Bot2);
                CheckRowPos(RowPosition.Bot3);
                CheckRowPos(RowPosition.SeatTop1);
                CheckRowPos(RowPosition.SeatTop2);
                CheckRowPos(RowPosition.SeatTop3);
                CheckRowPos(RowPosition.TopProtrusion);
                CheckRowPos(RowPosition.BotProtrusion);
                CheckRowPos(RowPosition.Center);
                CheckRowPos(RowPosition.Center2);
                CheckRowPos(RowPosition.Center3);
                CheckRowPos(RowPosition.Center4);
            }
        }
        private void CheckRowPos(RowPosition rowPos)
        {
            // Gathers the rows that share this row position in list order, with their indexes.
            List<ColumnMainItemInConfigVM> tempList = _items.FindAllExt(x => x.Model.RowPos == rowPos).ToList();
            List<int> tempIndexList = new List<int>();
            foreach (var item in tempList)
            {
                int index = _items.IndexOf(item);
                tempIndexList.Add(index);
            }
            if (tempList.Count > 0)
            {
                for (var index = 0; index < tempIndexList.Count; index++)
                {
                    var i = tempIndexList[index];
                    // The first row in the group keeps VerDist editable, and each later row copies
                    // the first row's VerDist and VerPos and is locked. For example, if Top1 rows
                    // sit at indexes 1, 3 and 4, rows 3 and 4 take row 1's values. ChangeProperty
                    // is raised because the model fields are written directly.
                    if (i != tempIndexList?[0]  && _items[i].Model.RowPos == rowPos)
                    {
                        _items[i].Model.VerDist = tempList[0].Model.VerDist;
                        _items[i].Model.VerPos = tempList[0].Model.VerPos;
                        _items[i].IsVerDistEnabled = false;
                        _items[i].ChangeProperty("VerDist");
                        _items[i].ChangeProperty("VerPos");
                    }
                    else if(i == tempIndexList?[0] && _items[i].Model.RowPos == rowPos)
                    {
                        _items[i].IsVerDistEnabled = true;
                    }
                }
            }
        }
    }
}
