/*
 * Defines a CNC module marking tab whose tag and caption come from the caller and whose images use
 * the CNC folder with the base name CNC_Mark_Tab.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc
{
    public class ModuleMarkingConfigTabProvider : MouseMoveChangeImageTabBase
    {
        #region Creation and Load

        public ModuleMarkingConfigTabProvider(string tagName, string displayName)
        {
            base.TAG = tagName;

            base.DisplayName = displayName;

            BaseImagePath = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" + @"\Forms\PartConfiguration\Resources\Images\Tabs\CNC\";

            BaseImageName = "CNC_Mark_Tab";

            // Called only after the image path and base name are assigned.
            SetDefaultImages();
        }

        #endregion

        #region Common methods
        public  void RefreshTabImages(MarkingConfigVM settings)
        {
        }

        #endregion

    }

}
