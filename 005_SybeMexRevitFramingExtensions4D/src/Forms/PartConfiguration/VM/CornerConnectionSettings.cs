using SybeMex.Revit.FramingExtensions4D.Classes.Utils;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM
{
    /// <summary>
    /// How the two layers of a sheathing meet another wall at one connection.
    /// </summary>
    public class CornerConnectionSettings
    {
        public PartConnectionSettings LConnectionFirstLayerSettings { get; set; } = new PartConnectionSettings();

        public PartConnectionSettings LConnectionSecondLayerSettings { get; set; } = new PartConnectionSettings();

        /// <summary>
        /// Captions the layers; hovering a layer shows its picture, "1" or "2", and with
        /// layerIn3D the 3D picture follows the layer too.
        /// </summary>
        public void InitDisplayAttributes(bool layerIn3D)
        {
            LConnectionFirstLayerSettings.DisplayName = FramingLocalizationUtils.GetString("globalCaptionFirstLayer", "First Layer");
            LConnectionSecondLayerSettings.DisplayName = FramingLocalizationUtils.GetString("globalCaptionSecondLayer", "Second Layer");
            LConnectionFirstLayerSettings.DisplayImage = "1";
            LConnectionSecondLayerSettings.DisplayImage = "2";
            LConnectionFirstLayerSettings.DisplayImageSecondary = layerIn3D ? "1" : "";
            LConnectionSecondLayerSettings.DisplayImageSecondary = layerIn3D ? "2" : "";
        }
    }

    /// <summary>
    /// The sheathing at an L or V connection: the inner and the outer sheathing, each at the
    /// outer and at the inner corner.
    /// </summary>
    public class SheathingCornerConnectionSettings
    {
        public CornerConnectionSettings OuterCornerInnerSheatingSettings { get; set; } = new CornerConnectionSettings();

        public CornerConnectionSettings OuterCornerOuterSheatingSettings { get; set; } = new CornerConnectionSettings();

        public CornerConnectionSettings InnerCornerInnerSheatingSettings { get; set; } = new CornerConnectionSettings();

        public CornerConnectionSettings InnerCornerOuterSheatingSettings { get; set; } = new CornerConnectionSettings();

        public void InitDisplayAttributes(bool layerIn3D)
        {
            OuterCornerInnerSheatingSettings.InitDisplayAttributes(layerIn3D);
            OuterCornerOuterSheatingSettings.InitDisplayAttributes(layerIn3D);
            InnerCornerInnerSheatingSettings.InitDisplayAttributes(layerIn3D);
            InnerCornerOuterSheatingSettings.InitDisplayAttributes(layerIn3D);
        }
    }

    /// <summary>
    /// The sheathing where a wall ends: inner and outer at a start-end connection, and at a free
    /// start and a free end.
    /// </summary>
    public class SheathingFreeEndConnectionSettings
    {
        public CornerConnectionSettings StartEndConnectionInnerSheatingSettings { get; set; } = new CornerConnectionSettings();

        public CornerConnectionSettings StartEndConnectionOuterSheatingSettings { get; set; } = new CornerConnectionSettings();

        public CornerConnectionSettings FreeEndConnectionSheatingSettings { get; set; } = new CornerConnectionSettings();

        public CornerConnectionSettings FreeEndEndConnectionSheatingSettings { get; set; } = new CornerConnectionSettings();

        public void InitDisplayAttributes()
        {
            StartEndConnectionInnerSheatingSettings.InitDisplayAttributes(false);
            StartEndConnectionOuterSheatingSettings.InitDisplayAttributes(false);
            FreeEndConnectionSheatingSettings.InitDisplayAttributes(false);
            FreeEndEndConnectionSheatingSettings.InitDisplayAttributes(false);
        }
    }

    /// <summary>
    /// A single-layer part at an L or V connection, at the outer and at the inner corner.
    /// </summary>
    public class PartCornerConnectionSettings
    {
        public PartConnectionSettings OuterCorner { get; set; } = new PartConnectionSettings();

        public PartConnectionSettings InnerCorner { get; set; } = new PartConnectionSettings();
    }

    /// <summary>
    /// A single-layer part where a wall ends: at a start-end connection, a free start and a free
    /// end.
    /// </summary>
    public class PartFreeEndConnectionSettings
    {
        public PartConnectionSettings StartEndConnectionSheatingSettings { get; set; } = new PartConnectionSettings();

        public PartConnectionSettings FreeEndConnectionSheatingSettings { get; set; } = new PartConnectionSettings();

        public PartConnectionSettings FreeEndEndConnectionSheatingSettings { get; set; } = new PartConnectionSettings();
    }
}
