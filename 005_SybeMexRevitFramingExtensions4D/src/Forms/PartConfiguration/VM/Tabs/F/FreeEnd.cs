/*
 * Three tab providers for free-end and start-end connection images. Each one sets the shared tag
 * "PartConnectionSettingsTab", a localized caption, an image folder and a base image name, then
 * builds its default images. They differ only in caption, folder and name. Their RefreshTabImages
 * methods are empty.
 */
namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.F
{
    using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
    using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.View;
    using System.Windows;

    /// <summary>
    /// For a wall host without the steel tool, the folder is used unchanged. The default 2D image
    /// is therefore that folder followed by "EndConnectionTree_Tab4_2D.png".
    /// </summary>
    public class FreeEndEndTabProvider : MouseMoveChangeImageTabBase
    {
        public FreeEndEndTabProvider()
        {
            TAG = "PartConnectionSettingsTab";
            DisplayName = Ac.Mui.Localization.GetString("globalCaptionFreeEndEndConnectionSheathing");
            BaseImagePath = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\Images\Tabs\EndConnection\Free-End-End-Outer-Inner\";
            BaseImageName = "EndConnectionTree_Tab4";

            this.SetDefaultImages();
        }
        public void RefreshTabImages(SheathingConfigurationVM settings)
        {
        }
    }
    /// <summary>
    /// Uses image name Tab1 in the Start-End-Connection-Inner folder.
    /// </summary>
    public class FreeStartEndInner: MouseMoveChangeImageTabBase
    {
        public FreeStartEndInner()
        {
            TAG = "PartConnectionSettingsTab";
            DisplayName = Ac.Mui.Localization.GetString("globalCaptionStartEndConnectionInnerSheathing");
            BaseImagePath = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\Images\Tabs\EndConnection\Start-End-Connection-Inner\";
            BaseImageName = "EndConnectionTree_Tab1";

            this.SetDefaultImages();
        }
        public void RefreshTabImages(SheathingConfigurationVM settings)
        {
        }
    }

    /// <summary>
    /// Uses image name Tab2 in the Start-End-Connection-Outer folder. With the steel tool on a wall
    /// host, the base class turns "Resources\Images" into "Resources\ImagesM".
    /// </summary>
    public class FreeStartEndOuter : MouseMoveChangeImageTabBase
    {
        public FreeStartEndOuter()
        {
            TAG = "PartConnectionSettingsTab";
            DisplayName = Ac.Mui.Localization.GetString("globalCaptionStartEndConnectionOuterSheathing");
            BaseImagePath = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\Images\Tabs\EndConnection\Start-End-Connection-Outer\";
            BaseImageName = "EndConnectionTree_Tab2";

            this.SetDefaultImages();
        }
        public void RefreshTabImages(SheathingConfigurationVM settings)
        {
        }
    }

}
