/*
 * Defines a CNC tab whose tag and caption come from the caller and whose images are built from the
 * CNC tab folder with the base name MembraneNailing_Tab.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc
{
    public class CltPanelsMarkingConfigTabProvider : MouseMoveChangeImageTabBase
    {
        #region Creation and Load

        public CltPanelsMarkingConfigTabProvider(string tagName, string displayName)
        {
            base.TAG = tagName;

            base.DisplayName = displayName;


            BaseImagePath = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" + @"\Forms\PartConfiguration\Resources\Images\Tabs\CNC\";

            BaseImageName = "MembraneNailing_Tab";

            // Called only after the image path and base name are assigned.
            SetDefaultImages();
        }

        #endregion

        #region Common methods
        /// <summary>
        /// The body is empty, so the settings passed in leave the images as they are.
        /// </summary>
        public  void RefreshTabImages(MarkingConfigVM settings)
        {
        }

        #endregion

    }

}
