/*
 * Presents one main-bar row of a column reinforcement setup as bindable properties over a
 * ColumnMainItemInConfig model, and writes most edits straight into the model's fields through
 * SetProperty. The choice lists for row, vertical and horizontal position are rebuilt from the
 * parent config's section shape and the current row position. The matching selection getters force
 * the stored value into that list, falling back to its first entry. Reading several getters also
 * toggles the Is…Enabled flags and publishes UpdateSettingsEvent, so what the view reads back
 * drives the dependent state and not only what it sets.
 */
using Ac.Mui;
using SybeMex.Common.Model;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Events;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam;
using SybeMex.Revit.ReinforcementTools.Services;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column
{
    public class ColumnMainItemInConfigVM : ModelWrapperSimple<ColumnMainItemInConfig>, IRebarBarType
    {
        private bool _isRebarReset;
        private bool _rebarNotSelected;
        private bool _isSelectedInUi;
        private OwnerProperty _owner;
        private bool _isEnabled;
        private bool _isVerDistEnabled;
        private bool _isHorDistEnabled;
        private bool _isBotOffsetEnabled;
        private bool _isAddOffsetEnabled;
        /// <summary>
        /// Holds the list most recently built by RowPositions; RowPos only rebuilds it when it is
        /// still null, otherwise it uses whatever list was stored last.
        /// </summary>
        private List<RowPosition> _rowPositions;
        private List<VerticalPosition> _verPositions;
        private List<HorizontalPosition> _horPositions;
        private ColumnReinforcementConfigVM _config;
        private List<int> _rebarNrs;

        /// <summary>
        /// The parent config must be non-null before RowPositions or HorPositions is read, because
        /// both branch on its section shape.
        /// </summary>
        public ColumnMainItemInConfigVM(ColumnMainItemInConfig model, OwnerProperty owner, ColumnReinforcementConfigVM config)
            : base(model)
        {
            _owner = owner;
            _config = config;
        }
        /// <summary>
        /// Every access creates a new OptionProvider, so each getter that reads it works against a
        /// fresh provider.
        /// </summary>
        public OptionProvider OptionsCollection { get => new OptionProvider(); }
        //ui control 
        public bool IsEnabled { get => _isEnabled; set => SetProperty(ref _isEnabled, value); }
        public bool IsVerDistEnabled { get => _isVerDistEnabled; set => SetProperty(ref _isVerDistEnabled, value); }
        public bool IsHorDistEnabled { get => _isHorDistEnabled; set => SetProperty(ref _isHorDistEnabled, value); }
        public bool IsBotOffsetEnabled { get => _isBotOffsetEnabled; set => SetProperty(ref _isBotOffsetEnabled, value); }
        public bool IsAddOffsetEnabled { get => _isAddOffsetEnabled; set => SetProperty(ref _isAddOffsetEnabled, value); }
        #region  CYRCLE BINDINGS

        public bool IsRebarReset { get => _isRebarReset; set => SetProperty(ref _isRebarReset, value); }
        /// <summary>
        /// Recomputed from the model's bar type name on every read, so a value assigned through the
        /// setter lasts only until the next read; the model's RebarBarType must be set, because its
        /// Name is read without a null check.
        /// </summary>
        public bool RebarNotSelected
        {
            get
            {
                if (Model.RebarBarType.Name == "Select from list"|| // EN
                    Model.RebarBarType.Name == Localization.GetString("labelSelectFromList", "Select from list")) //RU
                {
                    _rebarNotSelected = true;
                }
                else
                {
                    _rebarNotSelected = false;
                }
                return _rebarNotSelected;
            }
            set => SetProperty(ref _rebarNotSelected, value);
        }
        public bool IsSelectedInUi
        {
            get => _isSelectedInUi; set => SetProperty(ref _isSelectedInUi, value);
        }
        //config and options
        public OwnerProperty Owner
        {
            get => _owner; set { _owner = value; OnPropertyChanged(nameof(Owner)); }
        }
        /// <summary>
        /// Rect sections get 13 entries including the two protrusion rows, Round sections get only
        /// None and Center, and any other shape gets 14 entries ending with the three SeatTop rows.
        /// </summary>
        public List<RowPosition> RowPositions
        {
            get
            {
                if (_config.Model.BType == SectionShape.Rect)
                {
                    _rowPositions = new List<RowPosition> { RowPosition.None,
                        RowPosition.Bot1, RowPosition.Bot2,RowPosition.Bot3,
                        RowPosition.Center, RowPosition.Center2, RowPosition.Center3, RowPosition.Center4,
                        RowPosition.Top1,RowPosition.Top2,RowPosition.Top3,
                        RowPosition.BotProtrusion,RowPosition.TopProtrusion};
                }
                else if (_config.Model.BType == SectionShape.Round)
                {
                    _rowPositions = new List<RowPosition> { RowPosition.None, RowPosition.Center };
                }
                else
                {
                    _rowPositions = new List<RowPosition> { RowPosition.None,
                        RowPosition.Bot1, RowPosition.Bot2,RowPosition.Bot3,
                        RowPosition.Center, RowPosition.Center2, RowPosition.Center3, RowPosition.Center4,
                        RowPosition.Top1,RowPosition.Top2,RowPosition.Top3,
                        RowPosition.SeatTop1, RowPosition.SeatTop2,RowPosition.SeatTop3};
                }
                return _rowPositions;
            }
        }
        public RowPosition RowPos
        {
            get {
                // Builds the list on first use only; later reads rely on RowPositions having
                // refreshed the field.
                _rowPositions ??= RowPositions;
                // Coerces the stored row into the allowed list, and the result is written back to
                // the model; e.g. a Round section holding Top1 gets {None, Center}, so
                // Model.RowPos becomes None.
                Model.RowPos = _rowPositions.Exists(x => x == Model.RowPos) ?
                _rowPositions.FirstOrDefault(x => x == Model.RowPos) : _rowPositions.FirstOrDefault();

                // None turns off the main fields and both distance fields; any real row turns them
                // on.
                if(Model.RowPos == RowPosition.None)
                {
                    IsEnabled = false;
                    IsVerDistEnabled = false;
                    IsHorDistEnabled = false;
                }
                else
                {
                    IsEnabled = true;
                    IsVerDistEnabled = true;
                    IsHorDistEnabled = true;
                    // A new row changes which vertical and horizontal positions are allowed, so
                    // the view is told to re-read those lists and their selections, which then
                    // coerce themselves.
                    OnPropertyChanged(nameof(HorPositions));
                    OnPropertyChanged(nameof(HorPos));
                    OnPropertyChanged(nameof(VerPositions));
                    OnPropertyChanged(nameof(VerPos));
                }
                // Published on every read, not only when the row changed.
                RaiseUpdateSettingsEvent(true, new UpdateSettingsPayload { RowPosUpdate = true });
                return Model.RowPos;
            }
            set
            {
                // Only stores the value; the enable flags, dependent notifications and event come
                // from the getter when the view reads it back.
                SetProperty(ref Model.RowPos, value);
            }
        }
        public DisplayModel RebarBarType
        {
            get
            {
                // Looks up the stored bar type by Id or by Name; if neither matches, the first
                // option is shown and IsRebarReset is raised, but the model keeps its old value.
                List<DisplayModel> __rebarBarTypes = OptionsCollection.RebarBarTypes;
                // The dialog is created on every read but shown only on a mismatch while
                // AcceptAllWarnings is false.
                TaskDialog __taskDialog = MessageGenerator.ShowTypeNoMatchWarning(Owner);
                var __barTypeResult
                    = __rebarBarTypes.FirstOrDefault(x => x.Id == Model.RebarBarType?.Id
                                                    || x.Name == Model.RebarBarType?.Name);
                if (__barTypeResult is null)
                {
                    var __rebarBarType = __rebarBarTypes.FirstOrDefault();
                    IsRebarReset = true;
                    if (!MessageGenerator.AcceptAllWarnings)
                    {
                        __taskDialog.Show();
                        // The dialog's verification checkbox sets the shared AcceptAllWarnings
                        // flag, so one tick suppresses the warning for all later mismatches.
                        MessageGenerator.AcceptAllWarnings = __taskDialog.WasVerificationChecked();
                    }
                    __barTypeResult = __rebarBarType;
                }
                OnPropertyChanged(nameof(RebarNotSelected));
                return __barTypeResult;
            }
            set
            {
                // Stores a new PersistModel copy of the selection rather than the option object
                // itself.
                var __barType = new PersistModel { Id = value.Id, Name = value.Name };
                // Model.RebarBarType cannot be the instance created just above, so __isReset is
                // true: IsRebarReset is cleared and the event is published on each set.
                var __isReset = !ReferenceEquals(Model.RebarBarType, __barType);
                SetProperty(ref Model.RebarBarType, __barType);
                IsRebarReset = __isReset ? false : true;
                RaiseUpdateSettingsEvent(__isReset, new UpdateSettingsPayload { IsRebarBarSettingsUpdated = true });
                OnPropertyChanged(nameof(RebarNotSelected));
            }
        }
        public int Count
        {
            get => Model.Count;
            set
            {
                // The list of rebar numbers depends on Count, so it is re-announced as well.
                SetProperty(ref Model.Count, value);
                OnPropertyChanged(nameof(RebarNrs));
            }
        }
        public double Rotate { get => Model.Rotate; set => SetProperty(ref Model.Rotate, value); }
        public List<VerticalPosition> VerPositions
        {
            get
            {
                // Top rows and TopProtrusion measure from the top, the SeatTop rows from the seat
                // top, bottom rows and BotProtrusion from the bottom; None and all Center rows
                // allow only Center.
                if (Model.RowPos == RowPosition.Top1 || Model.RowPos == RowPosition.Top2 || Model.RowPos == RowPosition.Top3
                    || Model.RowPos == RowPosition.TopProtrusion)
                {
                    _verPositions = new List<VerticalPosition> {
                        VerticalPosition.TopStirrup,
                        VerticalPosition.TopCover };
                }
                else if (Model.RowPos == RowPosition.SeatTop1 || Model.RowPos == RowPosition.SeatTop2
                    || Model.RowPos == RowPosition.SeatTop3)
                {
                    _verPositions = new List<VerticalPosition> {
                        VerticalPosition.SeatTopStirrup,
                        VerticalPosition.SeatTopCover };
                }
                else if (Model.RowPos == RowPosition.Bot1 || Model.RowPos == RowPosition.Bot2 || Model.RowPos == RowPosition.Bot3
                    || Model.RowPos == RowPosition.BotProtrusion)
                {
                    _verPositions = new List<VerticalPosition> {
                        VerticalPosition.BottomStirrup,
                        VerticalPosition.BottomCover };
                }
                else
                {
                    _verPositions = new List<VerticalPosition> {
                        VerticalPosition.Center };
                }

                return _verPositions;
            }
        }
        public VerticalPosition VerPos
        {
            get {
                // Coercion uses the cached list, which is current only after VerPositions was
                // re-read, as the RowPos getter prompts the view to do; e.g. moving from Bot1 to
                // Top1 turns BottomCover into TopStirrup.
                _verPositions ??= VerPositions;
                return Model.VerPos = _verPositions.Exists(x => x == Model.VerPos) ?
                _verPositions.FirstOrDefault(x => x == Model.VerPos) : _verPositions.FirstOrDefault();
            }
            set
            {
                SetProperty(ref Model.VerPos, value);
                // Vertical placement affects the row layout, so the same row update as RowPos is
                // published.
                RaiseUpdateSettingsEvent(true, new UpdateSettingsPayload { RowPosUpdate = true });
            }
        }
        public double VerDist
        {
            get => Model.VerDist;
            set
            {
                SetProperty(ref Model.VerDist, value);
                RaiseUpdateSettingsEvent(true, new UpdateSettingsPayload { RowPosUpdate = true });
            }
        }
        public List<HorizontalPosition> HorPositions
        {
            get
            {
                // Section shape is checked before row position, so Rect and Round ignore the row;
                // only other shapes add FromLeftByTop, and only for rows other than Top1 to Top3.
                if (_config.Model.BType == SectionShape.Rect)
                {
                    _horPositions = new List<HorizontalPosition> { HorizontalPosition.FromLeft,
                        HorizontalPosition.FromRight, HorizontalPosition.FromCenter};
                }
                else if (_config.Model.BType == SectionShape.Round)
                {
                    _horPositions = new List<HorizontalPosition> { HorizontalPosition.FromCenter };
                }
                else if (Model.RowPos == RowPosition.Top1 || Model.RowPos == RowPosition.Top2 || Model.RowPos == RowPosition.Top3)
                {
                    _horPositions = new List<HorizontalPosition> { HorizontalPosition.FromLeft, HorizontalPosition.FromRight, HorizontalPosition.FromCenter };
                }
                else
                {
                    _horPositions = new List<HorizontalPosition> { HorizontalPosition.FromLeft,
                        HorizontalPosition.FromRight, HorizontalPosition.FromCenter, HorizontalPosition.FromLeftByTop };
                }

                return _horPositions;
            }
        }
        public HorizontalPosition HorPos
        {
            get
            {
                _horPositions ??= HorPositions;
                // The distance field is enabled only for FromCenter, judged from the stored value
                // before it is coerced below.
                if(Model.HorPos == HorizontalPosition.FromCenter)
                {
                    IsHorDistEnabled = true;
                }
                else
                {
                    IsHorDistEnabled = false;
                }
                return Model.HorPos = _horPositions.Exists(x => x == Model.HorPos) ?
                _horPositions.FirstOrDefault(x => x == Model.HorPos) : _horPositions.FirstOrDefault();
            }
            set
            {
                // Evaluates the position already stored, before the new value is written; the
                // getter recomputes the flag from the new value on its next read.
                if (Model.HorPos == HorizontalPosition.FromCenter)
                {
                    IsHorDistEnabled = true;
                }
                else
                {
                    IsHorDistEnabled = false;
                }
                SetProperty(ref Model.HorPos, value);
            }
        }
        public BarLayoutRule HorLayoutRule { get => Model.HorLayoutRule; set => SetProperty(ref Model.HorLayoutRule, value); }
        public double HorDist
        {
            get
            {
                // Edge-based positions cannot take a negative distance, so -50 becomes 0 for
                // FromLeft, while FromCenter keeps -50 as an offset to either side; the getter
                // writes the clamped value back to the model.
                if (Model.HorPos != HorizontalPosition.FromCenter)
                {
                    Model.HorDist = CheckNumberIsPositive(Model.HorDist);
                }
                return Model.HorDist;
            }

            set
            {
                if (Model.HorPos != HorizontalPosition.FromCenter)
                {
                    value = CheckNumberIsPositive(value);
                }
                SetProperty(ref Model.HorDist, value);
            }
        }
        public double StartOffset { get => Model.StartOffset; set => SetProperty(ref Model.StartOffset, value); }
        public double EndOffset { get => Model.EndOffset; set => SetProperty(ref Model.EndOffset, value); }
        public double SidesOffset { get => Model.SidesOffset; set => SetProperty(ref Model.SidesOffset, value); }
        public List<int> RebarNrs
        {
            get
            {
                
                var __list = new List<int>();
                // Runs from 0 through Count inclusive, so Count 3 gives {0, 1, 2, 3}, and a
                // negative Count gives an empty list.
                for(var __i = 0; __i <= Count; __i++)
                {
                    __list.Add(__i);
                }
                return _rebarNrs = __list;
            }

            set => SetProperty(ref _rebarNrs, value);
        }
        public int RebarNr
        {
            get
            {
                _rebarNrs ??= RebarNrs;
                // Reads RebarNrs again rather than the cache, so the list always matches the
                // current Count; e.g. lowering Count from 5 to 2 turns a stored 4 into 0, and an
                // empty list also yields 0.
                Model.RebarNr = RebarNrs.Exists(x => x == Model.RebarNr) ?
                RebarNrs.FirstOrDefault(x => x == Model.RebarNr) : RebarNrs.FirstOrDefault();

                // Number 0 disables the additional offset field; any selected bar number enables
                // it.
                IsAddOffsetEnabled = Model.RebarNr > 0 ? true : false;

                return Model.RebarNr;
            }
            set => SetProperty(ref Model.RebarNr, value);
        }
        public double AdditionalOffset { get => Model.AdditionalOffset; set => SetProperty(ref Model.AdditionalOffset, value); }
        public double AnchorTop
        {
            get
            {
                // The bottom offset field is enabled only when the top anchorage is exactly zero.
                IsBotOffsetEnabled = Model.AnchorTop == 0 ? true : false;

                return Model.AnchorTop;
            }
            set => SetProperty(ref Model.AnchorTop, value);
        }
        public DisplayModel StartCoupler
        {
            get
            {
                // Matches by Id or Name and falls back to the first coupler without writing that
                // fallback into the model.
                return OptionsCollection.RebarCouplers.FirstOrDefault(x => x.Id == Model.StartCoupler?.Id || x.Name == Model.StartCoupler?.Name)
                    ?? OptionsCollection.RebarCouplers.FirstOrDefault();
            }
            set => SetProperty(ref Model.StartCoupler, new PersistModel { Id = value.Id, Name = value.Name });
        }
        public DisplayModel EndCoupler
        {
            get
            {
                return OptionsCollection.RebarCouplers.FirstOrDefault(x => x.Id == Model.EndCoupler?.Id || x.Name == Model.EndCoupler?.Name)
                    ?? OptionsCollection.RebarCouplers.FirstOrDefault();
            }
            set => SetProperty(ref Model.EndCoupler, new PersistModel { Id = value.Id, Name = value.Name });
        }
        public DisplayModel RebarBarTypeShow
        {
            get
            {
                // Taken directly from the model without matching against the available bar types,
                // unlike RebarBarType.
                return new DisplayModel { Id = Model.RebarBarType.Id, Name = Model.RebarBarType.Name };

            }
        }
        // brace
        public double DistFromTop
        {
            get => Model.DistFromTop;
            set
            {
                // Negative input is flipped rather than clamped, so -120 is stored as 120.
                value = MakeValuePositive(value);
                SetProperty(ref Model.DistFromTop, value);
                // CrankTopVerDist is capped by this value, so it must be re-read.
                OnPropertyChanged(nameof(CrankTopVerDist));
            }
        }
        public double CrankTopHorDist
        {
            get => Model.CrankTopHorDist;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.CrankTopHorDist, value);
            }
        }
        public double CrankTopVerDist
        {
            get
            {
                // Caps the crank's vertical distance at DistFromTop and writes the cap into the
                // model; e.g. DistFromTop 300 with 450 stored gives 300.
                if (Model.DistFromTop < Model.CrankTopVerDist)
                {
                    Model.CrankTopVerDist = Model.DistFromTop;
                }
                return Model.CrankTopVerDist;
            }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.CrankTopVerDist, value);
            }
        }
        public double DistFromBot
        {
            get => Model.DistFromBot;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.DistFromBot, value);
                // CrankBotVerDist is capped by this value, so it must be re-read.
                OnPropertyChanged(nameof(CrankBotVerDist));
            }
        }

        public double CrankBotHorDist
        {
            get => Model.CrankBotHorDist;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.CrankBotHorDist, value);
            }
        }
        public double CrankBotVerDist
        {
            get
            {
                // Same cap as on the top side; e.g. DistFromBot 200 with 250 stored gives 200.
                if (Model.DistFromBot < Model.CrankBotVerDist)
                {
                    Model.CrankBotVerDist = Model.DistFromBot;
                }
                return Model.CrankBotVerDist;
            }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.CrankBotVerDist, value);
            }
        }
        public List<LayoutDirection> LayoutDirections
        {
            // Built anew on each read with the three fixed layout directions.
            get => new List<LayoutDirection>
            {
                LayoutDirection.Topology,
                LayoutDirection.Reverse,
                LayoutDirection.Align
            };
        }
        public LayoutDirection LayoutDirection
        {
            get => Model.LayoutDirection;
            set => SetProperty(ref Model.LayoutDirection, value);
        }
        public double L1
        {
            get => Model.L1;
            set => SetProperty(ref Model.L1, value);
        }
        #endregion
        /// <summary>
        /// Lets other code raise a change for any property name, which makes the view re-read that
        /// getter and re-run its coercion and flag updates.
        /// </summary>
        public void ChangeProperty(string name)
        {
            OnPropertyChanged(name);
        }

        /// <summary>
        /// Publish UpdateSettings event
        /// </summary>
        /// <param name="updated"></param>
        /// <param name="payload"></param>
        private void RaiseUpdateSettingsEvent(bool updated, UpdateSettingsPayload payload)
        {
            // Nothing is published when no aggregator has been assigned or when the caller passes
            // false.
            if (RebarEventAggregator.EventAggregator is not null
                && updated)
                RebarEventAggregator.EventAggregator
                    .GetEvent<UpdateSettingsEvent>().Publish(payload);
        }
        private double CheckNumberIsPositive(double value)
        {
            // Zero and positive values pass unchanged; NaN also passes, since it is not less than
            // 0.
            if (value < 0)
            {
                return 0;
            }
            else
            {
                return value;
            }
        }
        /// <summary>
        /// Unlike CheckNumberIsPositive, this keeps the magnitude of a negative value instead of
        /// replacing it with 0.
        /// </summary>
        protected double MakeValuePositive(double value) => Math.Abs(value);
    }
}
