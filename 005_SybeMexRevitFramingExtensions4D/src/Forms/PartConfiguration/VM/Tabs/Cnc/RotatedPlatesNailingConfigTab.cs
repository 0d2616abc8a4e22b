/*
 * Defines the CNC rotated plates tab, with a fixed tag, a localized caption that falls back to
 * "Rotated Plates", and images with the base name RotatedPlatesNailing_Tab.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc
{
    public class RotatedPlatesNailingConfigTab : MouseMoveChangeImageTabBase
    {
        #region Creation and Load

        public RotatedPlatesNailingConfigTab()
        {
            base.TAG = "RotatedPlatesNailingConfigTab";

            BaseImagePath = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" + @"\Forms\PartConfiguration\Resources\Images\Tabs\CNC\";

            base.DisplayName = FramingLocalizationUtils.GetString("globalCaptionRotatedPlatesConfigTab", "Rotated Plates");

            BaseImageName = "RotatedPlatesNailing_Tab";

            // Runs after the path and base name are set, even though the caption is assigned
            // between them.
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
