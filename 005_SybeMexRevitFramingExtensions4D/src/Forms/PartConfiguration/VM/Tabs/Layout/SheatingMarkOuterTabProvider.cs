/*
 * Defines the outer sheathing mark tab, which has the outer caption and images of the layout tab
 * but the "SheatingMarkTab" tag.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Layout
{
    public class SheatingMarkOuterTabProvider : MouseMoveChangeImageTabBase
    {
        #region Creation and Load

        public SheatingMarkOuterTabProvider()
        {
            // The inner mark tab uses this same TAG, so only the caption and images tell the two
            // apart.
            base.TAG = "SheatingMarkTab";
            base.DisplayName = FramingLocalizationUtils.GetString("globalCaptionOuterSheating");

            BaseImagePath = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" + @"\Forms\PartConfiguration\Resources\Images\Tabs\SheathingLayout\";

            BaseImageName = "Sheathing_LayoutTree_Tab2";

            // Called only after the image path and base name are assigned.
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
