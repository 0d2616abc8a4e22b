/*
 * Defines two CNC element identification tabs that have the same tag, caption and images and
 * differ only in the settings type that their RefreshTabImages accepts.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc
{
    public class ElementIdNameConfigTab : MouseMoveChangeImageTabBase
    {
        #region Creation and Load

        public ElementIdNameConfigTab()
        {
            base.TAG = "ElementIdNameConfigTab";

            // A key plus English default text gives the caption.
            base.DisplayName = FramingLocalizationUtils.GetString("globalCaptionElementIdentification", "Element Identification");

            BaseImagePath = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" + @"\Forms\PartConfiguration\Resources\Images\Tabs\CNC\";

            BaseImageName = "CNC_Mark_Tab";

            SetDefaultImages();
        }

        #endregion

        #region Common methods
        /// <summary>
        /// Takes a SheathingConfigurationVM, while the class below takes an AdvancedConfigVM;
        /// neither body does anything.
        /// </summary>
        public  void RefreshTabImages(SheathingConfigurationVM settings)
        {
        }

        #endregion
    }

    public class ElementNamingConfigTab : MouseMoveChangeImageTabBase
    {
        #region Creation and Load

        public ElementNamingConfigTab()
        {
            // This TAG is the same as ElementIdNameConfigTab's, so code that matches on TAG sees
            // both tabs alike.
            base.TAG = "ElementIdNameConfigTab";

            base.DisplayName = FramingLocalizationUtils.GetString("globalCaptionElementIdentification","Element Identification");

            BaseImagePath = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" + @"\Forms\PartConfiguration\Resources\Images\Tabs\CNC\";

            BaseImageName = "CNC_Mark_Tab";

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
