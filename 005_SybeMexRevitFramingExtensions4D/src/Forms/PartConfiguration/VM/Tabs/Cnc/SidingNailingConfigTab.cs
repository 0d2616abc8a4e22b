/*
 * Defines the CNC siding nailing tab as a tree-view tab that can add and remove tabs, with a fixed
 * tag, a localized caption and one fixed inner image.
 */
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;
using SybeMex.Revit.WPFStyles.EventsHandlers.WeakAction;
using System.Text;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc
{
    public class SidingNailingConfigTab : TreeViewTabProviderWithAddRemove
    {
        #region Creation and Load

        /// <summary>
        /// The add and remove actions go straight to the base class, which keeps them as WeakAction
        /// wrappers.
        /// </summary>
        public SidingNailingConfigTab(WeakAction<TreeViewTabProviderWithAddRemove> addTabAction, WeakAction<TreeViewTabProviderWithAddRemove> removeTabAction) : base(addTabAction, removeTabAction)
        {
            base.TAG = "SidingNailingConfigTab";

            base.DisplayName = FramingLocalizationUtils.GetString("globalCaptionSidingNailingConfig","Siding Nailing");

            // Unlike the other tabs here, this one sets a single full PNG path and calls no
            // SetDefaultImages.
            base.TabInnerImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" + @"\Forms\PartConfiguration\Resources\Images\Tabs\CNC\SidingNailing_Tab_2D.png";
        }

        #endregion

        #region Common methods

        public  void RefreshTabImages(AdvancedConfigVM settings)
        {

        }

        #endregion
    }
}
