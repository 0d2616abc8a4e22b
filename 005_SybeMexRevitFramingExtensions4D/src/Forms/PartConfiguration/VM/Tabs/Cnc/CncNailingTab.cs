/*
 * Defines three CNC nailing tabs that share one image folder and the CNC_Nailing_Tab1 images but
 * differ in tag and in where their captions come from. CncNailingTab reads its tab and group box
 * captions from one fixed localization key, while the interior and exterior sheathing tabs take
 * their keys and default texts from the caller.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc
{
    public class CncNailingTab : MouseMoveChangeImageTabBase
    {
        #region Creation and Load

        public CncNailingTab()
        {
            base.TAG = "CncNailingTab";

            // One key feeds both the tab caption and the group box caption, so both show the same
            // text.
            base.DisplayName = FramingLocalizationUtils.GetString("globalCaptionSheathingCncNailing");
            base.GroupBoxDisplayName = FramingLocalizationUtils.GetString("globalCaptionSheathingCncNailing");

            BaseImagePath = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" + @"\Forms\PartConfiguration\Resources\Images\Tabs\CNC\";

            BaseImageName = "CNC_Nailing_Tab1";

            // Runs after BaseImagePath and BaseImageName are set, the order every tab here keeps.
            SetDefaultImages();
        }

        #endregion

    }

    public class InteriorSheatingNailingTab : MouseMoveChangeImageTabBase
    {
        #region Creation and Load

        /// <summary>
        /// Each caption is looked up from a key with a fallback text given by the caller, so the
        /// caller picks the wording.
        /// </summary>
        public InteriorSheatingNailingTab(string displayNameMlCode, string displayNameDefault, string groupBoxNameMlCode, string groupBoxNameDefault)
        {
            base.TAG = "InteriorSheatingNailingTab";

            base.DisplayName = FramingLocalizationUtils.GetString(displayNameMlCode, displayNameDefault);
            base.GroupBoxDisplayName = FramingLocalizationUtils.GetString(groupBoxNameMlCode, groupBoxNameDefault);

            BaseImagePath = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" + @"\Forms\PartConfiguration\Resources\Images\Tabs\CNC\";

            BaseImageName = "CNC_Nailing_Tab1";

            SetDefaultImages();
        }

        #endregion

        #region Common methods

        /// <summary>
        /// The body is empty; the images stay as SetDefaultImages left them.
        /// </summary>
        public  void RefreshTabImages(AdvancedConfigVM settings)
        {

        }

        #endregion
    }

    public class ExteriorSheatingNailingTab : MouseMoveChangeImageTabBase
    {
        #region Creation and Load

        /// <summary>
        /// Set up the same way as the interior tab except for the TAG, which is what tells the two
        /// apart.
        /// </summary>
        public ExteriorSheatingNailingTab(string displayNameMlCode, string displayNameDefault, string groupBoxNameMlCode, string groupBoxNameDefault)
        {
            base.TAG = "ExteriorSheatingNailingTab";

            base.DisplayName = FramingLocalizationUtils.GetString(displayNameMlCode, displayNameDefault);
            base.GroupBoxDisplayName = FramingLocalizationUtils.GetString(groupBoxNameMlCode, groupBoxNameDefault);

            BaseImagePath = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" + @"\Forms\PartConfiguration\Resources\Images\Tabs\CNC\";

            BaseImageName = "CNC_Nailing_Tab1";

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
