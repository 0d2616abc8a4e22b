/*
 * Builds the view-model chain for a wall's fabric sheet configuration. The configuration wraps the
 * area settings, which wrap one side list whose items are fabric sheet rules. Each level is
 * created once, in its parent's constructor, from the matching model object. The side list's owner
 * is fixed to StructuralFabricArea and passed on to every item view model.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.FabricSheet;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.FabricSheet
{
    /// <summary>
    /// Wraps the wall fabric sheet configuration and builds the area settings view model once from
    /// the model's settings.
    /// </summary>
    public class WallFabricSheetReinfConfigurationVM : ModelWrapperSimple<WallFabricSheetReinfConfiguration>
    {
        public FabricSheetSettingsVM AreaFabricSheetSettings { get; set; }

        public WallFabricSheetReinfConfigurationVM(WallFabricSheetReinfConfiguration model) : base(model)
        {
            AreaFabricSheetSettings = new FabricSheetSettingsVM(model.AreaFabricSheetSettings);
        }
    }

    /// <summary>
    /// Wraps the single-side settings and exposes one side view model tagged as the wall's fabric
    /// area.
    /// </summary>
    public class FabricSheetSettingsVM : ModelWrapperSimple<SingleSideSettings<FabricSheetItemInConfig>>
    {
        public OneSideFabricSheetSettingsVM SideSettings { get; set; }

        public FabricSheetSettingsVM(SingleSideSettings<FabricSheetItemInConfig> model) : base(model)
        {
            // Every item this list creates carries StructuralFabricArea as owner. The type
            // mismatch warning of FabricSheetItemInConfigVM is built for that owner.
            SideSettings = new OneSideFabricSheetSettingsVM(model.SideSettings, OwnerProperty.StructuralFabricArea);
        }
    }

    /// <summary>
    /// View model for the list of fabric sheet rules.
    /// </summary>
    public class OneSideFabricSheetSettingsVM : SideItemsSettingsVM<FabricSheetItemInConfig, FabricSheetItemInConfigVM>
    {
        public OneSideFabricSheetSettingsVM(SideSettings<FabricSheetItemInConfig> model, OwnerProperty owner) : base(model, owner)
        {
        }

        /// <summary>
        /// Each wrapper edits the same model object that sits in Model.Items, so changes made
        /// through the view model land in the configuration directly.
        /// </summary>
        protected override FabricSheetItemInConfigVM CreateItemVM(FabricSheetItemInConfig item) => new FabricSheetItemInConfigVM(item, _owner);

        protected override bool IsSelectedInUi(FabricSheetItemInConfigVM item) => item.IsSelectedInUi;

        protected override void CopyItem(FabricSheetItemInConfigVM source, FabricSheetItemInConfig target)
        {
            target.MajorBar = source.MajorBar;
            // source.RebarBarType goes through the matching getter, so the copy holds the matched
            // or fallback type rather than the raw stored one, and reading it can raise the
            // mismatch warning. Wrapping it in a new PersistModel keeps the copy independent of
            // the source.
            target.RebarBarType = new PersistModel { Id = source.RebarBarType.Id, Name = source.RebarBarType.Name };
            target.ExteriorCover = source.ExteriorCover;
            target.InteriorCover = source.InteriorCover;
            target.MajorLapSpliceLength = source.MajorLapSpliceLength;
            target.MinorLapSpliceLength = source.MinorLapSpliceLength;
            target.LapSplicePosition = source.LapSplicePosition;
            target.HorLayoutRule = source.HorLayoutRule;
            target.VerLayoutRule = source.VerLayoutRule;
            target.SheetLayoutDirection = source.SheetLayoutDirection;
        }
    }
}
