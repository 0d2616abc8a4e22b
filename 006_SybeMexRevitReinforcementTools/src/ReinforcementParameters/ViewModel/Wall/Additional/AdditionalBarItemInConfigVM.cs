/*
 * Wraps one additional-bar configuration so WPF can bind to it, reading and writing the model's
 * fields through the base class's SetProperty and OnPropertyChanged. Numeric setters pass input
 * through MakeValuePositive before storing it. Several pairs of length and cover values exclude
 * each other: setting one to a positive value zeroes the others in the model and raises change
 * notifications for them. The bar shape decides which options are enabled or visible and which
 * hook-type list is offered, and the BarShape setter re-raises every property that depends on it.
 * Some getters also write to the model, so reading a property can reset a stored value.
 */
using SybeMex.Common.Model;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Additional;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Additional
{
    public class AdditionalBarItemInConfigVM : BarItemInConfigBaseVM
    {
        /// <summary>
        /// Holds the list chosen by the last read of RebarHookTypes; it is reassigned on every
        /// read.
        /// </summary>
        private List<DisplayModel> _rebarHookTypes;
        public bool IsEnabled { get; set; } = true;

        /// <summary>
        /// A fixed set of choices for binding; it is built once per instance.
        /// </summary>
        public List<PositionName> WallEdges { get; } = new List<PositionName>
        {
            PositionName.Top,
            PositionName.Bottom,
            PositionName.Start,
            PositionName.End,
            PositionName.TopAndBottom,
            PositionName.StartAndEnd
        };

        public List<BarShape> BarShapes { get; } = new List<BarShape>
        {
            BarShape.Straight,
            BarShape.LShape,
            BarShape.UShape,
            BarShape.OShape
        };

        public AdditionalBarItemInConfigVM(AdditionalBarItemInConfig model, OwnerProperty owner)
            : base(model, owner)
        { }

        /// <summary>
        /// Enabled only for U bars while DeleteNotFit is off, so the UI cannot switch on both
        /// CreateOShape and DeleteNotFit.
        /// </summary>
        public bool IsCreateOShapeEnabled => (Model as AdditionalBarItemInConfig).BarShape == BarShape.UShape
            && (Model as AdditionalBarItemInConfig).DeleteNotFit == false;

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this reads as (U shape and CreateOShape off) or not
        /// U shape; for example an L bar is always enabled whatever CreateOShape holds.
        /// </summary>
        public bool IsDeleteNotFitEnabled => (Model as AdditionalBarItemInConfig).BarShape == BarShape.UShape
            && (Model as AdditionalBarItemInConfig).CreateOShape == false || (Model as AdditionalBarItemInConfig).BarShape != BarShape.UShape;

        /// <summary>
        /// True for straight bars, or for any shape once CreateOShape is set; that is why the
        /// CreateOShape setter raises this flag too.
        /// </summary>
        public bool IsOShapeRebarHookTypeEnabled => (Model as AdditionalBarItemInConfig).BarShape == BarShape.Straight
            || CreateOShape;

        public bool IsRebarHookTypeEnabled => (Model as AdditionalBarItemInConfig).BarShape != BarShape.Straight;

        public bool IsFlipEnabled => (Model as AdditionalBarItemInConfig).BarShape == BarShape.LShape;

        public Visibility CreateOShapeVisibility => (Model as AdditionalBarItemInConfig).BarShape == BarShape.UShape
            ? Visibility.Visible
            : Visibility.Collapsed;

        /// <summary>
        /// Shown for straight and U bars and hidden for L and O bars.
        /// </summary>
        public Visibility OShapeRebarHookTypeVisibility => (Model as AdditionalBarItemInConfig).BarShape == BarShape.Straight
            || (Model as AdditionalBarItemInConfig).BarShape == BarShape.UShape
            ? Visibility.Visible
            : Visibility.Collapsed;

        public Visibility RebarHookTypeVisibility => (Model as AdditionalBarItemInConfig).BarShape == BarShape.Straight
            ? Visibility.Collapsed
            : Visibility.Visible;

        public PositionName WallEdge
        {
            get => (Model as AdditionalBarItemInConfig).WallEdge;
            set => SetProperty(ref (Model as AdditionalBarItemInConfig).WallEdge, value);
        }

        public double MinSearchDist
        {
            get => (Model as AdditionalBarItemInConfig).MinSearchDist;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as AdditionalBarItemInConfig).MinSearchDist, value);
            }
        }

        public double MaxSearchDist
        {
            get => (Model as AdditionalBarItemInConfig).MaxSearchDist;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as AdditionalBarItemInConfig).MaxSearchDist, value);
            }
        }

        /// <summary>
        /// Every property raised below depends on the shape, and the length, cover and hook-type
        /// getters may rewrite model values when bindings re-read them after this change.
        /// </summary>
        public BarShape BarShape
        {
            get => (Model as AdditionalBarItemInConfig).BarShape;
            set
            {
                SetProperty(ref (Model as AdditionalBarItemInConfig).BarShape, value);
                OnPropertyChanged(nameof(BarLength));
                OnPropertyChanged(nameof(AnchorageLength));
                OnPropertyChanged(nameof(InteriorCover));
                OnPropertyChanged(nameof(ExteriorCover));
                OnPropertyChanged(nameof(CreateOShapeVisibility));
                OnPropertyChanged(nameof(IsCreateOShapeEnabled));
                OnPropertyChanged(nameof(IsDeleteNotFitEnabled));
                OnPropertyChanged(nameof(RebarHookTypes));
                OnPropertyChanged(nameof(RebarHookType));
                OnPropertyChanged(nameof(StartRebarHookType));
                OnPropertyChanged(nameof(EndRebarHookType));
                OnPropertyChanged(nameof(OShapeRebarHookTypeVisibility));
                OnPropertyChanged(nameof(IsOShapeRebarHookTypeEnabled));
                OnPropertyChanged(nameof(RebarHookTypeVisibility));
                OnPropertyChanged(nameof(IsRebarHookTypeEnabled));
                OnPropertyChanged(nameof(IsFlipEnabled));
            }
        }

        /// <summary>
        /// For non-L shapes a nonzero ExtendDist wins over BarLength: with a U bar, ExtendDist 200
        /// and stored BarLength 1500, this returns 0 and leaves 0 in the model.
        /// </summary>
        public double BarLength
        {
            get
            {
                if ((Model as AdditionalBarItemInConfig).ExtendDist != 0 && (Model as AdditionalBarItemInConfig).BarShape != BarShape.LShape)
                    (Model as AdditionalBarItemInConfig).BarLength = 0;

                return (Model as AdditionalBarItemInConfig).BarLength;
            }
            set
            {
                value = MakeValuePositive(value);

                SetProperty(ref (Model as AdditionalBarItemInConfig).BarLength, value);

                // For non-L shapes a positive bar length rules out both extension and anchorage,
                // so they are zeroed and their bindings refreshed; L bars keep all three values.
                if (value > 0 && (Model as AdditionalBarItemInConfig).BarShape != BarShape.LShape)
                {
                    (Model as AdditionalBarItemInConfig).ExtendDist = 0;
                    (Model as AdditionalBarItemInConfig).AnchorageLength = 0;

                    OnPropertyChanged(nameof(ExtendDist));
                    OnPropertyChanged(nameof(AnchorageLength));
                }
            }
        }

        public double ExtendDist
        {
            get => (Model as AdditionalBarItemInConfig).ExtendDist;
            set
            {
                value = MakeValuePositive(value);

                SetProperty(ref (Model as AdditionalBarItemInConfig).ExtendDist, value);

                // A positive extension clears EdgeCover for every shape, and also BarLength for
                // non-L shapes, which mirrors the rule in the BarLength getter.
                if (value > 0)
                {
                    Model.EdgeCover = 0;

                    OnPropertyChanged(nameof(EdgeCover));

                    if ((Model as AdditionalBarItemInConfig).BarShape != BarShape.LShape)
                    {
                        (Model as AdditionalBarItemInConfig).BarLength = 0;

                        OnPropertyChanged(nameof(BarLength));
                    }
                }
            }
        }

        public double AnchorageLength
        {
            get
            {
                // For non-L shapes a nonzero EdgeCover wins over anchorage, so the stored
                // AnchorageLength is zeroed on read.
                if (Model.EdgeCover != 0 && (Model as AdditionalBarItemInConfig).BarShape != BarShape.LShape)
                    (Model as AdditionalBarItemInConfig).AnchorageLength = 0;

                return (Model as AdditionalBarItemInConfig).AnchorageLength;
            }
            set
            {
                value = MakeValuePositive(value);

                SetProperty(ref (Model as AdditionalBarItemInConfig).AnchorageLength, value);

                // A positive anchorage on a non-L bar clears EdgeCover and BarLength, and both
                // bindings are refreshed.
                if (value > 0 && (Model as AdditionalBarItemInConfig).BarShape != BarShape.LShape)
                {
                    Model.EdgeCover = 0;
                    (Model as AdditionalBarItemInConfig).BarLength = 0;

                    OnPropertyChanged(nameof(EdgeCover));
                    OnPropertyChanged(nameof(BarLength));
                }
            }
        }

        public double EdgeCover
        {
            get => Model.EdgeCover;
            set
            {
                value = MakeValuePositive(value);

                SetProperty(ref Model.EdgeCover, value);

                // ExtendDist and EdgeCover exclude each other for every shape; anchorage is
                // cleared as well only for non-L shapes, matching the AnchorageLength getter.
                if (value > 0)
                {
                    (Model as AdditionalBarItemInConfig).ExtendDist = 0;

                    OnPropertyChanged(nameof(ExtendDist));
                    if ((Model as AdditionalBarItemInConfig).BarShape != BarShape.LShape)
                    {
                        (Model as AdditionalBarItemInConfig).AnchorageLength = 0;

                        OnPropertyChanged(nameof(AnchorageLength));
                    }
                }
            }
        }

        public double InteriorCover
        {
            get
            {
                // For L and straight bars only one of the interior and exterior covers may be
                // nonzero. If both are nonzero, for example after switching from a U bar,
                // whichever of the two getters runs first zeroes its own value and the other keeps
                // its value.
                if ((Model as AdditionalBarItemInConfig).BarShape == BarShape.LShape || (Model as AdditionalBarItemInConfig).BarShape == BarShape.Straight)
                {
                    if (Model.ExteriorCover != 0)
                        Model.InteriorCover = 0;
                }

                return Model.InteriorCover;
            }
            set
            {
                value = MakeValuePositive(value);

                SetProperty(ref Model.InteriorCover, value);

                // Zeroing the exterior cover applies only to L and straight bars; U and O bars may
                // hold both covers.
                if (value > 0)
                {
                    if ((Model as AdditionalBarItemInConfig).BarShape == BarShape.LShape || (Model as AdditionalBarItemInConfig).BarShape == BarShape.Straight)
                    {
                        Model.ExteriorCover = 0;

                        OnPropertyChanged(nameof(ExteriorCover));
                    }
                }
            }
        }

        public double ExteriorCover
        {
            get
            {
                // Mirror of the InteriorCover getter: a nonzero interior cover zeroes the stored
                // exterior cover for L and straight bars.
                if ((Model as AdditionalBarItemInConfig).BarShape == BarShape.LShape || (Model as AdditionalBarItemInConfig).BarShape == BarShape.Straight)
                {
                    if (Model.InteriorCover != 0)
                        Model.ExteriorCover = 0;
                }

                return Model.ExteriorCover;
            }
            set
            {
                value = MakeValuePositive(value);

                SetProperty(ref Model.ExteriorCover, value);

                // Same exclusion as the InteriorCover setter, from the other side.
                if (value > 0)
                {
                    if ((Model as AdditionalBarItemInConfig).BarShape == BarShape.LShape || (Model as AdditionalBarItemInConfig).BarShape == BarShape.Straight)
                    {
                        Model.InteriorCover = 0;

                        OnPropertyChanged(nameof(InteriorCover));
                    }
                }
            }
        }

        public bool Flip
        {
            get => (Model as AdditionalBarItemInConfig).Flip;
            set => SetProperty(ref (Model as AdditionalBarItemInConfig).Flip, value);
        }

        /// <summary>
        /// Unlike WallEdges and BarShapes, this builds a new list on every read.
        /// </summary>
        public List<LayoutDirection> LayoutDirections => new List<LayoutDirection>
        {
            LayoutDirection.MinimumToMaximum,
            LayoutDirection.MaximumToMinimum,
            LayoutDirection.FromStartEnd,
            LayoutDirection.FromEndStart
        };

        public LayoutDirection LayoutDirection
        {
            get => (Model as AdditionalBarItemInConfig).LayoutDirection;
            set => SetProperty(ref (Model as AdditionalBarItemInConfig).LayoutDirection, value);
        }

        public double Spacing
        {
            get => (Model as AdditionalBarItemInConfig).Spacing;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as AdditionalBarItemInConfig).Spacing, value);
            }
        }

        public double StartOffset
        {
            get => (Model as AdditionalBarItemInConfig).StartOffset;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as AdditionalBarItemInConfig).StartOffset, value);
            }
        }

        public double EndOffset
        {
            get => (Model as AdditionalBarItemInConfig).EndOffset;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as AdditionalBarItemInConfig).EndOffset, value);
            }
        }

        public bool WholeWallCover
        {
            get => (Model as AdditionalBarItemInConfig).WholeWallCover;
            set => SetProperty(ref (Model as AdditionalBarItemInConfig).WholeWallCover, value);
        }

        public bool CreateOShape
        {
            get => (Model as AdditionalBarItemInConfig).CreateOShape;
            set
            {
                // IsOShapeRebarHookTypeEnabled and IsDeleteNotFitEnabled both read CreateOShape,
                // so they are raised after it changes.
                SetProperty(ref (Model as AdditionalBarItemInConfig).CreateOShape, value);
                OnPropertyChanged(nameof(IsOShapeRebarHookTypeEnabled));
                OnPropertyChanged(nameof(IsDeleteNotFitEnabled));
            }
        }

        public bool DeleteNotFit
        {
            get => (Model as AdditionalBarItemInConfig).DeleteNotFit;
            set
            {
                // Raised because IsCreateOShapeEnabled depends on DeleteNotFit.
                SetProperty(ref (Model as AdditionalBarItemInConfig).DeleteNotFit, value);
                OnPropertyChanged(nameof(IsCreateOShapeEnabled));
            }
        }

        public List<DisplayModel> RebarHookTypes
        {
            get
            {
                // Straight and L bars are offered standard hook types, and U and O bars stirrup
                // hook types.
                _rebarHookTypes = (Model as AdditionalBarItemInConfig).BarShape == BarShape.Straight
                    || (Model as AdditionalBarItemInConfig).BarShape == BarShape.LShape
                    ? OptionsCollection.RebarStandardHookTypes
                    : OptionsCollection.RebarStirrupHookTypes;

                return _rebarHookTypes;
            }
        }

        public DisplayModel RebarHookType
        {
            get
            {
                DisplayModel value;
                // For straight and U bars the stored hook is looked up by Id or by Name, falling
                // back to the first entry without touching the model. For L and O bars the first
                // entry is always taken and written back into the model, replacing any stored
                // choice.
                if ((Model as AdditionalBarItemInConfig).BarShape == BarShape.Straight || (Model as AdditionalBarItemInConfig).BarShape == BarShape.UShape)
                {
                    value = RebarHookTypes.FirstOrDefault(x => x.Id == (Model as AdditionalBarItemInConfig).RebarHookType?.Id
                        || x.Name == (Model as AdditionalBarItemInConfig).RebarHookType?.Name)
                        ?? RebarHookTypes.FirstOrDefault();
                }
                else
                {
                    value = RebarHookTypes.FirstOrDefault();
                    (Model as AdditionalBarItemInConfig).RebarHookType = new PersistModel() { Id = value.Id, Name = value.Name };
                }

                return value;
            }
            // The model keeps a new PersistModel holding only the Id and Name, not the
            // DisplayModel object itself.
            set => SetProperty(ref (Model as AdditionalBarItemInConfig).RebarHookType, new PersistModel() { Id = value.Id, Name = value.Name });
        }

        public DisplayModel StartRebarHookType
        {
            get
            {
                DisplayModel value;
                // The reverse of RebarHookType: non-straight bars match the stored start hook, and
                // straight bars always take the first entry and persist it.
                if ((Model as AdditionalBarItemInConfig).BarShape != BarShape.Straight)
                {
                    value = RebarHookTypes.FirstOrDefault(x => x.Id == (Model as AdditionalBarItemInConfig).StartRebarHookType?.Id
                        || x.Name == (Model as AdditionalBarItemInConfig).StartRebarHookType?.Name)
                        ?? RebarHookTypes.FirstOrDefault();
                }
                else
                {
                    value = RebarHookTypes.FirstOrDefault();
                    (Model as AdditionalBarItemInConfig).StartRebarHookType = new PersistModel() { Id = value.Id, Name = value.Name };
                }

                return value;
            }
            // As with RebarHookType, only the Id and Name are copied into a new PersistModel.
            set => SetProperty(ref (Model as AdditionalBarItemInConfig).StartRebarHookType, new PersistModel() { Id = value.Id, Name = value.Name });
        }

        public DisplayModel EndRebarHookType
        {
            get
            {
                DisplayModel value;
                // Same rule as StartRebarHookType, applied to the end hook.
                if ((Model as AdditionalBarItemInConfig).BarShape != BarShape.Straight)
                {
                    value = RebarHookTypes.FirstOrDefault(x => x.Id == (Model as AdditionalBarItemInConfig).EndRebarHookType?.Id
                        || x.Name == (Model as AdditionalBarItemInConfig).EndRebarHookType?.Name)
                        ?? RebarHookTypes.FirstOrDefault();
                }
                else
                {
                    value = RebarHookTypes.FirstOrDefault();
                    (Model as AdditionalBarItemInConfig).EndRebarHookType = new PersistModel() { Id = value.Id, Name = value.Name };
                }

                return value;
            }
            set => SetProperty(ref (Model as AdditionalBarItemInConfig).EndRebarHookType, new PersistModel() { Id = value.Id, Name = value.Name });
        }
    }
}
