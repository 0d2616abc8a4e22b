/*
 * Wraps one L-connection bar row for editing. Each property reads and writes the
 * LConnectionItemInConfig model directly. The chosen BarShape, which is the model's RowPos,
 * decides which fields are shown, which shapes can be picked and which values cancel each other.
 * Changing BarShape raises change notices for every dependent property and publishes an
 * UpdateSettingsEvent, so the owning side settings can recompute Bar1OrBar2Exists across all rows.
 * For Bar5 and Bar1 rows, values come in linked pairs: a setter that stores a positive value
 * zeroes its partner, and some getters zero their own stored value when the partner is nonzero.
 */
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Events;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections;
using System.Collections.Generic;
using System.Windows;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Connections {

    public class LConnectionItemInConfigVM : ItemInConfigVM {

        /// <summary>
        /// Kept here because the visibility rules, the cover and distance getters and the shape
        /// list all branch on whether the row belongs to LOuter, LInner or another owner.
        /// </summary>
        private OwnerProperty _owner;

        public LConnectionItemInConfigVM(
            LConnectionItemInConfig model, 
            OwnerProperty owner) : base(model, owner) {
            _owner = owner;
        }

        // Bar Types
        public bool IsEnabled => BarShape != RowPosition.None;

        // Visibility
        public Visibility InteriorCoverVisibility {
            get {
                // Bar6 hides a different cover per owner: the interior cover for LOuter here, and
                // the exterior cover for LInner below.
                if (BarShape == RowPosition.Bar6 && _owner == OwnerProperty.LOuter)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        public Visibility ExteriorCoverVisibility {
            get {
                if (BarShape == RowPosition.Bar6 && _owner == OwnerProperty.LInner)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        public Visibility LIVisibility {
            get {
                if (BarShape == RowPosition.Bar2)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// LE is shown only for Bar1 and Bar4, so it is hidden for None, Bar2, Bar3, Bar5 and Bar6.
        /// </summary>
        public Visibility LEVisibility {
            get {
                if (BarShape != RowPosition.Bar1 
                    && BarShape != RowPosition.Bar4)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        public Visibility DistAVisibility {
            get {
                if (BarShape == RowPosition.Bar2)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// DistB is shown for Bar5 as well as for Bar1 and Bar4, because Bar5 rows keep DistA and
        /// DistB as an exclusive pair.
        /// </summary>
        public Visibility DistBVisibility {
            get {
                if (BarShape != RowPosition.Bar1
                    && BarShape != RowPosition.Bar4
                    && BarShape != RowPosition.Bar5)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        public Visibility RebarTypeVisibility {
            get {
                if (BarShape == RowPosition.Bar1
                    || BarShape == RowPosition.Bar2)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        public Visibility LayoutDirectionVisibility {
            get {
                if (BarShape == RowPosition.Bar1
                    || BarShape == RowPosition.Bar2)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        public Visibility SpacingVisibility {
            get {
                if (BarShape == RowPosition.Bar1
                    || BarShape == RowPosition.Bar2)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        public Visibility StartOffsetVisibility {
            get {
                if (BarShape == RowPosition.Bar1
                    || BarShape == RowPosition.Bar2)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// The end offset also hides for a Single layout direction, which is why the
        /// LayoutDirection setter re-raises this property.
        /// </summary>
        public Visibility EndOffsetVisibility {
            get {
                if (BarShape == RowPosition.Bar1
                    || BarShape == RowPosition.Bar2
                    || LayoutDirection == LayoutDirection.Single)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// The owning side settings set this flag; it raises no change notice itself, so that owner
        /// refreshes BarShapes afterwards through ChangeProperty.
        /// </summary>
        public bool Bar1OrBar2Exists { get; set; }

        /// <summary>
        /// A new list is built on every read. L owners can choose up to Bar6, and other owners only
        /// up to Bar4. When the flag is set, Bar1 and Bar2 are left out. Example: an LInner row
        /// with the flag set gets None, Bar3, Bar4, Bar5 and Bar6.
        /// </summary>
        public List<RowPosition> BarShapes {
            get {
                List<RowPosition> barShapes;
                if (_owner == OwnerProperty.LOuter 
                    || _owner == OwnerProperty.LInner) {
                    if (Bar1OrBar2Exists)
                        barShapes = new List<RowPosition>() { RowPosition.None, RowPosition.Bar3, RowPosition.Bar4, RowPosition.Bar5, RowPosition.Bar6 };
                    else
                        barShapes = new List<RowPosition>() { RowPosition.None, RowPosition.Bar1, RowPosition.Bar2, RowPosition.Bar3, RowPosition.Bar4, RowPosition.Bar5, RowPosition.Bar6 };
                }
                else {
                    if (Bar1OrBar2Exists) 
                        barShapes = new List<RowPosition>() { RowPosition.None, 
                            RowPosition.Bar3, RowPosition.Bar4 };
                    else
                        barShapes = new List<RowPosition>() { RowPosition.None, RowPosition.Bar1, RowPosition.Bar2, RowPosition.Bar3, RowPosition.Bar4 };
                }
                return barShapes;
            }
        }

        public RowPosition BarShape {
            get { return Model.RowPos; }
            set {
                // Every visibility and value property below depends on the shape, so each one is
                // re-raised. Re-raising InteriorCover, ExteriorCover, DistA and DistB makes the
                // view re-read them, and their getters then apply the zeroing rules of the new
                // shape.
                SetProperty(ref Model.RowPos, value);
                OnPropertyChanged(nameof(IsEnabled));
                OnPropertyChanged(nameof(InteriorCoverVisibility));
                OnPropertyChanged(nameof(ExteriorCoverVisibility));
                OnPropertyChanged(nameof(LIVisibility));
                OnPropertyChanged(nameof(LEVisibility));
                OnPropertyChanged(nameof(DistAVisibility));
                OnPropertyChanged(nameof(DistBVisibility));
                OnPropertyChanged(nameof(RebarTypeVisibility));
                OnPropertyChanged(nameof(LayoutDirectionVisibility));
                OnPropertyChanged(nameof(SpacingVisibility));
                OnPropertyChanged(nameof(StartOffsetVisibility));
                OnPropertyChanged(nameof(EndOffsetVisibility));
                OnPropertyChanged(nameof(InteriorCover));
                OnPropertyChanged(nameof(ExteriorCover));
                OnPropertyChanged(nameof(DistA));
                OnPropertyChanged(nameof(DistB));
                // Published after the local notices so the side settings can recompute
                // Bar1OrBar2Exists for the other rows once this row's new shape is stored.
                RaiseUpdateSettingsEvent(true, new UpdateSettingsPayload() { RowPosUpdate = true });
            }
        }

        /// <summary>
        /// On Bar5, InteriorCover and ExteriorCover exclude each other. On Bar1, InteriorCover
        /// excludes DistA.
        /// </summary>
        public double InteriorCover {
            get {
                // Reading can change the model. Example: a Bar5 LOuter row holding ExteriorCover
                // 30 and InteriorCover 20 returns 0 and stores 0 for the interior cover.
                if (BarShape == RowPosition.Bar5 && _owner == OwnerProperty.LOuter && (Model as LConnectionItemInConfig).ExteriorCover != 0)
                    (Model as LConnectionItemInConfig).InteriorCover = 0;
                return (Model as LConnectionItemInConfig).InteriorCover;
            }
            set {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as LConnectionItemInConfig).InteriorCover, value);
                // Clearing the partner goes through its setter with 0, which fails the value > 0
                // test there, so the two setters do not call each other back without end.
                if (value > 0 && BarShape == RowPosition.Bar5) {
                    ExteriorCover = 0;
                    OnPropertyChanged(nameof(ExteriorCover));
                }
                else if (value > 0 && BarShape == RowPosition.Bar1) {
                    DistA = 0;
                    OnPropertyChanged(nameof(DistA));
                }
            }
        }

        public double ExteriorCover {
            get {
                // This mirrors the InteriorCover getter, but it applies only to LInner rows, where
                // a nonzero interior cover wins on Bar5.
                if (BarShape == RowPosition.Bar5 && _owner == OwnerProperty.LInner && (Model as LConnectionItemInConfig).InteriorCover != 0)
                    (Model as LConnectionItemInConfig).ExteriorCover = 0;
                return (Model as LConnectionItemInConfig).ExteriorCover;
            }
            set {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as LConnectionItemInConfig).ExteriorCover, value);
                // On Bar5 a positive exterior cover clears the interior cover. On Bar1 it clears
                // DistB instead.
                if (value > 0 && BarShape == RowPosition.Bar5) {
                    InteriorCover = 0;
                    OnPropertyChanged(nameof(InteriorCover));
                }
                else if (value > 0 && BarShape == RowPosition.Bar1) {
                    DistB = 0;
                    OnPropertyChanged(nameof(DistB));
                }
            }
        }

        public double LInterior {
            get { return (Model as LConnectionItemInConfig).LInterior; }
            set {
                value = MakeValuePositive(value); 
                SetProperty(ref (Model as LConnectionItemInConfig).LInterior, value);
            }
        }

        public double LExterior {
            get { return (Model as LConnectionItemInConfig).LExterior; }
            set {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as LConnectionItemInConfig).LExterior, value);
            }
        }

        // Distances
        public double DistA {
            get {
                // The && terms bind tighter than ||, so this reads as: (Bar5, LOuter and a nonzero
                // DistB) or (Bar1 and a nonzero InteriorCover). In either case DistA is stored and
                // returned as 0.
                if (BarShape == RowPosition.Bar5 && _owner == OwnerProperty.LOuter && (Model as LConnectionItemInConfig).DistB != 0 ||
                    BarShape == RowPosition.Bar1 && (Model as LConnectionItemInConfig).InteriorCover != 0)
                    (Model as LConnectionItemInConfig).DistA = 0;
                return (Model as LConnectionItemInConfig).DistA;
            }
            set {
                value = MakeValuePositive(value); 
                SetProperty(ref (Model as LConnectionItemInConfig).DistA, value);
                // On Bar5, DistA and DistB exclude each other. On Bar1, DistA and InteriorCover
                // exclude each other. Example: on a Bar1 row, setting DistA to 50 sets
                // InteriorCover to 0.
                if (value > 0 && BarShape == RowPosition.Bar5) {
                    DistB = 0;
                    OnPropertyChanged(nameof(DistB));
                }
                else if (value > 0 && BarShape == RowPosition.Bar1) {
                    InteriorCover = 0;
                    OnPropertyChanged(nameof(InteriorCover));
                }
            }
            
        }

        public double DistB {
            get {
                // Same grouping as in DistA: (Bar5, LInner and a nonzero DistA) or (Bar1 and a
                // nonzero ExteriorCover) zeroes DistB.
                if (BarShape == RowPosition.Bar5 && _owner == OwnerProperty.LInner && (Model as LConnectionItemInConfig).DistA != 0 ||
                    BarShape == RowPosition.Bar1 && (Model as LConnectionItemInConfig).ExteriorCover != 0)
                    (Model as LConnectionItemInConfig).DistB = 0;
                return (Model as LConnectionItemInConfig).DistB;
            }
            set {
                value = MakeValuePositive(value); 
                SetProperty(ref (Model as LConnectionItemInConfig).DistB, value);
                // On Bar5 a positive DistB clears DistA. On Bar1 it clears ExteriorCover,
                // completing the Bar1 pairs InteriorCover–DistA and ExteriorCover–DistB.
                if (value > 0 && BarShape == RowPosition.Bar5) {
                    DistA = 0;
                    OnPropertyChanged(nameof(DistA));
                }
                else if (value > 0 && BarShape == RowPosition.Bar1) {
                    ExteriorCover = 0;
                    OnPropertyChanged(nameof(ExteriorCover));
                }
            }
        }

        public double Spacing {
            get { return (Model as LConnectionItemInConfig).Spacing; }
            set {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as LConnectionItemInConfig).Spacing, value);
            }
        }

        // Orientation
        public List<LayoutDirection> LayoutDirections => new List<LayoutDirection>() {
            LayoutDirection.Counterclockwise,
            LayoutDirection.Clockwise,
            LayoutDirection.Symmetric,
            LayoutDirection.Single
        };

        public LayoutDirection LayoutDirection {
            get { return (Model as LConnectionItemInConfig).LayoutDirection; }
            set { 
                SetProperty(ref (Model as LConnectionItemInConfig).LayoutDirection, value);
                // Only the end offset's visibility depends on the direction, since it hides for
                // Single.
                OnPropertyChanged(nameof(EndOffsetVisibility));
            }
        }

        private void RaiseUpdateSettingsEvent(
            bool updated, UpdateSettingsPayload payload) {
            // Nothing is published while no aggregator exists or when updated is false.
            if (RebarEventAggregator.EventAggregator != null && updated)
                RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>().Publish(payload);
        }

        /// <summary>
        /// Lets the owning side settings raise a notice for any property name on this row, such as
        /// BarShapes after Bar1OrBar2Exists changes.
        /// </summary>
        public void ChangeProperty(string name) {
            OnPropertyChanged(name);
        }
    }
}
