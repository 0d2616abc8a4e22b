/*
 * Tab provider for the L connection, inner corner with inner sheathing. It uses base name
 * LConnectionTree_Tab2 and the shared tag "PartConnectionSettingsTab", then builds the default 2D
 * and 3D images. RefreshTabImages does nothing.
 */
namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.L
{
    using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
    using SybeMex.Revit.FramingExtensions4D.Classes.Utils;
    using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.View;
    using System.Windows;

    public class LInnerCornerInnerTabProvider : MouseMoveChangeImageTabBase
    {
        public LInnerCornerInnerTabProvider()
        {
            TAG = "PartConnectionSettingsTab";
            DisplayName = Ac.Mui.Localization.GetString("globalCaptionInnerInnerSheating");
            BaseImagePath = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\Images\Tabs\L\Inner-Corner-Inner-Sheating\";
            BaseImageName = "LConnectionTree_Tab2";

            this.SetDefaultImages();
        }

        public void RefreshTabImages(SheathingConfigurationVM settings)
        {


        }
    }

}
