/*
 * Defines the CNC siding trimming tab, with a fixed tag, a localized caption that falls back to
 * "Siding Trimming", and images with the base name SidingTrimming_Tab.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;
using System.Text;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc
{
    public class SidingTrimmingConfigTab : MouseMoveChangeImageTabBase
    {
        #region Creation and Load

        public SidingTrimmingConfigTab()
        {
            base.TAG = "SidingTrimmingConfigTab";

            base.DisplayName = FramingLocalizationUtils.GetString("globalCaptionSidingTrimming", "Siding Trimming");

            BaseImagePath = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" + @"\Forms\PartConfiguration\Resources\Images\Tabs\CNC\";

            BaseImageName = "SidingTrimming_Tab";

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
