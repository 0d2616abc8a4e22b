/*
 * Presents a column corbel bar configuration for editing. The user picks a corbel category and
 * then a corbel type, and adding registers that type as a new entry in the model's Types list;
 * each entry is shown through a ColumnCorbelTypeConfigVM wrapper. The Types wrapper collection is
 * rebuilt from the model whenever the two counts differ, so add and remove treat the model as the
 * source and then notify or mirror the change in the wrappers. Category and type selections are
 * resolved on read against the current option lists, and fall back to the first option when the
 * stored choice is not found.
 */
using SybeMex.Common.Model;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Revit.WPFStyles.ObservableCollections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column
{
    public class ColumnCorbelBarConfigVM : ModelWrapperSimple<ColumnCorbelBarConfig>
    {
        public CommonSettingsVM CommonSettings { get; set; }

        public ColumnCorbelBarConfigVM(ColumnCorbelBarConfig model) : base(model)
        {
            CommonSettings = new CommonSettingsVM(model.CommonSettings);
        }

        private ObservableCollectionEx<ColumnCorbelTypeConfigVM> _types = new ObservableCollectionEx<ColumnCorbelTypeConfigVM>();

        private List<DisplayModel> _corbelCategories;
        /// <summary>
        /// Default category. The CorbelCategory getter swaps it for the matching entry from
        /// CorbelCategories, matched by Id or by Name.
        /// </summary>
        private DisplayModel _corbelCategory = new DisplayModel() { Id = "OST_StructConnections", Name = "StructConnections" };

        public List<DisplayModel> CorbelTypes
        {
            get
            {
                // A new OptionProvider is built on each read from the current category, and the
                // result is cached in _corbelTypes for the CType getter.
                var provider = new OptionProvider(this.CorbelCategory);
                return _corbelTypes = provider.CorbelTypes;
            }
        }

        public List<DisplayModel> CorbelCategories
        {
            get
            {
                // Built once, on first read. Each name is localized with a fallback caption.
                if (_corbelCategories == null)
                {
                    _corbelCategories = new List<DisplayModel>()
                    {
                        new DisplayModel(){ Id = "OST_StructConnections", Name = FramingLocalizationUtils.GetString("globalCaptionStructConnections","Struct Connections.")},
                        new DisplayModel(){ Id = "OST_StructuralFraming", Name = FramingLocalizationUtils.GetString("globalCaptionStructuralFraming","Structural Framing.")},
                        new DisplayModel(){ Id = "OST_GenericModel", Name = FramingLocalizationUtils.GetString("globalCaptionGenericModel","Generic Model.")},
                    };
                }
                return _corbelCategories;
            }
        }

        public DisplayModel CorbelCategory
        {
            get
            {
                var list = _corbelCategories ?? CorbelCategories;
                // Matches the stored choice by Id or by Name. If nothing matches, or the stored
                // value is null, the first category is used. The result is written back, so later
                // reads return the list's own instance.
                var c = list.FirstOrDefault(x => x.Id == (_corbelCategory?.Id) || x.Name == (_corbelCategory?.Name)) ?? list.FirstOrDefault();
                return _corbelCategory = c;
            }
            set
            {
                SetProperty(ref _corbelCategory, value);
                // Raising CorbelTypes and CType makes bound views re-read the type list and
                // re-resolve the selected type against it.
                OnPropertyChanged("CorbelTypes");
                OnPropertyChanged("CType");
            }
        }

        private List<DisplayModel> _corbelTypes;
        private DisplayModel _cType;
        public DisplayModel CType
        {
            get
            {
                // Uses the list cached by the last CorbelTypes read and only asks the provider
                // when nothing is cached yet. Example: if the stored type's Id and Name no longer
                // appear in that list, its first type is chosen and stored.
                var list = _corbelTypes ?? CorbelTypes;
                var c = list.FirstOrDefault(x => x.Id == (_cType?.Id) || x.Name == (_cType?.Name)) ?? list.FirstOrDefault();
                return _cType = c;
            }
            set { SetProperty(ref _cType, value); }
        }

        private bool _isItemsEnabled = false;
        public bool IsItemsEnabled
        {
            get { return _isItemsEnabled; }
            set { SetProperty(ref _isItemsEnabled, value); }
        }

        public ObservableCollectionEx<ColumnCorbelTypeConfigVM> Types
        {
            get
            {
                // Rebuilds all wrappers when the counts differ. This is how an entry added to the
                // model by AddNewItem appears after the "Types" notification. An empty list is
                // rebuilt on every read, and rebuilt wrappers start unselected.
                if (_types.Count == 0 || _types.Count != Model.Types.Count)
                {
                    _types.Clear();
                    foreach (var item in Model.Types)
                    {
                        _types.Add(new ColumnCorbelTypeConfigVM(item));
                    }
                }
                // IsItemsEnabled follows the wrapper count each time Types is read.
                IsItemsEnabled = _types.Count != 0;
                return _types;
            }
            set { SetProperty(ref _types, value); }

        }

        private ICommand _newItemCommand;
        private ICommand _removeItemCommand;

        public ICommand NewItemCommand
        {
            get
            {
                return _newItemCommand ?? (_newItemCommand = new RelayCommandWithRS(
                        param => AddNewItem(),
                        param => CanAddItem()));
            }
        }

        public ICommand RemoveItemCommand
        {
            get
            {
                return _removeItemCommand ?? (_removeItemCommand = new RelayCommandWithRS(
                        param => RemoveItem(),
                        param => CanRemoveItem()));
            }
        }

        private bool CanRemoveItem()
        {
            // Enabled only while some type entry is flagged as selected in the UI.
            return IsAnyItemSelected() && Types.Count > 0;
        }

        private bool CanAddItem()
        {
            //checking that selected CorbelType exists in the list
            var b = CType.Id != "-1";
            // Rejects a type whose Id is "-1", and any type already present by Id or by Name, so
            // each corbel type appears at most once in the list.
            var r1 = _types.ToList().Exists(x => x.CorbelType.Id == CType.Id || x.CorbelType.Name == CType.Name);
            return b && !r1;
        }

        private void AddNewItem()
        {
            var item = new ColumnCorbelTypeConfig();
            // The entry gets a new PersistModel holding the chosen type's Id and Name. Its other
            // settings keep the ColumnCorbelTypeConfig defaults.
            item.CorbelType = new PersistModel() { Id = this.CType.Id, Name = this.CType.Name };
            Model.Types.Add(item);
            // Only the model changes here. The notification makes the view read Types, and its
            // count check then rebuilds the wrappers.
            this.OnPropertyChanged("Types");
        }

        private void RemoveItem()
        {
            var selectedItemIndex = GetSelectedItemIndex();
            if (selectedItemIndex != -1)
            {
                // The wrapper is removed before the model entry. With the reverse order, reading
                // Types would see mismatched counts, rebuild from the shorter model, and then this
                // RemoveAt would drop a second entry.
                Types.RemoveAt(selectedItemIndex);
                Model.Types.RemoveAt(selectedItemIndex);
            }
        }

        private bool IsAnyItemSelected() => GetSelectedItemIndex() != -1;

        /// <summary>
        /// Returns the index of the first wrapper flagged IsSelectedInUi, or -1 when none is
        /// flagged or the list is empty. The index also addresses Model.Types, because both lists
        /// are kept in the same order.
        /// </summary>
        private int GetSelectedItemIndex()
        {
            for (int i = 0; i < Types.Count; i++)
                if (Types[i].IsSelectedInUi)
                    return i;
            return -1;
        }
    }
}
