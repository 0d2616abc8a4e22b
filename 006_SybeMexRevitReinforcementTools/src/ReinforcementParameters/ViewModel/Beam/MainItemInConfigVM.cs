/*
 * Exposes one main-bar row of a beam reinforcement configuration to a WPF view, reading and
 * writing the MainItemInConfig model held by the base class. Choices cascade: the owning beam's
 * section shape decides which row positions are offered, the row decides the vertical and
 * horizontal position lists, and the vertical position decides the bar shapes. Each selected-value
 * getter checks the stored model value against its cached list and, when the value is absent,
 * overwrites it with the list's first entry, so merely reading a property can change the model.
 * Setters raise PropertyChanged for dependent lists before dependent values. Row, vertical
 * position and vertical distance changes also publish an UpdateSettingsEvent through the shared
 * aggregator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SybeMex.Common.Model;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Events;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam
{
    /// <summary>
    /// Main-bar fields are reached by casting the base Model to MainItemInConfig, while row
    /// position and start and end offsets are read straight from the base Model.
    /// </summary>
    public class MainItemInConfigVM : ItemInConfigVM
    {
        /// <summary>
        /// Cache of the last list built by the matching options getter; the selected-value getter
        /// builds it itself only while it is still null, so afterwards it reflects the last time
        /// the options getter ran.
        /// </summary>
        private List<RowPosition> _rowPositions;
        private List<VerticalPosition> _verPositions;
        private List<HorizontalPosition> _horPositions;
        private List<BarShape> _barShapes;

        /// <summary>
        /// Read only for its model's section shape, which selects the row and horizontal position
        /// lists.
        /// </summary>
        private BeamReinforcementConfigVM _beamConfig;

        public MainItemInConfigVM(MainItemInConfig model, OwnerProperty owner, BeamReinforcementConfigVM beamConfig) 
            : base(model, owner)
        {
            _beamConfig = beamConfig;
        }

        /// <summary>
        /// False only while the row is None.
        /// </summary>
        public bool IsEnabled => Model.RowPos != RowPosition.None;

        /// <summary>
        /// Not tied to the model: it starts false and changes only in the RowPos setter, so a
        /// loaded row other than None leaves it false until a row is set through the setter.
        /// </summary>
        public bool IsVerDistEnabled { get; set; } = false;


        /// <summary>
        /// True only when a row is chosen and HorPos is FromCenter; for example, Bot1 with
        /// FromCenter gives true, and Bot1 with FromLeft gives false.
        /// </summary>
        public bool IsHorDistEnabled
        {
            get => Model.RowPos != RowPosition.None && ((MainItemInConfig)Model).HorPos ==
                   HorizontalPosition.FromCenter;
        }

        /// <summary>
        /// Hidden only for Straight; every other shape makes the bound element visible.
        /// </summary>
        public Visibility IsEndVisible
        {
            get
            {
                if (((MainItemInConfig) Model).BarShape == BarShape.Straight)
                    return Visibility.Hidden;

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Visible only for Type2, which BarShapes offers only when the vertical position is
        /// BottomCover or None.
        /// </summary>
        public Visibility IsC2Visible
        {
            get
            {
                if (((MainItemInConfig) Model).BarShape != BarShape.Type2)
                    return Visibility.Hidden;

                return Visibility.Visible;
            }
        }

        #region RowPosition

        /// <summary>
        /// Rebuilt and cached on every read: rectangular sections get eleven entries, and any other
        /// shape adds the three SeatTop rows for fourteen.
        /// </summary>
        public List<RowPosition> RowPositions
        {
            get
            {
                if (_beamConfig.Model.BType == SectionShape.Rect)
                    _rowPositions = new List<RowPosition>()
                    {
                        RowPosition.None,
                        RowPosition.Bot1,
                        RowPosition.Bot2,
                        RowPosition.Bot3,
                        RowPosition.Center,
                        RowPosition.Center2,
                        RowPosition.Center3,
                        RowPosition.Center4,
                        RowPosition.Top1,
                        RowPosition.Top2,
                        RowPosition.Top3,
                    };
                else
                    _rowPositions = new List<RowPosition>()
                    {
                        RowPosition.None,
                        RowPosition.Bot1,
                        RowPosition.Bot2,
                        RowPosition.Bot3,
                        RowPosition.Center,
                        RowPosition.Center2,
                        RowPosition.Center3,
                        RowPosition.Center4,
                        RowPosition.Top1,
                        RowPosition.Top2,
                        RowPosition.Top3,
                        RowPosition.SeatTop1,
                        RowPosition.SeatTop2,
                        RowPosition.SeatTop3,
                    };

                return _rowPositions;
            }
        }

        public RowPosition RowPos
        {
            get
            {
                // The cached list is reused when present, so the check below runs against
                // whichever section shape was current the last time RowPositions was read.
                _rowPositions = _rowPositions ?? RowPositions;
                // Coerces the stored row into the list. For example, SeatTop2 checked against a
                // rectangular list is missing, so the model is reset to None, the first entry.
                Model.RowPos = _rowPositions.Exists(x => x == Model.RowPos)
                    ? _rowPositions.FirstOrDefault(x => x == Model.RowPos)
                    : _rowPositions.FirstOrDefault();
                return Model.RowPos;
            }
            set
            {
                SetProperty(ref Model.RowPos, value);
                // Choosing None only clears the vertical-distance flag; the dependent lists are
                // not re-announced in that case.
                if (value == RowPosition.None)
                {
                    IsVerDistEnabled = false;
                }
                else
                {
                    IsVerDistEnabled = true;
                    // Lists are announced before their selected values, so a bound view rereads
                    // each list, refreshing the cache, before the value getter coerces against it.
                    OnPropertyChanged(nameof(HorPositions));
                    OnPropertyChanged(nameof(HorPos));
                    OnPropertyChanged(nameof(VerPositions));
                    OnPropertyChanged(nameof(VerPos));
                }


                OnPropertyChanged(nameof(IsEnabled));
                OnPropertyChanged(nameof(IsHorDistEnabled));
                OnPropertyChanged(nameof(IsVerDistEnabled));
                // The same RowPosUpdate payload is sent for row, vertical position and vertical
                // distance changes.
                RaiseUpdateSettingsEvent(true, new UpdateSettingsPayload() {RowPosUpdate = true});
            }
        }

        public int Count
        {
            get
            {
                return ((MainItemInConfig) Model).Count;
            }
            set
            {
                SetProperty(ref ((MainItemInConfig) Model).Count, value);
            }
        }
        #endregion

        #region VerticalPosition
        /// <summary>
        /// Top, SeatTop and Bot rows each get a stirrup option and a cover option; None and every
        /// Center row get only Center.
        /// </summary>
        public List<VerticalPosition> VerPositions
        {
            get
            {
                if (Model.RowPos == RowPosition.Top1 || 
                    Model.RowPos == RowPosition.Top2 || 
                    Model.RowPos == RowPosition.Top3)
                {
                    _verPositions = new List<VerticalPosition>()
                    {
                        VerticalPosition.TopStirrup,
                        VerticalPosition.TopCover,
                    };
                }
                else if (Model.RowPos == RowPosition.SeatTop1 ||
                         Model.RowPos == RowPosition.SeatTop2 ||
                         Model.RowPos == RowPosition.SeatTop3)
                {
                    _verPositions = new List<VerticalPosition>()
                    {
                        VerticalPosition.SeatTopStirrup,
                        VerticalPosition.SeatTopCover,
                    };
                }
                else if (Model.RowPos == RowPosition.Bot1 ||
                         Model.RowPos == RowPosition.Bot2 ||
                         Model.RowPos == RowPosition.Bot3)
                {
                    _verPositions = new List<VerticalPosition>()
                    {
                        VerticalPosition.BottomStirrup,
                        VerticalPosition.BottomCover,
                    };
                }
                else
                {
                    _verPositions = new List<VerticalPosition>()
                    {
                        VerticalPosition.Center,
                    };
                }

                return _verPositions;
            }
        }

        public VerticalPosition VerPos
        {
            get
            {
                // Coerces like RowPos. For example, after the row moves from Top1 to Bot1 and the
                // list is reread, a stored TopCover is missing and is replaced by BottomStirrup.
                _verPositions = _verPositions ?? VerPositions;
                return ((MainItemInConfig) Model).VerPos = _verPositions.Exists(x => x == ((MainItemInConfig) Model).VerPos)
                    ? _verPositions.FirstOrDefault(x => x == ((MainItemInConfig) Model).VerPos)
                    : _verPositions.FirstOrDefault();
            }
            set
            {
                SetProperty(ref ((MainItemInConfig) Model).VerPos, value);
                // The shape cache is rebuilt here rather than through a view reread, so the
                // BarShape getter checks the current shape against the list for the new vertical
                // position.
                _barShapes = BarShapes;
                OnPropertyChanged(nameof(BarShapes));
                OnPropertyChanged(nameof(BarShape));
                // Visibility depends on the shape, which may have just been coerced to Straight.
                OnPropertyChanged(nameof(IsEndVisible));
                OnPropertyChanged(nameof(IsC2Visible));
                RaiseUpdateSettingsEvent(true, new UpdateSettingsPayload() {RowPosUpdate = true});
            }
        }

        public double VerDist
        {
            get
            {
                return ((MainItemInConfig) Model).VerDist;
            }
            set
            {
                SetProperty(ref ((MainItemInConfig) Model).VerDist, value);
                // Publishes the update even when SetProperty found the value unchanged.
                RaiseUpdateSettingsEvent(true, new UpdateSettingsPayload() {RowPosUpdate = true});
            }
        }

        #endregion

        #region HorizontalPosition
        /// <summary>
        /// Rectangular sections and top rows get three options; every other row of a
        /// non-rectangular section, including None, also gets FromLeftByTop.
        /// </summary>
        public List<HorizontalPosition> HorPositions
        {
            get
            {
                if (_beamConfig.Model.BType == SectionShape.Rect)
                {
                    _horPositions = new List<HorizontalPosition>()
                    {
                        HorizontalPosition.FromLeft,
                        HorizontalPosition.FromRight,
                        HorizontalPosition.FromCenter,
                    };
                }
                else if (Model.RowPos == RowPosition.Top1 ||
                         Model.RowPos == RowPosition.Top2 ||
                         Model.RowPos == RowPosition.Top3)
                {
                    _horPositions = new List<HorizontalPosition>()
                    {
                        HorizontalPosition.FromLeft,
                        HorizontalPosition.FromRight,
                        HorizontalPosition.FromCenter,
                    };
                }
                else
                {
                    _horPositions = new List<HorizontalPosition>()
                    {
                        HorizontalPosition.FromLeft,
                        HorizontalPosition.FromRight,
                        HorizontalPosition.FromCenter,
                        HorizontalPosition.FromLeftByTop,
                    };
                }

                return _horPositions;
            }
        }

        public HorizontalPosition HorPos
        {
            get
            {
                // Coerces like the other selections. For example, a stored FromLeftByTop on a
                // rectangular section becomes FromLeft.
                _horPositions = _horPositions ?? HorPositions;
                return ((MainItemInConfig) Model).HorPos = _horPositions.Exists(x => x == ((MainItemInConfig) Model).HorPos)
                    ? _horPositions.FirstOrDefault(x => x == ((MainItemInConfig) Model).HorPos)
                    : _horPositions.FirstOrDefault();
            }
            set
            {
                SetProperty(ref ((MainItemInConfig) Model).HorPos, value);
                // Re-announced because the horizontal distance field is enabled only for
                // FromCenter.
                OnPropertyChanged(nameof(IsHorDistEnabled));
            }
        }

        public BarLayoutRule HorLayoutRule
        {
            get
            {
                return ((MainItemInConfig) Model).HorLayoutRule;
            }
            set
            {
                SetProperty(ref ((MainItemInConfig) Model).HorLayoutRule, value);
            }
        }

        public double HorDist
        {
            get
            {
                // Outside FromCenter, the stored distance is passed through MakeValuePositive and
                // written back, so reading can change the model; with FromCenter the value is
                // returned as stored.
                if (((MainItemInConfig) Model).HorPos != HorizontalPosition.FromCenter)
                {
                    ((MainItemInConfig) Model).HorDist = MakeValuePositive(((MainItemInConfig) Model).HorDist);
                }
                return ((MainItemInConfig) Model).HorDist;
            }
            set
            {
                // The same rule as the getter, applied before storing: only FromCenter keeps the
                // value exactly as entered.
                if (((MainItemInConfig) Model).HorPos != HorizontalPosition.FromCenter)
                {
                    value = MakeValuePositive(value);
                }

                SetProperty(ref ((MainItemInConfig) Model).HorDist, value);
            }
        }
        #endregion

        #region StartEndConnection

        /// <summary>
        /// Matches the stored coupler to an option by Id or by Name, so either one matching is
        /// enough; with no match, it falls back to the first option.
        /// </summary>
        public DisplayModel StartCoupler
        {
            get =>
                OptionsCollection.RebarCouplers.FirstOrDefault(x =>
                        x.Id == ((MainItemInConfig) Model).StartCoupler?.Id || x.Name == ((MainItemInConfig) Model).StartCoupler?.Name) ??
                OptionsCollection.RebarCouplers.FirstOrDefault();
            // Stores a new PersistModel holding only the chosen Id and Name, not the display
            // object itself.
            set => SetProperty(ref ((MainItemInConfig) Model).StartCoupler,
                new PersistModel() {Id = value.Id, Name = value.Name});
        }

        public DisplayModel EndCoupler
        {
            // Resolved the same way as StartCoupler, from its own stored coupler.
            get =>
                OptionsCollection.RebarCouplers.FirstOrDefault(x =>
                        x.Id == ((MainItemInConfig) Model).EndCoupler?.Id || x.Name == ((MainItemInConfig) Model).EndCoupler?.Name) ??
                OptionsCollection.RebarCouplers.FirstOrDefault();
            set => SetProperty(ref ((MainItemInConfig) Model).EndCoupler,
                new PersistModel() {Id = value.Id, Name = value.Name});
        }
        #endregion

        #region StartEndOffset

        public double StartOffset
        {
            get
            {
                return Model.StartOffset;
            }
            set
            {
                SetProperty(ref Model.StartOffset, value);
                // The shape list and shape are re-announced after an offset change so a bound view
                // rereads them.
                OnPropertyChanged(nameof(BarShapes));
                OnPropertyChanged(nameof(BarShape));
            }
        }

        public double EndOffset
        {
            get
            {
                return Model.EndOffset;
            }
            set
            {
                SetProperty(ref Model.EndOffset, value);
                // Same re-announcement as StartOffset.
                OnPropertyChanged(nameof(BarShapes));
                OnPropertyChanged(nameof(BarShape));
            }
        }

        #endregion

        #region BarShape

        /// <summary>
        /// Creates a new DisplayModel on every read, copying the bar type's Id and Name.
        /// </summary>
        public DisplayModel RebarBarTypeShow => new DisplayModel()
        {
            Id = Model.RebarBarType.Id,
            Name = Model.RebarBarType.Name,
        };


        /// <summary>
        /// Type2 is offered only for BottomCover or None; for example, a Type2 bar whose vertical
        /// position becomes TopCover reads back as Straight.
        /// </summary>
        public List<BarShape> BarShapes
        {
            get
            {
                if (((MainItemInConfig) Model).VerPos == VerticalPosition.BottomCover || 
                    ((MainItemInConfig) Model).VerPos == VerticalPosition.None)
                {
                    _barShapes = new List<BarShape>()
                    {
                        BarShape.Straight,
                        BarShape.Type1,
                        BarShape.Type2,
                    };
                }
                else
                {
                    _barShapes = new List<BarShape>()
                    {
                        BarShape.Straight,
                        BarShape.Type1,
                    };
                }

                return _barShapes;
            }
        }

        public BarShape BarShape
        {
            get
            {
                // Coerces against the cache, which the VerPos setter refreshes before announcing
                // BarShape.
                _barShapes = _barShapes ?? BarShapes;
                return ((MainItemInConfig) Model).BarShape = _barShapes.Exists(x => x == ((MainItemInConfig) Model).BarShape)
                    ? _barShapes.FirstOrDefault(x => x == ((MainItemInConfig) Model).BarShape)
                    : _barShapes.FirstOrDefault();
            }
            set
            {
                // Both visibility flags derive from the shape, so they are re-announced after
                // every change.
                SetProperty(ref ((MainItemInConfig) Model).BarShape, value);
                OnPropertyChanged(nameof(IsEndVisible));
                OnPropertyChanged(nameof(IsC2Visible));
            }
        }
        #endregion

        #region CustomLayout

        /// <summary>
        /// Returns a new list of the same three directions on each read.
        /// </summary>
        public List<LayoutDirection> LayoutDirections => new List<LayoutDirection>()
        {
            LayoutDirection.N1,
            LayoutDirection.LeftStart,
            LayoutDirection.RightStart,
        };

        public LayoutDirection LayoutDirection
        {
            get => ((MainItemInConfig) Model).LayoutDirection;
            set => SetProperty(ref ((MainItemInConfig) Model).LayoutDirection, value);
        }

        public double L1
        {
            get
            {
                return ((MainItemInConfig) Model).L1;
            }
            set
            {
                // L1 and C1 are exclusive: a positive L1 zeroes C1 directly on the model,
                // bypassing SetProperty, so the change is announced by hand. For example, C1 = 300
                // then L1 = 500 leaves L1 at 500 and C1 at 0, while setting L1 = 0 keeps C1.
                value = MakeValuePositive(value);
                SetProperty(ref ((MainItemInConfig) Model).L1, value);

                if (value > 0)
                {
                    ((MainItemInConfig) Model).C1 = 0;
                    OnPropertyChanged(nameof(C1));
                }
            }
        }

        public double C1
        {
            get
            {
                return ((MainItemInConfig) Model).C1;
            }
            set
            {
                // Mirror of the L1 rule: a positive C1 zeroes L1 and announces it.
                value = MakeValuePositive(value);
                SetProperty(ref ((MainItemInConfig) Model).C1, value);

                if (value > 0)
                {
                    ((MainItemInConfig) Model).L1 = 0;
                    OnPropertyChanged(nameof(L1));
                }
            }
        }

        public double L2
        {
            get
            {
                return ((MainItemInConfig) Model).L2;
            }
            set
            {
                // Unlike L1 and C1, L2 and C2 are independent of each other and only pass through
                // MakeValuePositive.
                value = MakeValuePositive(value);
                SetProperty(ref ((MainItemInConfig) Model).L2, value);
            }
        }

        public double C2
        {
            get
            {
                return ((MainItemInConfig) Model).C2;
            }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref ((MainItemInConfig) Model).C2, value);
            }
        }

        #endregion

        /// <summary>
        /// Lets outside code raise PropertyChanged for any named property of this view model, for
        /// example after changing the model behind its back.
        /// </summary>
        public void ChangeProperty(string name) { OnPropertyChanged(name); }

        /// <summary>
        /// Publishes only when the shared aggregator exists and updated is true; every caller here
        /// passes true, so the aggregator check alone decides.
        /// </summary>
        private void RaiseUpdateSettingsEvent(bool updated, UpdateSettingsPayload payload)
        {
            if (RebarEventAggregator.EventAggregator is null || !updated)
                return;

            RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>().Publish(payload);
        }
    }
}
