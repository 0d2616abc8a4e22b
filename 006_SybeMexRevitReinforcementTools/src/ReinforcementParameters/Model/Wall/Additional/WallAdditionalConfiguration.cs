/*
 * Settings for additional wall bars. WallAdditionalReinfConfiguration wraps
 * AdditionalBarItemInConfig items in a Common.SingleSideSettings container. Each item adds search
 * range, wall edge, shape, lengths, spacing, offsets and hook types to the shared base item.
 */
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SybeMex.Revit.ReinforcementTools.Enums;
using Ac.Mui;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Additional
{
    public class AdditionalBarItemInConfig : Common.BarItemInConfigBase
    {
        public double MinSearchDist;
         

        public double ExtendDist;
 
        public bool Flip;

 


        
        public LayoutDirection LayoutDirection;
        
        
        public bool WholeWallCover;
        
        public bool CreateOShape;
        
        public bool DeleteNotFit;
        /// <summary>
        /// New items start at the Top wall edge with a U shape. BarLength and AnchorageLength share
        /// one default, and StartOffset and EndOffset share another.
        /// </summary>
        public PositionName WallEdge = PositionName.Top;
        public double MaxSearchDist = 6.561679795;
        public BarShape BarShape = BarShape.UShape;
        public double BarLength = 1.968503937007874;
        public double AnchorageLength = 1.968503937007874;
        public double Spacing = 0.49212598425;
        public double StartOffset = 0.16404199475;
        public double EndOffset = 0.16404199475;
        /// <summary>
        /// All three hook fields start as Id "-1" with the localized "No Hook" label.
        /// </summary>
        public PersistModel RebarHookType = new PersistModel() {Id = "-1", Name = Localization.GetString("labelNoHook", "No Hook")};
        public PersistModel StartRebarHookType = new PersistModel() {Id = "-1", Name = Localization.GetString("labelNoHook", "No Hook")};
        public PersistModel EndRebarHookType = new PersistModel() {Id = "-1", Name = Localization.GetString("labelNoHook", "No Hook")};
    }
    public class WallAdditionalReinfConfiguration
    {
        public Common.SingleSideSettings<AdditionalBarItemInConfig> AdditionalBarSettings = new Common.SingleSideSettings<AdditionalBarItemInConfig>();
    }
}
