/*
 * Defines the outer sheathing layout tab, which uses the SheathingLayout image folder and the base
 * name Sheathing_LayoutTree_Tab2.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Layout
{
    public class SheatingLayoutOuterTabProvider : MouseMoveChangeImageTabBase
    {
        #region Creation and Load

        public SheatingLayoutOuterTabProvider()
        {
            // Shares this TAG with the inner layout tab; the caption key and image set are what
            // differ.
            base.TAG = "SheathingLayoutTab";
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
