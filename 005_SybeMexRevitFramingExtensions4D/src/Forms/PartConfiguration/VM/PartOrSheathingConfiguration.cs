namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM
{
    /// <summary>
    /// The configurations that one element's parts were split by: its sheathing and its
    /// single-layer parts. Each is handed out as the configuration type that asks for it.
    /// </summary>
    public class PartOrSheathingConfiguration
    {
        private SheathingConfigurationVM _sheathingConfiguration;
        private PartConfigurationVM _panelingConfiguration;

        public dynamic SheathingConfiguration
        {
            get => _sheathingConfiguration;
            set => _sheathingConfiguration = value;
        }

        public dynamic PanelingConfiguration
        {
            get => _panelingConfiguration;
            set => _panelingConfiguration = value;
        }
    }
}
