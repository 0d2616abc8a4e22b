using SybeMex.Repository.Configuration;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.View;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.SheetingDimensions;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM
{
    /// <summary>
    /// How the single-layer parts of a wall or floor are split: the sizes of the pieces, their
    /// layout, mark and opening offsets, and how they meet at connections and free ends.
    /// </summary>
    public class PartConfigurationVM : FolderXmlConfiguration<PartConfigurationVM>
    {
        public override string Folder => GLOBAL_PARAMETERS.GetSplitPartsConfigPath();

        public SheatingDimensions SheatingDimensionSettings { get; set; } = new SheatingDimensions();

        public SheathingLayout SheatingLayoutSettings { get; set; } = new SheathingLayout();

        public PartSplitSettings SplitSettings { get; set; } = new PartSplitSettings();

        public UiGroupCaption SheatingMarkSettings { get; set; } = new UiGroupCaption();

        public UiGroupCaption AdditionalOpeningOffsets { get; set; } = new UiGroupCaption();

        public PartCornerConnectionSettings LConnectionSettings { get; set; } = new PartCornerConnectionSettings();

        public PartCornerConnectionSettings VConnectionSettings { get; set; } = new PartCornerConnectionSettings();

        public PartFreeEndConnectionSettings FreeEndConnectionSettings { get; set; } = new PartFreeEndConnectionSettings();

        public PartConnectionSettings TConnectionSettings { get; set; } = new PartConnectionSettings();

        public UiGroupCaption CncNailingSettings { get; set; } = new UiGroupCaption();

        public void InitDisplayAttributes()
        {
            SheatingDimensionSettings.InitDisplayAttributes(true);
        }
    }
}
