/*
 * Defines the inner sheathing mark tab, which has the layout tab's inner caption and images but
 * its own "SheatingMarkTab" tag.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Layout
{
    public class SheatingMarkInnerTabProvider : MouseMoveChangeImageTabBase
    {
        #region Creation and Load

        public SheatingMarkInnerTabProvider()
        {
            base.TAG = "SheatingMarkTab";

            base.DisplayName = FramingLocalizationUtils.GetString("globalCaptionInnerSheating");

            BaseImagePath = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" + @"\Forms\PartConfiguration\Resources\Images\Tabs\SheathingLayout\";

            // Same image set as the inner layout tab.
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
