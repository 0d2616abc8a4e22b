/*
 * Tab provider for T connections. It sets a tag, a localized caption and an image folder and name.
 * It then builds the default 2D and 3D image URIs, which the base class forms by appending
 * "_2D.png" and "_3D.png" to the folder and name. RefreshTabImages does nothing.
 */
namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs
{
    using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
    using SybeMex.Revit.FramingExtensions4D.Classes.Utils;
    using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.View;
    using System.Windows;

    public class ConnectionTabProvider : MouseMoveChangeImageTabBase
    {
        public ConnectionTabProvider()
        {
            TAG = "PartConnectionSettingsTab";
            DisplayName = Ac.Mui.Localization.GetString("globalCaptionTConnectionInnerSheating");
            BaseImagePath = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\Images\Tabs\T\";
            BaseImageName = "TConnectionTree_Tab1";

            // Must come after the folder and name are assigned, because the image URIs are
            // computed from them at this point.
            this.SetDefaultImages();
        }

        public void RefreshTabImages(SheathingConfigurationVM settings)
        {


        }
    }
}
