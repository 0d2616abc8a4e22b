/*
 * Wraps one support bar item for editing. Most setters write straight into the model's fields, and
 * distance inputs are stored as absolute values. BarLength, ExtendDist, AnchorageLength and
 * EndCover zero one another when set above zero, so conflicting length settings are not kept
 * together. RebarBarType maps the stored Id and Name to an entry of the options list. When nothing
 * matches, it falls back to the first option, flags a reset and may show a warning.
 * IsSpacingVisible and RebarNotSelected are derived values that setters re-announce when their
 * inputs change.
 */
using Ac.Mui;
using SybeMex.Common.Model;
using SybeMex.CollectionExtensions;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SybeMex.Revit.ReinforcementTools.Services;
using SybeMex.Revit.WPFStyles.ObservableCollections;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SybeMex.Revit.WPFStyles.Base;
using Prism.Events;
using SybeMex.Revit.WPFStyles.Events;
using System.ComponentModel;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam
{
    public class SupportItemInConfigVM : ModelWrapperSimple<SupportItemInConfig>, IRebarBarType, INotifyPropertyChanged
    {
        private OwnerProperty _owner;
        private bool _isRebarReset;
        private bool _rebarNotSelected;

        /// <summary>
        /// Set by the UI and read by the owning list view model to decide which row the add, remove
        /// and move actions apply to.
        /// </summary>
        private bool _isSelectedInUi = false;

        private List<DisplayModel> _rebarBarTypes;

        public List<PositionName> FacePositions { get; } = new List<PositionName>()
        {
            PositionName.Start,
            PositionName.End,
            PositionName.StartAndEnd
        };

        public List<BarShape> BarShapes { get; } = new List<BarShape>()
        {
            BarShape.UShape,
            BarShape.UShape90
        };

        public SupportItemInConfigVM(SupportItemInConfig model, OwnerProperty owner) : base(model)
        {
            _owner = owner;
            // Each item gets its own OptionProvider, which supplies the rebar bar type choices.
            OptionsCollection = new OptionProvider();
        }

        public OptionProvider OptionsCollection { get; }
        public OwnerProperty Owner
        {
            get => _owner;
            set => SetProperty(ref _owner, value);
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
                // Recomputed on every read by comparing the stored name with the localized "Select
                // from list" label, so any value set through the setter is overwritten on the next
                // get.
                if (Model.RebarBarType.Name == Localization.GetString("labelSelectFromList", "Select from list"))
                    _rebarNotSelected = true;
                else
                    _rebarNotSelected = false;

                return _rebarNotSelected;
            }
            set { SetProperty(ref _rebarNotSelected, value); }
        }

        public bool IsSelectedInUi
        {
            get => _isSelectedInUi;
            set => SetProperty(ref _isSelectedInUi, value);
        }

        /// <summary>
        /// Hidden only for Middle layout with a nonzero count. For example, Middle with Count 3 is
        /// hidden, Middle with Count 0 is visible, and Right with Count 3 is visible.
        /// </summary>
        public Visibility IsSpacingVisible =>
            Model.LayoutDirection != LayoutDirection.Middle || Model.Count == 0 ?
            Visibility.Visible : Visibility.Hidden;

        public PositionName FacePosition
        {
            get { return Model.FacePosition; }
            set { SetProperty(ref Model.FacePosition, value); }
        }

        public double MinSearchDist
        {
            get { return Model.MinSearchDist; }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.MinSearchDist, value);
            }
        }
        public double MaxSearchDist
        {
            get { return Model.MaxSearchDist; }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.MaxSearchDist, value);
            }
        }

        public BarShape BarShape
        {
            get { return Model.BarShape; }
            set { SetProperty(ref Model.BarShape, value); }
        }

        public DisplayModel RebarBarType
        {
            get
            {
                // The option list is taken from OptionsCollection on the first read and reused
                // afterwards.
                _rebarBarTypes = _rebarBarTypes ?? OptionsCollection.RebarBarTypes;

                var warning = MessageGenerator.ShowTypeNoMatchWarning(Owner);
                // A match on either Id or Name is enough; the null-conditional access stops a
                // missing stored type from throwing here.
                var displayModel = _rebarBarTypes.FirstOrDefault(x => x.Id == Model.RebarBarType?.Id || x.Name == Model.RebarBarType?.Name);
                if (displayModel is null)
                {
                    // The displayed value falls back to the first option, but the model is not
                    // changed here. IsRebarReset marks that a substitution happened.
                    displayModel = _rebarBarTypes.FirstOrDefault();
                    IsRebarReset = true;

                    // The warning shows only until the user checks its verification box; after
                    // that, the AcceptAllWarnings flag stays true and later mismatches are not
                    // shown.
                    if (MessageGenerator.AcceptAllWarnings == false)
                    {
                        warning.Show();
                        MessageGenerator.AcceptAllWarnings = warning.WasVerificationChecked();
                    }
                }
                OnPropertyChanged("RebarNotSelected");
                return displayModel;
            }
            set
            {
                var persistModel = new PersistModel() { Id = value.Id, Name = value.Name };
                // The model always receives a new PersistModel. IsRebarReset is set to the inverse
                // of this comparison, so a changed value clears the reset flag.
                bool isRebarTypeNameChanged = Model.RebarBarType != persistModel;
                SetProperty(ref Model.RebarBarType, persistModel);
                IsRebarReset = !isRebarTypeNameChanged;
                OnPropertyChanged("RebarNotSelected");
            }
        }

        public double BarLength
        {
            get { return Model.BarLength; }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.BarLength, value);
                // A positive bar length clears ExtendDist and AnchorageLength in the model. They
                // are written directly, so their notifications are raised by hand. For example,
                // entering 500 sets both to 0.
                if (value > 0)
                {
                    Model.ExtendDist = 0;
                    Model.AnchorageLength = 0;

                    OnPropertyChanged("ExtendDist");
                    OnPropertyChanged("AnchorageLength");
                }
            }
        }

        public double ExtendDist
        {
            get { return Model.ExtendDist; }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.ExtendDist, value);
                // A positive extension clears EndCover, and also clears BarLength unless the shape
                // is LShape. For example, ExtendDist 100 on a U shape zeroes EndCover and
                // BarLength.
                if (value > 0)
                {
                    Model.EndCover = 0;
                    OnPropertyChanged("EndCover");

                    if (Model.BarShape != BarShape.LShape)
                    {
                        Model.BarLength = 0;
                        OnPropertyChanged("BarLength");
                    }
                }
            }
        }

        public double AnchorageLength
        {
            get { return Model.AnchorageLength; }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.AnchorageLength, value);
                // A positive anchorage length always clears both EndCover and BarLength, whatever
                // the bar shape.
                if (value > 0)
                {
                    Model.EndCover = 0;
                    Model.BarLength = 0;

                    OnPropertyChanged("EndCover");
                    OnPropertyChanged("BarLength");
                }
            }
        }

        public double EndCover
        {
            get { return Model.EndCover; }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.EndCover, value);

                // A positive end cover clears ExtendDist and AnchorageLength, the reverse of their
                // own clearing of EndCover.
                if (value > 0)
                {
                    Model.ExtendDist = 0;
                    Model.AnchorageLength = 0;

                    OnPropertyChanged("ExtendDist");
                    OnPropertyChanged("AnchorageLength");
                }
            }
        }

        /// <summary>
        /// A new list is built on every read.
        /// </summary>
        public List<LayoutDirection> LayoutDirections => new List<LayoutDirection>()
        {
            LayoutDirection.Right,
            LayoutDirection.Left,
            LayoutDirection.Middle,
            LayoutDirection.Distance
        };

        public LayoutDirection LayoutDirection
        {
            get => Model.LayoutDirection;
            set
            {
                SetProperty(ref Model.LayoutDirection, value);
                // Spacing visibility depends on the layout direction, so it is re-announced here.
                OnPropertyChanged("IsSpacingVisible");
            }
        }

        public int Count
        {
            get => Model.Count;
            set
            {
                SetProperty(ref Model.Count, value);
                OnPropertyChanged("IsSpacingVisible");
            }
        }

        public double Spacing
        {
            get => Model.Spacing;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.Spacing, value);
            }
        }

        public double TopCover
        {
            get { return Model.TopCover; }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.TopCover, value);
            }
        }

        public double BottomCover
        {
            get { return Model.BottomCover; }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.BottomCover, value);
            }
        }

        public double LeftCover
        {
            get { return Model.LeftCover; }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.LeftCover, value);
            }
        }

        public double RightCover
        {
            get { return Model.RightCover; }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.RightCover, value);
            }
        }

        /// <summary>
        /// Negative input is flipped rather than rejected: -25 is stored as 25.
        /// </summary>
        private double MakeValuePositive(double value)
        {
            return Math.Abs(value);
        }
    }
}
