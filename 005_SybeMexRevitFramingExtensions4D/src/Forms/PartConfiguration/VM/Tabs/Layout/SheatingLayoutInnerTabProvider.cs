/*
 * Defines the inner sheathing layout tab, which uses the SheathingLayout image folder and the base
 * name Sheathing_LayoutTree_Tab1.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Layout
{
    public class SheatingLayoutInnerTabProvider : MouseMoveChangeImageTabBase
    {
        #region Creation and Load

        public SheatingLayoutInnerTabProvider()
        {
            // The outer layout tab uses this same TAG, so only the caption and images tell the two
            // apart.
            base.TAG = "SheathingLayoutTab";
            base.DisplayName = FramingLocalizationUtils.GetString("globalCaptionInnerSheating");

            BaseImagePath = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" + @"\Forms\PartConfiguration\Resources\Images\Tabs\SheathingLayout\";

            BaseImageName = "Sheathing_LayoutTree_Tab1";

            // Runs after the path and base name are set.
            SetDefaultImages();
        }

        #endregion

        #region Common methods
        public  void RefreshTabImages(SheathingConfigurationVM settings)
        {
        }

        #endregion

    }

}
