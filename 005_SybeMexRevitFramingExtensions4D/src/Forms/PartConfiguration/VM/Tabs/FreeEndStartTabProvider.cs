/*
 * Tab provider for the free-end connection images. It uses base name Tab3 in the
 * Free-End-Outer-Inner folder and gets its caption through FramingLocalizationUtils, not
 * Ac.Mui.Localization. It builds the default images once both image fields are set.
 * RefreshTabImages does nothing.
 */
namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs
{
    using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
    using SybeMex.Revit.FramingExtensions4D.Classes.Utils;
    using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.View;
    using System.Windows;

    public class FreeEndStartTabProvider : MouseMoveChangeImageTabBase
    {
        public FreeEndStartTabProvider()
        {
            TAG = "PartConnectionSettingsTab";
            DisplayName = FramingLocalizationUtils.GetString("globalCaptionFreeEndConnectionSheathing", "");
            BaseImagePath = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\Images\Tabs\EndConnection\Free-End-Outer-Inner\";
            BaseImageName = "EndConnectionTree_Tab3";

            this.SetDefaultImages();
        }

        public void RefreshTabImages(SheathingConfigurationVM settings)
        {
        }
    }

}
