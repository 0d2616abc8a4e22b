/*
 * Wraps one ItemInConfig model for the view, resolving its stored bar type against the available
 * bar types and keeping the start and end offsets non-negative. Unlike RebarBarSettingsVM, this
 * class builds its option provider once per instance, fetches the bar type list on the first read
 * and then reuses it. A bar type missing from that list is replaced by the first entry, with the
 * same warning dialog and AcceptAllWarnings handling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Ac.Mui;
using SybeMex.Common.Model;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model;
using SybeMex.Revit.ReinforcementTools.Services;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel
{
    public class ItemInConfigVM : ModelWrapperSimple<ItemInConfig>, IRebarBarType, INotifyPropertyChanged
    {
        private OwnerProperty _owner;
        private bool _isRebarReset;
        private bool _rebarNotSelected;
        private bool _isSelectedInUi;
        private List<DisplayModel> _rebarBarTypes;

        public ItemInConfigVM(ItemInConfig model, OwnerProperty owner)
            : base(model)
        {
            OptionsCollection = new OptionProvider();
            _owner = owner;
        }

        public OptionProvider OptionsCollection { get; }

        public OwnerProperty Owner
        {
            get { return _owner; }
            set { SetProperty(ref _owner, value); }
        }

        public bool IsRebarReset
        {
            get { return _isRebarReset; }
            set { SetProperty(ref _isRebarReset, value); }
        }

        public bool RebarNotSelected
        {
            get
            {
                // Derived on every read by comparing the stored bar type name with the localized
                // "Select from list" label, so a value set through the setter lasts only until the
                // next read. Model.RebarBarType must not be null here, because Name is read
                // without a null check.
                if (Model.RebarBarType.Name == Localization.GetString("labelSelectFromList", "Select from list"))
                    _rebarNotSelected = true;
                else
                    _rebarNotSelected = false;

                return _rebarNotSelected;
            }
            set
            {
                SetProperty(ref _rebarNotSelected, value);
            }
        }

        public bool IsSelectedInUi
        {
            get { return _isSelectedInUi; }
            set { SetProperty(ref _isSelectedInUi, value); }
        }

        public DisplayModel RebarBarType
        {
            get
            {
                // The list is cached on first read, so bar types that become available after that
                // are not seen by this instance.
                _rebarBarTypes = _rebarBarTypes ?? OptionsCollection.RebarBarTypes;

                var warning = MessageGenerator.ShowTypeNoMatchWarning(Owner);
                var result = _rebarBarTypes.FirstOrDefault(x => x.Id == Model.RebarBarType?.Id || x.Name == Model.RebarBarType?.Name);

                if (result == null)
                {
                    result = _rebarBarTypes.FirstOrDefault();
                    IsRebarReset = true;
                    if (!MessageGenerator.AcceptAllWarnings)
                    {
                        warning.Show();
                        MessageGenerator.AcceptAllWarnings = warning.WasVerificationChecked();
                    }
                }

                // Both the getter and the setter announce RebarNotSelected, because that flag is
                // derived from the stored bar type name.
                OnPropertyChanged(nameof(RebarNotSelected));
                return result;
            }
            set
            {
                var barType = new PersistModel { Id = value.Id, Name = value.Name };
                var changed = Model.RebarBarType != barType;
                SetProperty(ref Model.RebarBarType, barType);
                // IsRebarReset is true only when the comparison finds the new choice equal to the
                // stored one.
                IsRebarReset = !changed;

                OnPropertyChanged(nameof(RebarNotSelected));
            }
        }

        public double StartOffset
        {
            get { return Model.StartOffset; }
            set
            {
                // Negative input is flipped rather than rejected, so -50 is stored as 50.
                value = MakeValuePositive(value);
                SetProperty(ref Model.StartOffset, value);
            }
        }

        public double EndOffset
        {
            get { return Model.EndOffset; }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.EndOffset, value);
            }
        }

        protected double MakeValuePositive(double value)
        {
            return Math.Abs(value);
        }
    }
}
