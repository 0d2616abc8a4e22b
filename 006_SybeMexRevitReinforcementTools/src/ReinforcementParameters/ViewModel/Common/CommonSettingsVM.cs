/*
 * Exposes one CommonSettings model to a WPF view. The scalar properties read and write the model's
 * fields directly by reference through SetProperty, while the five Visibility properties hold
 * view-only state that never reaches the model. AllRebarSet acts as a master switch: it writes all
 * twelve rebar-set flags at once and then refreshes each of their bindings. The three cover
 * properties translate between the stored PersistModel (Id and Name) and the DisplayModel entries
 * of a freshly built OptionProvider, so the view gets an entry from the current option list, or
 * null if that list is empty.
 */
using System.Linq;
using System.Windows;
using SybeMex.Common.Model;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common
{
    public class CommonSettingsVM : ModelWrapperSimple<CommonSettings>
    {
        /// <summary>
        /// Visibility fields left at their default start as Visible, which is the enum's zero
        /// value. Only the minimum-cover field is initialised to Hidden, so that control starts
        /// hidden while the other four start shown.
        /// </summary>
        private Visibility _minBarLengthVisibility;
        private Visibility _minCoverVisibility = Visibility.Hidden;
        private Visibility _minDistVisibility;
        private Visibility _barLayoutVisibility;
        private Visibility _removeInsertsVisibility;

        public CommonSettingsVM(CommonSettings model) : base(model)
        {
        }

        /// <summary>
        /// Each read constructs a new OptionProvider, so the cover getters below, which touch this
        /// property up to twice, query a fresh provider every time they are evaluated.
        /// </summary>
        public OptionProvider OptionsCollection => new OptionProvider();

        public Visibility MinCoverVisibility
        {
            get { return _minCoverVisibility; }
            set { SetProperty(ref _minCoverVisibility, value); }
        }

        public Visibility MinBarLengthVisibility
        {
            get { return _minBarLengthVisibility; }
            set { SetProperty(ref _minBarLengthVisibility, value); }
        }

        public Visibility MinDistVisibility
        {
            get { return _minDistVisibility; }
            set { SetProperty(ref _minDistVisibility, value); }
        }

        public Visibility BarLayoutVisibility
        {
            get { return _barLayoutVisibility; }
            set { SetProperty(ref _barLayoutVisibility, value); }
        }

        public Visibility RemoveInsertsVisibility
        {
            get { return _removeInsertsVisibility; }
            set { SetProperty(ref _removeInsertsVisibility, value); }
        }

        public double MinimalRebarLength
        {
            get { return Model.MinimalRebarLength; }
            // Passing Model.MinimalRebarLength by ref lets SetProperty write the model field
            // itself, so the view model keeps no separate copy of the value. The same pattern
            // backs every model-bound property in this class.
            set { SetProperty(ref Model.MinimalRebarLength, value); }
        }

        public double MinCover
        {
            get { return Model.MinCover; }
            set { SetProperty(ref Model.MinCover, value); }
        }

        public double MinimalDistanceBetweenBars
        {
            get { return Model.MinimalDistanceBetweenBars; }
            set { SetProperty(ref Model.MinimalDistanceBetweenBars, value); }
        }
        
        public bool IsSolidInView
        {
            get { return Model.IsSolidInView; }
            set { SetProperty(ref Model.IsSolidInView, value); }
        }

        public bool IsUnobscured
        {
            get { return Model.IsUnobscured; }
            set { SetProperty(ref Model.IsUnobscured, value); }
        }

        public bool RemoveInserts
        {
            get { return Model.RemoveInserts; }
            set { SetProperty(ref Model.RemoveInserts, value); }
        }

        public string Partition
        {
            get { return Model.Partition; }
            set { SetProperty(ref Model.Partition, value); }
        }

        public bool AllRebarSet
        {
            get { return Model.AllRebarSet; }
            // Writes the incoming value into all twelve set flags directly on the model, bypassing
            // their own setters, so true turns every rebar set on and false turns every set off.
            set
            {
                if (value)
                {
                    Model.ExternalSet = true;
                    Model.InternalSet = true;
                    Model.OpenEdgeSet = true;
                    Model.OpenDiagonalSet = true;
                    Model.OpenStirrupSet = true;
                    Model.PerimEdgeSet = true;
                    Model.PerimDiagonalSet = true;
                    Model.PerimStirrupSet = true;
                    Model.DoorSet = true;
                    Model.WindowSet = true;
                    Model.ConnectionSet = true;
                    Model.AdditionalSet = true;
                }
                else
                {
                    Model.ExternalSet = false;
                    Model.InternalSet = false;
                    Model.OpenEdgeSet = false;
                    Model.OpenDiagonalSet = false;
                    Model.OpenStirrupSet = false;
                    Model.PerimEdgeSet = false;
                    Model.PerimDiagonalSet = false;
                    Model.PerimStirrupSet = false;
                    Model.DoorSet = false;
                    Model.WindowSet = false;
                    Model.ConnectionSet = false;
                    Model.AdditionalSet = false;
                }

                // Because the flags were written straight to the model fields, their properties
                // raised no change notice of their own. These calls make each bound control reread
                // its new state.
                OnPropertyChanged(nameof(ExternalSet));
                OnPropertyChanged(nameof(InternalSet));
                OnPropertyChanged(nameof(OpenEdgeSet));
                OnPropertyChanged(nameof(OpenDiagonalSet));
                OnPropertyChanged(nameof(OpenStirrupSet));
                OnPropertyChanged(nameof(PerimEdgeSet));
                OnPropertyChanged(nameof(PerimDiagonalSet));
                OnPropertyChanged(nameof(PerimStirrupSet));
                OnPropertyChanged(nameof(DoorSet));
                OnPropertyChanged(nameof(WindowSet));
                OnPropertyChanged(nameof(ConnectionSet));
                OnPropertyChanged(nameof(AdditionalSet));

                // The master flag itself is stored last, once the individual flags already reflect
                // it.
                SetProperty(ref Model.AllRebarSet, value);
            }
        }

        public bool ExternalSet
        {
            get { return Model.ExternalSet; }
            set { SetProperty(ref Model.ExternalSet, value); }
        }

        public bool InternalSet
        {
            get { return Model.InternalSet; }
            set { SetProperty(ref Model.InternalSet, value); }
        }

        public bool OpenEdgeSet
        {
            get { return Model.OpenEdgeSet; }
            set { SetProperty(ref Model.OpenEdgeSet, value); }
        }

        public bool OpenDiagonalSet
        {
            get { return Model.OpenDiagonalSet; }
            set { SetProperty(ref Model.OpenDiagonalSet, value); }
        }

        public bool OpenStirrupSet
        {
            get { return Model.OpenStirrupSet; }
            set { SetProperty(ref Model.OpenStirrupSet, value); }
        }

        public bool PerimEdgeSet
        {
            get { return Model.PerimEdgeSet; }
            set { SetProperty(ref Model.PerimEdgeSet, value); }
        }

        public bool PerimDiagonalSet
        {
            get { return Model.PerimDiagonalSet; }
            set { SetProperty(ref Model.PerimDiagonalSet, value); }
        }

        public bool PerimStirrupSet
        {
            get { return Model.PerimStirrupSet; }
            set { SetProperty(ref Model.PerimStirrupSet, value); }
        }

        public bool DoorSet
        {
            get { return Model.DoorSet; }
            set { SetProperty(ref Model.DoorSet, value); }
        }

        public bool WindowSet
        {
            get { return Model.WindowSet; }
            set { SetProperty(ref Model.WindowSet, value); }
        }

        public bool ConnectionSet
        {
            get { return Model.ConnectionSet; }
            set { SetProperty(ref Model.ConnectionSet, value); }
        }

        public bool AdditionalSet
        {
            get { return Model.AdditionalSet; }
            set { SetProperty(ref Model.AdditionalSet, value); }
        }

        //Covers
        public bool UseModelCovers
        {
            get { return Model.UseModelCovers; }
            set { SetProperty(ref Model.UseModelCovers, value); }
        }

        public DisplayModel ExteriorCover
        {
            get
            {
                // Looks up the stored cover in the option list by Id or by Name, taking whichever
                // entry matches first in list order. When no entry matches, the first option is
                // returned, and an empty list yields null.
                return OptionsCollection.RebarCovers.FirstOrDefault(x => x.Id == Model.ExteriorCover?.Id || x.Name == Model.ExteriorCover?.Name) ??
                    OptionsCollection.RebarCovers.FirstOrDefault();
            }
            set
            {
                // Stores a new PersistModel holding only the chosen entry's Id and Name, not the
                // DisplayModel itself. value must not be null, because both members are read from
                // it.
                SetProperty(ref Model.ExteriorCover, new PersistModel { Id = value.Id, Name = value.Name });
            }
        }

        public DisplayModel InteriorCover
        {
            get
            {
                // Uses the same Id-or-Name lookup and first-entry fallback as ExteriorCover,
                // applied to the stored interior cover.
                return OptionsCollection.RebarCovers.FirstOrDefault(x => x.Id == Model.InteriorCover?.Id || x.Name == Model.InteriorCover?.Name) ??
                       OptionsCollection.RebarCovers.FirstOrDefault();
            }
            set
            {
                SetProperty(ref Model.InteriorCover, new PersistModel { Id = value.Id, Name = value.Name });
            }
        }

        public DisplayModel OtherCover
        {
            get
            {
                return OptionsCollection.RebarCovers.FirstOrDefault(x => x.Id == Model.OtherCover?.Id || x.Name == Model.OtherCover?.Name) ??
                       OptionsCollection.RebarCovers.FirstOrDefault();
            }
            set
            {
                // Replaces the stored other cover with a fresh Id and Name pair, as for the two
                // covers above.
                SetProperty(ref Model.OtherCover, new PersistModel { Id = value.Id, Name = value.Name });
            }
        }
    }
}
