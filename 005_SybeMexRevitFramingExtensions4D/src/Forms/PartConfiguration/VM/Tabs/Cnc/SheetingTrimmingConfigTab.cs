/*
 * Defines the CNC sheathing trimming tab, with a fixed tag, a localized caption that falls back to
 * "Sheathing Trimming", and images from the CNC folder with the base name SheathingTrimming_Tab.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc
{
    public class SheetingTrimmingConfigTab : MouseMoveChangeImageTabBase
    {
        #region Creation and Load

        public SheetingTrimmingConfigTab()
        {
            base.TAG = "SheetingTrimmingConfigTab";

            base.DisplayName = FramingLocalizationUtils.GetString("globalCaptionSheetingTrimming", "Sheathing Trimming");

            BaseImagePath = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" + @"\Forms\PartConfiguration\Resources\Images\Tabs\CNC\";

            BaseImageName = "SheathingTrimming_Tab";

            // Called only after the image path and base name are assigned.
            SetDefaultImages();
        }

        #endregion

        #region Common methods

        public  void RefreshTabImages(AdvancedConfigVM settings)
        {

        }

        #endregion

    }

}
