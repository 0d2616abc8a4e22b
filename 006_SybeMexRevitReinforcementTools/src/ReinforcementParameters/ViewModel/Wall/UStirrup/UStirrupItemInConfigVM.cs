using Ac.Mui;
using SybeMex.Common.Model;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;
using SybeMex.Revit.ReinforcementTools.Services;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup
{
    /// <summary>
    /// Represents the view model of <see cref="SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup.UStirrupItemInConfig"/> model.
    /// </summary>
    public class UStirrupItemInConfigVM : ModelWrapperSimple<UStirrupItemInConfig>, IRebarBarType
    {
        private OwnerProperty _owner;
        private bool _isRebarReset;
        private bool _rebarNotSelected;
        private bool _isSelectedInUi;
        private List<DisplayModel> _rebarBarTypes;
        private List<DisplayModel> _rebarHookTypes;

        /// <summary>
        /// Contains a collection of <see cref="SybeMex.Revit.ReinforcementTools.Enums.PositionName"/> property values.
        /// </summary>
        public List<PositionName> WallEdges { get; } = new List<PositionName>()
        {
            PositionName.Top,
            PositionName.Bottom,
            PositionName.TopAndBottom,
            PositionName.Left,
            PositionName.Right,
            PositionName.LeftAndRight
        };
        /// <summary>
        /// Contains a collection of <see cref="SybeMex.Revit.ReinforcementTools.Enums.BarShape"/> property values.
        /// </summary>
        public List<BarShape> BarShapes { get; } = new List<BarShape>()
        {
            BarShape.UShape,
            BarShape.OShape
        };
        /// <summary>
        /// Contains a collection of <see cref="SybeMex.Revit.ReinforcementTools.Enums.LayoutReference"/> property values.
        /// </summary>
        public List<LayoutReference> LayoutReferences { get; } = new List<LayoutReference>()
        {
            LayoutReference.DoorEdge,
            LayoutReference.EdgeRebar
        };

        /// <summary>
        /// Initialize a new instance of the <see cref="UStirrupItemInConfigVM"/> class.
        /// </summary>
        /// <param name="model">a UI-model</param>
        /// <param name="owner">UstirrupItemInConfig owner</param>
        public UStirrupItemInConfigVM(UStirrupItemInConfig model, OwnerProperty owner) : base(model)
        {
            // Each item gets its own option provider, so the bar and hook type lists are fetched
            // once per item.
            OptionsCollection = new OptionProvider();
            _owner = owner;
        }
        /// <summary>
        /// Gets an <see cref="SybeMex.Revit.ReinforcementTools.Forms.UI.Base.OptionProvider"/> class.
        /// </summary>
        public OptionProvider OptionsCollection { get; }
        /// <summary>
        /// Gets or sets an Owner value.
        /// </summary>
        public OwnerProperty Owner
        {
            get
            {
                return _owner;
            }
            set
            {
                SetProperty(ref _owner, value, nameof(Owner));
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="Autodesk.Revit.DB.Structure.RebarBarType"/> has been reset.
        /// </summary>
        public bool IsRebarReset
        {
            get
            {
                return _isRebarReset;
            }
            set
            {
                SetProperty(ref _isRebarReset, value, nameof(IsRebarReset));
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether <see cref="Autodesk.Revit.DB.Structure.RebarBarType"/> not selected.
        /// </summary>
        public bool RebarNotSelected
        {
            get
            {
                // The getter recomputes the flag from the stored bar type name on every read, so
                // the backing field only mirrors the last read; a value set from outside is
                // replaced on the next get. The placeholder is matched by its localized label, so
                // a change of UI language changes what counts as "not selected".
                if (Model.RebarBarType.Name == Localization.GetString("labelSelectFromList", "Select from list"))
                {
                    _rebarNotSelected = true;
                }
                else
                {
                    _rebarNotSelected = false;
                }
                return _rebarNotSelected;
            }
            set
            {
                SetProperty(ref _rebarNotSelected, value, nameof(RebarNotSelected));
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the configuration is selected in UI.
        /// </summary>
        public bool IsSelectedInUi
        {
            get
            {
                return _isSelectedInUi;
            }
            set
            {
                SetProperty(ref _isSelectedInUi, value, nameof(IsSelectedInUi));
            }
        }
        /// <summary>
        /// Gets a value indicating whether the <see cref="Autodesk.Revit.DB.Structure.RebarHookType"/> is enabled.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if "BarShape" value is "UShape" or "CreateOShape" parameter is "true", otherwise <see langword="false"/>.
        /// </value>
        public bool IsRebarHookTypeEnabled => (BarShape == BarShape.UShape || CreateOShape) ? true : false;
        /// <summary>
        /// Defines either the offsets are visible or invisible.
        /// </summary>
        public Visibility OffsetsVisibility
        {
            get
            {
                if (!EqualOffsets)
                {
                    return Visibility.Visible;
                }
                else
                {
                    // Hidden rather than Collapsed keeps the layout space reserved, so the
                    // controls around it do not move when EqualOffsets is toggled.
                    return Visibility.Hidden;
                }
            }
        }
        /// <summary>
        /// Gets the visibility of the "CreateOShape" option in UI.
        /// </summary>
        public Visibility CreateOShapeVisibility
        {
            get
            {
                if (BarShape== BarShape.UShape)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Defines either the width for o-stirrup is visible or invisible.
        /// </summary>
        public Visibility WidthForOShapeVisibility
        {
            get
            {
                // The width is only visible for a U shape with CreateOShape set. For any other
                // shape it is always hidden.
                if(BarShape == BarShape.UShape)
                {
                    if(CreateOShape == false)
                    {
                        return Visibility.Hidden;
                    }
                    return Visibility.Visible;
                } 
                return Visibility.Hidden;
            }
        }
        /// <summary>
        /// Gets or sets a parameter of minimum search distance for <see cref="SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup.UStirrupItemInConfig"/>.
        /// </summary>
        public double MinSearchDist
        {
            get
            {
                return Model.MinSearchDist;
            }
            set
            {
                SetProperty(ref Model.MinSearchDist, value, nameof(MinSearchDist));
            }
        }
        /// <summary>
        /// Gets or sets a parameter of maximum search distance for <see cref="SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup.UStirrupItemInConfig"/>.
        /// </summary>
        public double MaxSearchDist
        {
            get
            {
                return Model.MaxSearchDist;
            }
            set
            {
                SetProperty(ref Model.MaxSearchDist, value, nameof(MaxSearchDist));
            }
        }
        /// <summary>
        /// Gets or sets a <see cref="SybeMex.Revit.ReinforcementTools.Enums.PositionName"/> parameter.
        /// </summary>
        public PositionName WallEdge
        {
            get
            {
                return Model.WallEdge;
            }
            set
            {
                SetProperty(ref Model.WallEdge, value, nameof(WallEdge));
            }
        }
        /// <summary>
        /// Gets or sets a <see cref="SybeMex.Revit.ReinforcementTools.Enums.BarShape"/> parameter.
        /// </summary>
        public BarShape BarShape
        {
            get
            {
                return Model.BarShape;
            }
            set
            {
                // Three derived UI properties depend on BarShape and are raised by hand here; a
                // new dependent property must be added to this list.
                SetProperty(ref Model.BarShape, value, nameof(BarShape));
                OnPropertyChanged(nameof(CreateOShapeVisibility));
                OnPropertyChanged(nameof(WidthForOShapeVisibility));
                OnPropertyChanged(nameof(IsRebarHookTypeEnabled));
            }
        }
        /// <summary>
        /// Gets a collection of <see cref="SybeMex.Common.Model.DisplayModel"/> which contains information about the <see cref="Autodesk.Revit.DB.Structure.RebarBarType"/> class.
        /// </summary>
        public List<DisplayModel> RebarBarTypes
        {
            get
            {
                // The list is read from the option provider once and cached for the life of this
                // item; later changes in the provider are not seen here.
                _rebarBarTypes = _rebarBarTypes ?? OptionsCollection.RebarBarTypes;
                return _rebarBarTypes;
            }
        }
        /// <summary>
        /// Gets or sets a <see cref="SybeMex.Common.Model.DisplayModel"/> contains information about the <see cref="Autodesk.Revit.DB.Structure.RebarBarType"/> class.
        /// </summary>
        public DisplayModel RebarBarType
        {
            get
            {
                // The warning dialog is built on every read, even when a match is found and it is
                // never shown.
                TaskDialog taskDialog = MessageGenerator.ShowTypeNoMatchWarning(Owner);
                // A stored bar type matches by Id or by Name, so a type kept under a new Id in
                // another document is still found by its name. When the stored model is null, both
                // sides compare against null and only a list entry with a null Id or Name would
                // match.
                var element = RebarBarTypes.FirstOrDefault(x => x.Id == Model.RebarBarType?.Id || x.Name == Model.RebarBarType?.Name);
                // No match means the saved type no longer exists among the options. The first
                // available type is shown instead and the item is flagged as reset, but the model
                // keeps its old value until a setter runs.
                if (element == null)
                {
                    element = RebarBarTypes.FirstOrDefault();
                    IsRebarReset = true;
                    // Once the user ticks the verification box, AcceptAllWarnings stays true and
                    // later mismatches on any item reset silently without a dialog.
                    if (!MessageGenerator.AcceptAllWarnings)
                    {
                        taskDialog.Show();
                        MessageGenerator.AcceptAllWarnings = taskDialog.WasVerificationChecked();
                    }
                }
                // The getter raises RebarNotSelected because the shown type may have changed to
                // the fallback without the setter running.
                OnPropertyChanged(nameof(RebarNotSelected));
                return element;
            }
            set
            {
                // A new PersistModel is built on every set, so the comparison below is reference
                // equality unless PersistModel overrides ==; with reference equality, result is
                // always true and IsRebarReset is always cleared.
                PersistModel persistModel = new PersistModel()
                {
                    Id = value.Id,
                    Name = value.Name
                };
                bool result = (Model.RebarBarType == persistModel) ? false : true;
                SetProperty(ref Model.RebarBarType, persistModel, nameof(RebarBarType));
                // An explicit choice by the user clears the reset flag that the getter set when it
                // fell back to the first type.
                IsRebarReset = (result) ? false : true;
                OnPropertyChanged(nameof(RebarNotSelected));
            }
        }
        /// <summary>
        /// Gets or sets a parameter of minimum length for u-stirrup.
        /// </summary>
        public double MinLength
        {
            get
            {
                return Model.MinLength;
            }
            set
            {
                SetProperty(ref Model.MinLength, value, nameof(MinLength));
            }
        }
        /// <summary>
        /// Gets or sets a parameter of bar length for u-stirrup.
        /// </summary>
        public double BarLength
        {
            get
            {
                return Model.BarLength;
            }
            set
            {
                SetProperty(ref Model.BarLength, value, nameof(BarLength));
            }
        }
        /// <summary>
        /// Gets or sets an edge cover parameter.
        /// </summary>
        public double EdgeCover
        {
            get
            {
                return Model.EdgeCover;
            }
            set
            {
                SetProperty(ref Model.EdgeCover, value, nameof(EdgeCover));
            }
        }
        /// <summary>
        /// Gets or sets an internal cover parameter.
        /// </summary>
        public double InteriorCover
        {
            get
            {
                return Model.InteriorCover;
            }
            set
            {
                SetProperty(ref Model.InteriorCover, value, nameof(InteriorCover));
            }
        }
        /// <summary>
        /// Gets or sets an external cover parameter.
        /// </summary>
        public double ExteriorCover
        {
            get
            {
                return Model.ExteriorCover;
            }
            set
            {
                SetProperty(ref Model.ExteriorCover, value, nameof(ExteriorCover));
            }
        }
        /// <summary>
        /// Gets or sets a parameter of <see cref="SybeMex.Revit.ReinforcementTools.Enums.LayoutReference"/> for <see cref="SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup.UStirrupItemInConfig"/>.
        /// </summary>
        public LayoutReference LayoutRef
        {
            get
            {
                return Model.LayoutRef;
            }
            set
            {
                SetProperty(ref Model.LayoutRef, value, nameof(LayoutRef));
            }
        }
        /// <summary>
        /// Gets or sets the spacing value of <see cref="SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup.UStirrupItemInConfig"/>.
        /// </summary>
        public double Spacing
        {
            get
            {
                return Model.Spacing;
            }
            set
            {
                SetProperty(ref Model.Spacing, value, nameof(Spacing));
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether start and end offsets are equal. 
        /// </summary>
        public bool EqualOffsets
        {
            get
            {
                return Model.EqualOffsets;
            }
            set
            {
                SetProperty(ref Model.EqualOffsets, value, nameof(EqualOffsets));
                OnPropertyChanged(nameof(OffsetsVisibility));
            }
        }
        /// <summary>
        /// Gets or sets a start offset value for u-stirrup.
        /// </summary>
        public double StartOffset
        {
            get
            {
                return Model.StartOffset;
            }
            set
            {
                SetProperty(ref Model.StartOffset, value, nameof(StartOffset));
            }
        }
        /// <summary>
        /// Gets or sets an end offset value for u-stirrup.
        /// </summary>
        public double EndOffset
        {
            get
            {
                return Model.EndOffset;
            }
            set
            {
                SetProperty(ref Model.EndOffset, value, nameof(EndOffset));
            }
        }
        /// <summary>
        /// Gets or sets a value whether to create an o-stirrup for u-stirrup or not.
        /// </summary>
        public bool CreateOShape
        {
            get
            {
                return Model.CreateOShape;
            }
            set
            {
                SetProperty(ref Model.CreateOShape, value, nameof(CreateOShape));
                OnPropertyChanged(nameof(WidthForOShapeVisibility));
                OnPropertyChanged(nameof(IsRebarHookTypeEnabled));
            }
        }
        /// <summary>
        /// Gets or sets a width for o-stirrup.
        /// </summary>
        public double WidthForOShape
        {
            get
            {
                return Model.WidthForOShape;
            }
            set
            {
                SetProperty(ref Model.WidthForOShape, value, nameof(WidthForOShape));
            }
        }
        /// <summary>
        /// Gets a collection of <see cref="SybeMex.Common.Model.DisplayModel"/> which contains information about the <see cref="Autodesk.Revit.DB.Structure.RebarHookType"/> class.
        /// </summary>
        public List<DisplayModel> RebarHookTypes
        {
            get
            {
                // Cached on first read like RebarBarTypes; the stirrup hook types are used, not
                // the general hook types.
                _rebarHookTypes = _rebarHookTypes ?? OptionsCollection.RebarStirrupHookTypes;
                return _rebarHookTypes;
            }
        }
        /// <summary>
        /// Gets or sets a <see cref="SybeMex.Common.Model.DisplayModel"/> contains information about the <see cref="Autodesk.Revit.DB.Structure.RebarHookType"/> class.
        /// </summary>
        public DisplayModel RebarHookType
        {
            get
            {
                // Same Id-or-Name matching as RebarBarType, but a missing hook type falls back to
                // the first entry silently, with no warning and no reset flag. The result is null
                // when the list is empty.
                return RebarHookTypes.FirstOrDefault(x => x.Id == Model.RebarHookType?.Id || x.Name == Model.RebarHookType?.Name)
                    ?? RebarHookTypes.FirstOrDefault();
            }
            set
            {
                // value must not be null; its Id and Name are read without a check.
                SetProperty(ref Model.RebarHookType, new PersistModel()
                {
                    Id = value.Id,
                    Name = value.Name
                }, nameof(RebarHookType));
            }
        }
    }
}
