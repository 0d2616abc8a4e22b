/*
 * Wraps an OStirrupHookSettings model for binding, exposing its rebar style, hook type and hook
 * orientation. The list of hook choices comes from the current style: Standard and StirrupTie each
 * get their own option list, and any other style gets only the no-hook entry. When the style
 * changes, through the property or through an UpdateRebarStyleEvent, the selected hook is matched
 * again against the new list. Changes to hook type or orientation publish an UpdateSettingsEvent
 * flagged as an O-stirrup hook update.
 */
using SybeMex.Common.Model;
using SybeMex.Revit.ReinforcementTools.Events;
using static SybeMex.Revit.ReinforcementTools.Events.RebarEventAggregator;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;
using Autodesk.Revit.DB.Structure;
using System.Collections.Generic;
using System.Linq;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup
{
    public class OStirrupHookSettingsVM : ModelWrapperSimple<OStirrupHookSettings>
    {
        private List<DisplayModel> _rebarHookTypes;
        public OStirrupHookSettingsVM(OStirrupHookSettings model) : base(model) 
        {
            // Subscribing here keeps the model's style in step with style changes published
            // elsewhere through the aggregator.
            EventAggregator.GetEvent<UpdateRebarStyleEvent>().Subscribe(payloadChanged);
        }
        #region //  Properties
        public List<DisplayModel> RebarHookTypes
        {
            // The getter rebuilds the list on every read and never returns _rebarHookTypes; the
            // setter only raises the change notification.
            get { return GetRebarHookTypes(); }
            set { SetProperty(ref _rebarHookTypes, value); }
        }
        public RebarStyle RebarStyle
        {
            get { return Model.RebarStyle; }
            set
            {
                // The comparison has to happen before SetProperty, because afterwards the old and
                // new values are equal.
                bool updated = Model.RebarStyle != value;
                SetProperty(ref Model.RebarStyle, value);
                if (updated)
                {
                    RebarHookTypes = GetRebarHookTypes();
                    // A hook is kept if its Id or Name appears in the new list. For example, after
                    // a switch from Standard to StirrupTie, a hook with the same name stays
                    // selected; otherwise the first entry is chosen.
                    RebarHookType = RebarHookTypes.FirstOrDefault(x => x.Id == Model.RebarHookType?.Id || 
                    x.Name == Model.RebarHookType?.Name) ?? RebarHookTypes.FirstOrDefault();
                }                
            }
        }
        public DisplayModel RebarHookType
        {
            get 
            {
                // If the stored hook is not in the list, the first entry is returned but not
                // written back to the model.
                return RebarHookTypes.FirstOrDefault(x => x.Id == Model.RebarHookType?.Id ||
                x.Name == Model.RebarHookType?.Name) ?? RebarHookTypes.FirstOrDefault(); 
            } 
            set 
            {
                // The value must not be null, since its Id and Name are read directly.
                PersistModel type = new PersistModel() { Id = value.Id, Name = value.Name};
                bool updated = Model.RebarHookType != type;
                SetProperty(ref Model.RebarHookType, type);
                RaiseUpdateSettingsEvent(updated);
            }
        }

        public RebarHookOrientation RebarHookOrientation
        {
            get { return Model.RebarHookOrientation; }
            set
            {
                bool updated = Model.RebarHookOrientation != value;
                SetProperty(ref Model.RebarHookOrientation, value);
                RaiseUpdateSettingsEvent(updated);
            }
        }
        #endregion
        #region //  Methods
        public List<DisplayModel> GetRebarHookTypes()
        {
            if (RebarStyle == RebarStyle.Standard)
            {
                return OptionProvider.GetStandardHookTypes();
            }
            else if (RebarStyle == RebarStyle.StirrupTie)
            {
                return OptionProvider.GetStirrupTieHookTypes();
            }
            else
            {
                return new List<DisplayModel>() { RebarBarCollector.NoHookValue };
            }
        }
        #endregion
        #region //  Helpers
        private void RaiseUpdateSettingsEvent(bool updated)
        {
            // An event is published only when the value actually changed and an aggregator is
            // present.
            if (EventAggregator != null && updated)
            {
                EventAggregator.GetEvent<UpdateSettingsEvent>().Publish(new UpdateSettingsPayload()
                {
                    IsOStirrupHookSettingsUpdated = true
                });
            }
        }

        private void payloadChanged(UpdateRebarStylePayload payload)
        {
            // This writes the model field directly instead of using the RebarStyle setter, and
            // then refreshes the hook list and the selection.
            Model.RebarStyle = payload.RebarStyle;
            RebarHookTypes = GetRebarHookTypes();
            RebarHookType = RebarHookTypes.FirstOrDefault(x => x.Id == Model.RebarHookType?.Id ||
                    x.Name == Model.RebarHookType?.Name) ?? RebarHookTypes.FirstOrDefault();
        }
        #endregion
    }
}
