/*
 * Exposes a main bar's cover settings (distance option, two end offsets and edge distance) and
 * writes each setter straight into the model field. The owner, kept from construction, only
 * chooses which localized label text the three name properties return. Owners
 * ExternalLayerVerticalBar and InternalLayerVerticalBar get start/end wording. Every other owner,
 * including horizontal bars and NotSet, gets bottom/top wording.
 */
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Main
{
    public class WallMainBarCoverSettingsVM : ModelWrapperSimple<WallMainBarCoverSettings>
    {
        /// <summary>
        /// Set once in the constructor and never changed, so the labels below stay fixed for the
        /// life of this object.
        /// </summary>
        private OwnerProperty _owner;

        public WallMainBarCoverSettingsVM(WallMainBarCoverSettings model, OwnerProperty owner) : base(model)
        {
            _owner = owner;
        }

        public DistanceOption DistOption
        {
            get => Model.DistOption;
            set => SetProperty(ref Model.DistOption, value);
        }
        public double EndOffset1
        {
            get => Model.EndOffset1;
            set => SetProperty(ref Model.EndOffset1, value);
        }
        public double EndOffset2
        {
            get => Model.EndOffset2;
            set => SetProperty(ref Model.EndOffset2, value);
        }
        public double DistanceFromEdge
        {
            get => Model.DistanceFromEdge;
            set => SetProperty(ref Model.DistanceFromEdge, value);
        }
        /// <summary>
        /// Read-only and recomputed on every get from the fixed owner. No change notification is
        /// raised for these labels.
        /// </summary>
        public string StartName
        {
            get
            {
                string start;
                // Only the two vertical-bar owners take this branch; all other owners fall to the
                // bottom wording.
                if (_owner == OwnerProperty.ExternalLayerVerticalBar || _owner == OwnerProperty.InternalLayerVerticalBar)
                    start = Localization.GetString("labelFromStart", "From start");
                else
                    start = Localization.GetString("labelFromBottom", "From bottom");
                return start;
            }
        }
        public string EndName
        {
            get
            {
                string end;
                if (_owner == OwnerProperty.ExternalLayerVerticalBar || _owner == OwnerProperty.InternalLayerVerticalBar)
                    end = Localization.GetString("labelFromEnd", "From end");
                else
                    end = Localization.GetString("labelFromTop", "From top");
                return end;
            }
        }
        /// <summary>
        /// Combined label using the same owner test as StartName and EndName, so the three labels
        /// always come from the same wording pair.
        /// </summary>
        public string StartEndName
        {
            get
            {
                string startEnd;
                if (_owner == OwnerProperty.ExternalLayerVerticalBar || _owner == OwnerProperty.InternalLayerVerticalBar)
                    startEnd = Localization.GetString("labelFromStartEnd", "From start/end");
                else
                    startEnd = Localization.GetString("labelFromBottomTop", "From bottom/top");
                return startEnd;
            }
        }
    }
}
