using SybeMex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc
{
    /// <summary>
    /// That class is used as a tab for the Studs marking configuration
    /// It inherits MouseMoveChangeImageTabBase which is the base class for all tabs that use MouseMoveChange functionality
    /// </summary>
    public class StudsMarkingConfigTabProvider : MouseMoveChangeImageTabBase
    {
        #region Creation and Load

        public StudsMarkingConfigTabProvider(string tagName, string displayName)
        {
            //Set the TAG of the tab
            base.TAG = tagName;

            //Set the text of the tab
            base.DisplayName = displayName;


            BaseImagePath = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" + @"\Forms\PartConfiguration\Resources\Images\Tabs\CNC\";

            // Reuses the membrane nailing images.
            BaseImageName = "MembraneNailing_Tab";

            // Must follow the path and name assignments above.
            SetDefaultImages();
        }

        #endregion

        #region Common methods
        /// <summary>
        /// Has an empty body, so calling it leaves the images unchanged.
        /// </summary>
        public void RefreshTabImages(MarkingConfigVM settings)
        {
        }

        #endregion

    }
}
