/*
 * Defines the CNC membrane nailing tab, with a fixed tag, a localized caption that falls back to
 * "Membrane Nailing", and images from the CNC folder with the base name MembraneNailing_Tab.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc
{
    public class MembraneNailingConfigTab : MouseMoveChangeImageTabBase
    {
        #region Creation and Load

        public MembraneNailingConfigTab()
        {
            base.TAG = "MembraneNailingConfigTab";

            base.DisplayName = FramingLocalizationUtils.GetString("globalCaptionMembraneNailing","Membrane Nailing");

            BaseImagePath = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" + @"\Forms\PartConfiguration\Resources\Images\Tabs\CNC\";

            BaseImageName = "MembraneNailing_Tab";

            // Runs after the path and base name are in place.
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
