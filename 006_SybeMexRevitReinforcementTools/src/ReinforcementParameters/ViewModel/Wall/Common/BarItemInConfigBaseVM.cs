/*
 * Exposes one bar entry of a wall reinforcement configuration to WPF bindings, reading and writing
 * fields of the wrapped BarItemInConfigBase through SetProperty so that each change raises a
 * notification. Count drives the derived state: setting it re-raises IsEnabled,
 * LayerSideVisibility and SideCoverVisibility, whose getters recompute from the model on every
 * read rather than trusting their backing fields. RebarBarType resolves the stored persisted type
 * against the available options by id or name. When nothing matches, it falls back to the first
 * option, flags a reset and warns the user unless all warnings were already accepted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Ac.Mui;
using SybeMex.Common.Model;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Services;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;

public class BarItemInConfigBaseVM : ModelWrapperSimple<BarItemInConfigBase>, IRebarBarType
{
    #region fields
    private OwnerProperty _owner;
    private bool _isRebarReset;
    private bool _rebarNotSelected;
    private bool _isSelectedInUi;
    private bool _isEnabled;
    private Visibility _layerSideVisibility;
    private Visibility _sideCoverVisibility;
    private List<DisplayModel> _rebarBarTypes; 
    #endregion

    public BarItemInConfigBaseVM(BarItemInConfigBase model, OwnerProperty owner) : base(model)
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

    public bool RebarNotSelected
    {
        get
        {
            // Recomputed on every read from whether the stored type name equals the localized
            // "Select from list" placeholder, so a value given to the setter is overwritten by the
            // next get.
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
        set => SetProperty(ref _rebarNotSelected, value);
    }

    public bool IsSelectedInUi
    {
        get => _isSelectedInUi;
        set => SetProperty(ref _isSelectedInUi, value);
    }

    public bool IsEnabled
    {
        get 
        {
            // Any nonzero count enables the item, so Count 0 always reads as false whatever was
            // last set.
            if (Model.Count == 0)
            {
                _isEnabled = false;
            }
            else
            {
                _isEnabled = true;
            }
            return _isEnabled;
        }
        set => SetProperty(ref _isEnabled, value);
    }

    public Visibility SideCoverVisibility
    {
        get 
        {
            // Count 2 always shows the side cover; for any other count it is hidden only when both
            // layer side and cover side are Center.
            if (Model.Count == 2)
            {
                _sideCoverVisibility = Visibility.Visible;
            }
            else
            {
                if (Model.LayerSide == LayerSideName.Center &
                    Model.CoverSide == LayerSideName.Center)
                {
                    _sideCoverVisibility = Visibility.Hidden;
                }
                else
                {
                    _sideCoverVisibility = Visibility.Visible;
                }
            }
            return _sideCoverVisibility;
        }
    }

    public Visibility LayerSideVisibility
    {
        get
        {
            // Hidden only at Count 2; any other count, including 0, shows the layer side choice.
            if (Model.Count == 2)
            {
                _layerSideVisibility = Visibility.Hidden;
            }
            else
            {
                _layerSideVisibility = Visibility.Visible;
            }
            return _layerSideVisibility;
        }
    }

    public int Count
    {
        get => Model.Count;
        set
        {
            // The three derived getters depend on Model.Count, so they must be re-raised after the
            // count changes or the bindings keep stale values.
            SetProperty(ref Model.Count, value);
            OnPropertyChanged(nameof(IsEnabled));
            OnPropertyChanged(nameof(LayerSideVisibility));
            OnPropertyChanged(nameof(SideCoverVisibility));
        }
    }

    public DisplayModel RebarBarType
    {
        get
        {
            // The option list is fetched once from OptionsCollection and reused on later reads.
            _rebarBarTypes = _rebarBarTypes ?? OptionsCollection.RebarBarTypes;

            // Built on every read but shown only when no option matches below.
            var message = MessageGenerator.ShowTypeNoMatchWarning(Owner);

            // A match on either id or name is enough, so a type whose id changed but whose name
            // stayed the same still resolves.
            var reinforcementBarType = _rebarBarTypes.FirstOrDefault(
                x => x.Id == Model.RebarBarType?.Id ||
                x.Name == Model.RebarBarType?.Name);

            // With no match, the first option is returned (null if the list is empty) and
            // IsRebarReset is set. The dialog appears only while the shared AcceptAllWarnings flag
            // is false, and its verification checkbox then sets that flag, suppressing later
            // warnings.
            if (reinforcementBarType == null)
            {
                reinforcementBarType = _rebarBarTypes.FirstOrDefault();
                IsRebarReset = true;
                if (!MessageGenerator.AcceptAllWarnings)
                {
                    message.Show();
                    MessageGenerator.AcceptAllWarnings = message.WasVerificationChecked();
                }
            }

            OnPropertyChanged(nameof(RebarNotSelected));
            return reinforcementBarType;
        }
        set
        {
            var newValue = new PersistModel
            {
                Id = value.Id,
                Name = value.Name,
            };

            // Compared before SetProperty replaces the model's value; IsRebarReset then becomes
            // true only when old and new compare equal.
            var checkRebarResetProperty = Model.RebarBarType != newValue;
            SetProperty(ref Model.RebarBarType, newValue);

            IsRebarReset = !checkRebarResetProperty;
            OnPropertyChanged(nameof(RebarNotSelected));
        }
    }

    public bool BendBarsAtEdge
    {
        get => Model.BendBarsAtEdge;
        set => SetProperty(ref Model.BendBarsAtEdge, value);
    }

    public LayerSideName LayerSide
    {
        get => Model.LayerSide;
        set
        {
            SetProperty(ref Model.LayerSide, value);
            // Layer side feeds SideCoverVisibility, so changing it re-raises that property.
            OnPropertyChanged(nameof(SideCoverVisibility));
        }
    }

    public double EdgeCover
    {
        get => Model.EdgeCover;
        set
        {
            // Edge cover is stored as an absolute value, so -25 becomes 25, while the other covers
            // are stored as given.
            value = MakeValuePositive(value);
            SetProperty(ref Model.EdgeCover, value);
        }

    }

    public double InteriorCover
    {
        get => Model.InteriorCover;
        set => SetProperty(ref Model.InteriorCover, value);
    }

    public double ExteriorCover
    {
        get => Model.ExteriorCover;
        set => SetProperty(ref Model.ExteriorCover, value);
    }

    public double EndCover
    {
        get => Model.EndCover;
        set => SetProperty(ref Model.EndCover, value);
    }

    public LayerSideName CoverSide
    {
        get => Model.CoverSide;
        set
        {
            SetProperty(ref Model.CoverSide, value);
            // Cover side also feeds SideCoverVisibility, so it must be re-raised here as well.
            OnPropertyChanged(nameof(SideCoverVisibility));
        }
    }

    #region methods
    protected double MakeValuePositive(double value)
    {
        return System.Math.Abs(value);
    } 
    #endregion
}
