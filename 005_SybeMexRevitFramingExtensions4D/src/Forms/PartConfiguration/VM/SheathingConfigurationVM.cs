using SybeMex.Repository.Configuration;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.View;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.SheetingDimensions;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM
{
    /// <summary>
    /// How the inner and outer sheathing of a wall or floor are split into sheets: the sheet
    /// sizes, the layout, mark and opening offsets of each side, and how both layers of each side
    /// meet at connections and free ends.
    /// </summary>
    public class SheathingConfigurationVM : FolderXmlConfiguration<SheathingConfigurationVM>
    {
        public override string Folder => GLOBAL_PARAMETERS.GetSplitSheathingPartsConfigPath();

        public SheatingDimensions SheatingDimensionSettings { get; set; } = new SheatingDimensions();

        public SheathingSides<SheathingLayout> SheatingLayoutSettings { get; set; } = new SheathingSides<SheathingLayout>();

        public SheathingSides<UiGroupCaption> SheatingMarkSettings { get; set; } = new SheathingSides<UiGroupCaption>();

        public SheathingSides<UiGroupCaption> AdditionalOpeningOffsets { get; set; } = new SheathingSides<UiGroupCaption>();

        public SheathingCornerConnectionSettings LConnectionSettings { get; set; } = new SheathingCornerConnectionSettings();

        public SheathingCornerConnectionSettings VConnectionSettings { get; set; } = new SheathingCornerConnectionSettings();

        public SheathingFreeEndConnectionSettings FreeEndConnectionSettings { get; set; } = new SheathingFreeEndConnectionSettings();

        public TConnectionSet TConnectionSettings { get; set; } = new TConnectionSet();

        public UiGroupCaption CncNailingSettings { get; set; } = new UiGroupCaption();
    }
}
