/*
 * Wraps one fabric sheet rule for editing, and each property reads or writes a model field through
 * SetProperty. The RebarBarType getter matches the stored PersistModel against the offered fabric
 * sheet types. When nothing matches, it falls back to the first type offered, sets IsRebarReset
 * and may show a warning whose verification checkbox sets MessageGenerator.AcceptAllWarnings. The
 * setter stores a fresh PersistModel and refreshes RebarNotSelected, so a bound view updates its
 * "not selected" state after either direction.
 */
using System.Collections.Generic;
using System.Linq;
using Ac.Mui;
using Autodesk.Revit.DB.Structure;
using SybeMex.Common.Model;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.FabricSheet;
using SybeMex.Revit.ReinforcementTools.Services;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.FabricSheet
{
    /// <summary>
    /// One fabric sheet rule of a wall area. Its RebarBarType is the fabric sheet type, matched
    /// like a bar type: a saved type is found by Id or Name, and one no longer in the project is
    /// replaced by the first offered and flagged as reset.
    /// </summary>
    public class FabricSheetItemInConfigVM : ModelWrapperSimple<FabricSheetItemInConfig>, IRebarBarType
    {
        private OwnerProperty _owner;
        private bool _isRebarReset;
        private bool _isSelectedInUi;
        /// <summary>
        /// Filled from OptionsCollection on the first RebarBarType read and reused on later reads.
        /// </summary>
        private List<DisplayModel> _fabricSheetTypes;

        /// <summary>
        /// Each item gets its own OptionProvider, which supplies the list of fabric sheet types.
        /// </summary>
        public FabricSheetItemInConfigVM(FabricSheetItemInConfig model, OwnerProperty owner) : base(model)
        {
            OptionsCollection = new OptionProvider();
            _owner = owner;
        }

        public OptionProvider OptionsCollection { get; }

        public OwnerProperty Owner
        {
            get => _owner;
            set => SetProperty(ref _owner, value);
        }

        public bool IsRebarReset
        {
            get => _isRebarReset;
            set => SetProperty(ref _isRebarReset, value);
        }

        public bool IsSelectedInUi
        {
            get => _isSelectedInUi;
            set => SetProperty(ref _isSelectedInUi, value);
        }

        /// <summary>
        /// True while the stored type is the localized placeholder entry.
        /// </summary>
        public bool RebarNotSelected => Model.RebarBarType.Name == Localization.GetString("labelSelectFromList", "Select from list");

        public DisplayModel RebarBarType
        {
            get
            {
                _fabricSheetTypes = _fabricSheetTypes ?? OptionsCollection.FabricSheetTypes;
                var warning = MessageGenerator.ShowTypeNoMatchWarning(Owner);
                // A type matches by Id or by Name, so a saved type whose Id no longer exists can
                // still be found by its name. The first match in list order wins.
                var result = _fabricSheetTypes.FirstOrDefault(x => x.Id == Model.RebarBarType?.Id || x.Name == Model.RebarBarType?.Name);
                if (result == null)
                {
                    // The first offered type stands in for an unmatched one. If no types are
                    // offered, FirstOrDefault gives null and null is returned.
                    result = _fabricSheetTypes.FirstOrDefault();
                    IsRebarReset = true;
                    // After a user checks the verification box, this flag is true and later
                    // unmatched reads skip the dialog; they still set IsRebarReset.
                    if (!MessageGenerator.AcceptAllWarnings)
                    {
                        warning.Show();
                        MessageGenerator.AcceptAllWarnings = warning.WasVerificationChecked();
                    }
                }

                OnPropertyChanged(nameof(RebarNotSelected));
                return result;
            }
            set
            {
                // Only Id and Name of the chosen DisplayModel are kept, in a new PersistModel, so
                // the model holds no reference to the option list's object.
                var newValue = new PersistModel { Id = value.Id, Name = value.Name };
                // The comparison is taken before SetProperty replaces the field. IsRebarReset is
                // then cleared when a change is reported and set when none is.
                var changed = Model.RebarBarType != newValue;
                SetProperty(ref Model.RebarBarType, newValue);
                IsRebarReset = !changed;
                OnPropertyChanged(nameof(RebarNotSelected));
            }
        }

        public MajorRebar MajorBar
        {
            get => Model.MajorBar;
            set => SetProperty(ref Model.MajorBar, value);
        }

        public MajorRebar SheetLayoutDirection
        {
            get => Model.SheetLayoutDirection;
            set => SetProperty(ref Model.SheetLayoutDirection, value);
        }

        public double ExteriorCover
        {
            get => Model.ExteriorCover;
            set => SetProperty(ref Model.ExteriorCover, value);
        }

        public double InteriorCover
        {
            get => Model.InteriorCover;
            set => SetProperty(ref Model.InteriorCover, value);
        }

        public double MajorLapSpliceLength
        {
            get => Model.MajorLapSpliceLength;
            set => SetProperty(ref Model.MajorLapSpliceLength, value);
        }

        public double MinorLapSpliceLength
        {
            get => Model.MinorLapSpliceLength;
            set => SetProperty(ref Model.MinorLapSpliceLength, value);
        }

        public FabricLapSplicePosition LapSplicePosition
        {
            get => Model.LapSplicePosition;
            set => SetProperty(ref Model.LapSplicePosition, value);
        }

        public FabricSheetAlignment HorLayoutRule
        {
            get => Model.HorLayoutRule;
            set => SetProperty(ref Model.HorLayoutRule, value);
        }

        public FabricSheetAlignment VerLayoutRule
        {
            get => Model.VerLayoutRule;
            set => SetProperty(ref Model.VerLayoutRule, value);
        }
    }
}
