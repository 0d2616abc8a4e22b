/*
 * Tab provider for the sheathing sizes. Its tag and base image name are both
 * "SheathingDimensionsTree_Tab1". Hovering a SheetDimensions caption initialized by
 * SheatingDimensions.InitDisplayAttributes adds suffix "1" for vertical or "2" for horizontal, for
 * example "SheathingDimensionsTree_Tab1_2D_1.png". RefreshTabImages does nothing.
 */
namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs
{
    using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
    using SybeMex.Revit.FramingExtensions4D.Classes.Utils;
    using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.View;
    using System.Windows;

    public class SheatingDimensionsTabProvider : MouseMoveChangeImageTabBase
    {
        public SheatingDimensionsTabProvider()
        {
            TAG = "SheathingDimensionsTree_Tab1";
            DisplayName = Ac.Mui.Localization.GetString("globalCaptionSheatingDimensions");
            BaseImagePath = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\Images\Tabs\SheatingDimensions\";
            BaseImageName = "SheathingDimensionsTree_Tab1";

            this.SetDefaultImages();
        }

        public void RefreshTabImages(SheathingConfigurationVM settings)
        {
        }
    }
}
