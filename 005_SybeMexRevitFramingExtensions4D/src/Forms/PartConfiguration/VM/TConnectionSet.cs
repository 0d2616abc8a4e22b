/*
 * Wraps a CornerConnectionSettings for T connections. It reuses the corner connection's shared
 * initialization, then relabels the two layer settings with T captions and the images "T1" and
 * "T2". The shared call has to come first, because the lines after it overwrite the values it
 * sets.
 */
namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM
{
    public class TConnectionSet
    {
        private CornerConnectionSettings settings = new CornerConnectionSettings();


        public TConnectionSet()
        {
        }

        public CornerConnectionSettings Settings { get => settings; set => settings = value; }

        public void InitDisplayAttributes()
        {
            Settings.InitDisplayAttributes(false);
            Settings.LConnectionFirstLayerSettings.DisplayName = Ac.Mui.Localization.GetString("globalCaptionTConnectedWall");
            Settings.LConnectionSecondLayerSettings.DisplayName = Ac.Mui.Localization.GetString("globalCaptionTConnectedWallSecondLayer");
            Settings.LConnectionFirstLayerSettings.DisplayImage = "T1";
            Settings.LConnectionSecondLayerSettings.DisplayImage = "T2";
        }
    }
}
