/*
 * Builds the view-model tree for wall U-stirrup settings from one model. The root constructor
 * wraps each settings block of the model in its own view model. The perimeter part in turn wraps
 * its vertical and horizontal sides. The opening, door and window view models share one type and
 * are told apart only by the OwnerProperty tag each one receives.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup
{
    /// <summary>
    /// Root view model for wall U-stirrups; hands itself to the opening, door and window lists so
    /// their copy commands can reach each other.
    /// </summary>
    public class WallUStirrupReinforcementConfigurationVM : ModelWrapperSimple<WallUStirrupReinforcementConfiguration>
    {
        public WallUStirrupReinforcementConfigurationVM(WallUStirrupReinforcementConfiguration model) : base(model)
        {
            OpeningUStirrupSettings = new OpeningUStirrupSettingsVM(model.OpeningUStirrupSettings);
            // These three receive the root before all of its properties are set. While
            // OpeningSettings is being constructed, DoorSettings, WindowSettings and
            // PerimeterUStirrupSettings are still null, so these constructors must not read their
            // siblings.
            OpeningSettings = new ExtendUStirrupSettingsVM(model.OpeningSettings, OwnerProperty.OpeningUStirrup, this);
            DoorSettings = new ExtendUStirrupSettingsVM(model.DoorSettings, OwnerProperty.DoorUStirrup, this);
            WindowSettings = new ExtendUStirrupSettingsVM(model.WindowSettings, OwnerProperty.WindowUStirrup, this);
            PerimeterUStirrupSettings = new PerimeterUStirrupSettingsVM(model.PerimeterUStirrupSettings);
        }

        public OpeningUStirrupSettingsVM OpeningUStirrupSettings { get; set; }

        public ExtendUStirrupSettingsVM OpeningSettings { get; set; }

        public ExtendUStirrupSettingsVM DoorSettings { get; set; }

        public ExtendUStirrupSettingsVM WindowSettings { get; set; }

        public PerimeterUStirrupSettingsVM PerimeterUStirrupSettings { get; set; }
    }

    /// <summary>
    /// Perimeter stirrups: the switches and the settings of the vertical and horizontal edges.
    /// </summary>
    public class PerimeterUStirrupSettingsVM : ModelWrapperSimple<PerimeterUStirrupSettings>
    {
        public PerimeterUStirrupSettingsVM(PerimeterUStirrupSettings model) : base(model)
        {
            // Both edges use the same view-model type, and the OwnerProperty tag marks which edge
            // each one is.
            VerticalPerimeterUStirrupSettings = new OneSideUStirrupSettingsVM(model.VerticalPerimeterUStirrupSettings, OwnerProperty.VerticalPerimeterUStirrup);
            HorizontalPerimeterUStirrupSettings = new OneSideUStirrupSettingsVM(model.HorizontalPerimeterUStirrupSettings, OwnerProperty.HorizontalPerimeterUStirrup);
        }

        public bool CreatePerimeterUStirrups
        {
            get => Model.CreatePerimeterUStirrups;
            // These switches use plain SetProperty. Unlike the length settings, a change here
            // publishes no update event to other blocks.
            set => SetProperty(ref Model.CreatePerimeterUStirrups, value);
        }

        public bool CreateVerticalOStirrups
        {
            get => Model.CreateVerticalOStirrups;
            set => SetProperty(ref Model.CreateVerticalOStirrups, value);
        }

        public bool CreateHorizontalOStirrups
        {
            get => Model.CreateHorizontalOStirrups;
            set => SetProperty(ref Model.CreateHorizontalOStirrups, value);
        }

        public OneSideUStirrupSettingsVM VerticalPerimeterUStirrupSettings { get; set; }

        public OneSideUStirrupSettingsVM HorizontalPerimeterUStirrupSettings { get; set; }
    }
}
