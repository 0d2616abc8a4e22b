/*
 * Wraps one wall layer's main-bar settings model for the UI. Cover, major bar and cover side read
 * and write the model's fields directly. The constructor builds child view models for the vertical
 * and horizontal bars and tags each with an OwnerProperty, which comes from the layer passed in
 * and the child's property name.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Main
{
    public class LayerMainBarSettingsVM : ModelWrapperSimple<LayerMainBarSettings>
    {
        public MainBarSettingsVM VerticalBarSettings { get; set; }
        public MainBarSettingsVM HorizontalBarSettings { get; set; }

        public LayerMainBarSettingsVM(LayerMainBarSettings model, MainBarLayer mainBarLayer) : base(model)
        {
            // The property name is passed through nameof, and GetPropertyOwner compares against
            // the same nameof. A rename therefore keeps both sides matched.
            VerticalBarSettings = new MainBarSettingsVM(model.VerticalBarSettings, GetPropertyOwner(mainBarLayer, nameof(VerticalBarSettings)));
            HorizontalBarSettings = new MainBarSettingsVM(model.HorizontalBarSettings, GetPropertyOwner(mainBarLayer, nameof(HorizontalBarSettings)));
            OptionsCollection = new OptionProvider();
        }
        public OptionProvider OptionsCollection { get; }

        public double Cover
        {
            get => Model.Cover;
            // SetProperty takes the model member by ref, so the value goes straight into the
            // wrapped model with no separate save step.
            set => SetProperty(ref Model.Cover, value);
        }
        public MajorRebar MajorBar
        {
            get => Model.MajorBar;
            set => SetProperty(ref Model.MajorBar, value);
        }
        public LayerSideName CoverSide
        {
            get => Model.CoverSide;
            set => SetProperty(ref Model.CoverSide, value);
        }

        /// <summary>
        /// Maps a layer and a child property name to an owner. For example, Internal with
        /// "HorizontalBarSettings" gives InternalLayerHorizontalBar. Any other layer or name falls
        /// through to NotSet.
        /// </summary>
        private OwnerProperty GetPropertyOwner(MainBarLayer mainBarLayer, string barType)
        {
            if (mainBarLayer == MainBarLayer.External)
            {
                if (barType == nameof(VerticalBarSettings))
                    return OwnerProperty.ExternalLayerVerticalBar;
                else if (barType == nameof(HorizontalBarSettings))
                    return OwnerProperty.ExternalLayerHorizontalBar;
            }
            else if (mainBarLayer == MainBarLayer.Internal)
            {
                if (barType == nameof(VerticalBarSettings))
                    return OwnerProperty.InternalLayerVerticalBar;
                else if (barType == nameof(HorizontalBarSettings))
                    return OwnerProperty.InternalLayerHorizontalBar;
            }
            return OwnerProperty.NotSet;
        }
    }
}
