/*
 * Wraps one RebarBarSettings model for the view and keeps bar type, hook types and hook
 * orientations consistent with the chosen rebar style. Stored selections are PersistModel Id and
 * Name pairs, and the getters resolve them against option lists, falling back to the first option
 * when nothing matches. Changing the style rebuilds the hook list and re-resolves both hook
 * selections through their own setters. Setters that detect a real change publish an
 * UpdateSettingsEvent through RebarEventAggregator.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SybeMex.Common.Model;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Events;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.Services;
using Autodesk.Revit.DB.Structure;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common
{
    public class RebarBarSettingsVM : ModelWrapperSimple<RebarBarSettings>, IRebarBarType, INotifyPropertyChanged
    {
        private List<DisplayModel> _rebarHookTypes;
        private bool _isRebarReset;
        private OwnerProperty _owner;

        public OptionProvider OptionsCollection => new OptionProvider();

        public RebarBarSettingsVM(RebarBarSettings model, OwnerProperty owner) : base(model)
        {
            _owner = owner;
        }

        public RebarStyle RebarStyle
        {
            get { return Model.RebarStyle; }
            set
            {
                // The comparison must happen before SetProperty overwrites the field. Afterwards
                // the old style is gone, and the event below could not tell whether anything
                // changed.
                var changed = Model.RebarStyle != value;
                SetProperty(ref Model.RebarStyle, value);
                // Rebuilds the hook list for the new style and pushes the re-resolved start and
                // end hooks back through their setters. A hook absent from the new list is
                // therefore replaced by that list's first entry, and each of these setters may
                // publish its own update event before the style's event below.
                UpdateRebarHookTypes();

                RaiseUpdateSettingsEvent(changed);
                // The RebarHookTypes getter recomputes its list from the style, so this notice
                // makes the view fetch the new list.
                OnPropertyChanged(nameof(RebarHookTypes));
            }
        }

        public bool IsRebarReset
        {
            get { return _isRebarReset; }
            set { SetProperty(ref _isRebarReset, value); }
        }

        /// <summary>
        /// Parses the host application's version number as a double and enables hook rotation from
        /// 2021 upward. For example, "2020" gives false, while "2021" or "2022" gives true.
        /// </summary>
        public bool IsHookRotationEnabled => double.Parse(GlobalToolHelper.DocContainer.UiApp.Application.VersionNumber) >= 2021; 

        public OwnerProperty Owner
        {
            get { return _owner; }
            set
            {
                _owner = value; OnPropertyChanged();
            }
        }

        public DisplayModel RebarBarType
        {
            get
            {
                List<DisplayModel> rebarBarTypes = OptionsCollection.RebarBarTypes;
                var warning = MessageGenerator.ShowTypeNoMatchWarning(Owner);
                // Matches by Id or by Name, so a bar type whose Id no longer matches but whose
                // name still does is still resolved. The warning built above is created on every
                // read but used only on a miss.
                var result = rebarBarTypes.FirstOrDefault(x => x.Id == Model.RebarBarType?.Id || x.Name == Model.RebarBarType?.Name);

                if (result == null)
                {
                    // On a miss, the first available bar type is chosen and IsRebarReset is set.
                    // The dialog appears unless AcceptAllWarnings is already set, and ticking its
                    // verification box sets that flag, so later misses reset silently. Reading
                    // this property can therefore open a dialog.
                    result = rebarBarTypes.FirstOrDefault();
                    IsRebarReset = true;
                    if (!MessageGenerator.AcceptAllWarnings)
                    {
                        warning.Show();
                        MessageGenerator.AcceptAllWarnings = warning.WasVerificationChecked();
                    }
                }
                
                return result;
            }
            set
            {
                var barType = new PersistModel { Id = value.Id, Name = value.Name };
                var changed = Model.RebarBarType != barType;
                SetProperty(ref Model.RebarBarType, barType);
                // IsRebarReset stays true only when the comparison reports that the stored bar
                // type did not change.
                IsRebarReset = changed ? false : true;

                RaiseUpdateSettingsEvent(changed);
            }
        }

        public DisplayModel RebarStartHookType
        {
            get
            {
                return GetRebarHookType(nameof(Model.RebarStartHookType));
            }
            set
            {
                var hookType = new PersistModel { Id = value.Id, Name = value.Name };
                var changed = Model.RebarStartHookType != hookType;
                SetProperty(ref Model.RebarStartHookType, hookType);

                RaiseUpdateSettingsEvent(changed);
            }
        }

        public DisplayModel RebarEndHookType
        {
            get
            {
                return GetRebarHookType(nameof(Model.RebarEndHookType));
            }
            set
            {
                var hookType = new PersistModel { Id = value.Id, Name = value.Name };
                var changed = Model.RebarEndHookType != hookType;
                SetProperty(ref Model.RebarEndHookType, hookType);

                RaiseUpdateSettingsEvent(changed);
            }
        }

        public RebarHookOrientation RebarStartHookOrientation
        {
            get { return Model.RebarStartHookOrientation; }
            set
            {
                var changed = Model.RebarStartHookOrientation != value;
                SetProperty(ref Model.RebarStartHookOrientation, value);

                RaiseUpdateSettingsEvent(changed);
            }
        }

        public RebarHookOrientation RebarEndHookOrientation
        {
            get { return Model.RebarEndHookOrientation; }
            set
            {
                var changed = Model.RebarEndHookOrientation != value;
                SetProperty(ref Model.RebarEndHookOrientation, value);

                RaiseUpdateSettingsEvent(changed);
            }
        }

        public double HookRotationAtStart
        {
            get { return Model.HookRotationAtStart; }
            set
            {
                SetProperty(ref Model.HookRotationAtStart, value);
            }
        }

        public double HookRotationAtEnd
        {
            get { return Model.HookRotationAtEnd; }
            set
            {
                SetProperty(ref Model.HookRotationAtEnd, value);
            }
        }

        public List<DisplayModel> RebarHookTypes
        {
            get { return GetRebarHookTypes(); }
            set
            {
                SetProperty(ref _rebarHookTypes, value);
            }
        }

        /// <summary>
        /// Picks the hook list by style. Standard and StirrupTie each get their own list from
        /// OptionProvider, and any other style gets a one-entry list holding only
        /// RebarBarCollector.NoHookValue.
        /// </summary>
        private List<DisplayModel> GetRebarHookTypes()
        {
            if (Model.RebarStyle == RebarStyle.Standard)
            {
                return OptionProvider.GetStandardHookTypes();
            }

            if (Model.RebarStyle == RebarStyle.StirrupTie)
            {
                return OptionProvider.GetStirrupTieHookTypes();
            }

            return new List<DisplayModel>
            {
                RebarBarCollector.NoHookValue
            };

        }

        /// <summary>
        /// Any property name other than the start hook's resolves the end hook. Each branch matches
        /// by Id or Name and falls back to the first entry of the current style's list, or to null
        /// if that list is empty.
        /// </summary>
        private DisplayModel GetRebarHookType(string property)
        {
            if (property == nameof(Model.RebarStartHookType))
            {
                return GetRebarHookTypes().FirstOrDefault(x => x.Id == Model.RebarStartHookType?.Id || x.Name == Model.RebarStartHookType?.Name) ??
                       GetRebarHookTypes().FirstOrDefault();
            }

            var endHookType = GetRebarHookTypes().FirstOrDefault(x => x.Id == Model.RebarEndHookType?.Id || x.Name == Model.RebarEndHookType?.Name);
            return endHookType ?? GetRebarHookTypes().FirstOrDefault();
        }

        private void UpdateRebarHookTypes()
        {
            RebarHookTypes = GetRebarHookTypes();
            RebarStartHookType = GetRebarHookType(nameof(Model.RebarStartHookType));
            RebarEndHookType = GetRebarHookType(nameof(Model.RebarEndHookType));
        }

        /// <summary>
        /// Publishes only when an aggregator exists and the caller saw a real change. The payload
        /// only flags that bar settings were updated, without saying which value changed.
        /// </summary>
        private void RaiseUpdateSettingsEvent(bool updated)
        {
            if (RebarEventAggregator.EventAggregator != null && updated)
            {
                RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>().Publish(new UpdateSettingsPayload{IsRebarBarSettingsUpdated = true});
            }
        }

        private void RaiseUpdateRebarStyleEvent(bool updated)
        {
            if (RebarEventAggregator.EventAggregator != null && updated)
            {
                RebarEventAggregator.EventAggregator.GetEvent<UpdateRebarStyleEvent>().Publish(new UpdateRebarStylePayload
                {
                    RebarStyle = Model.RebarStyle
                });
            }
        }
    }
}
