/*
 * Two tab providers for the additional opening offset, one for inner sheathing and one for outer.
 * Both use the tag "AdditionalOpeningOffsetTab" and the SheathingLayout image folder. They differ
 * only in caption and in base name, Tab1 versus Tab2. These are the same images the division
 * profile providers show. Each one builds its default images in the constructor, and
 * RefreshTabImages is empty.
 */
namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Layout
{
    using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
    using SybeMex.Revit.FramingExtensions4D.Classes.Utils;
    using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.View;
    using System.Windows;

    public class AdditionalOpeningOffsetInnerTabProvider : MouseMoveChangeImageTabBase
    {
        public AdditionalOpeningOffsetInnerTabProvider()
        {
            TAG = "AdditionalOpeningOffsetTab";
            DisplayName = FramingLocalizationUtils.GetString("globalCaptionInnerSheating", "");
            BaseImagePath = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\Images\Tabs\SheathingLayout\";
            // The default images become "Sheathing_LayoutTree_Tab1_2D.png" and "_3D.png" in this
            // folder, possibly moved to another image root by the base class.
            BaseImageName = "Sheathing_LayoutTree_Tab1";

            this.SetDefaultImages();
        }

        public void RefreshTabImages(SheathingConfigurationVM settings)
        {


        }
    }

    public class AdditionalOpeningOffsetOutterTabProvider : MouseMoveChangeImageTabBase
    {
        public AdditionalOpeningOffsetOutterTabProvider()
        {
            TAG = "AdditionalOpeningOffsetTab";
            DisplayName = FramingLocalizationUtils.GetString("globalCaptionOuterSheating", "");
            BaseImagePath = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\Images\Tabs\SheathingLayout\";
            // The outer variant differs from the inner one only in caption and in this Tab2 base
            // name.
            BaseImageName = "Sheathing_LayoutTree_Tab2";

            this.SetDefaultImages();
        }

        public void RefreshTabImages(SheathingConfigurationVM settings)
        {


        }
    }

}
