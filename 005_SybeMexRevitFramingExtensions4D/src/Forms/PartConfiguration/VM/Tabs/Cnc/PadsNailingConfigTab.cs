/*
 * Defines the CNC pads tab, with a fixed tag, a localized caption that falls back to "Pads", and
 * images from the CNC folder with the base name PadsNailing_Tab.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc
{
    public class PadsNailingConfigTab : MouseMoveChangeImageTabBase
    {
        #region Creation and Load

        public PadsNailingConfigTab()
        {
            base.TAG = "PadsNailingConfigTab";

            BaseImagePath = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" + @"\Forms\PartConfiguration\Resources\Images\Tabs\CNC\";

            base.DisplayName = FramingLocalizationUtils.GetString("globalCaptionPadsConfigTab", "Pads");

            BaseImageName = "PadsNailing_Tab";

            // Called last, once the image path and base name are both assigned.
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
