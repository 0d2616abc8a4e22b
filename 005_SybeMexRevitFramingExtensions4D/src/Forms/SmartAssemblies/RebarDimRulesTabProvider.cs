/*
 * Provides the dimensioning rules tab for a tree view settings screen. The constructor sets the
 * tag, display name and side image, and the side image path is built from the tag.
 * RefreshTabImages picks the inner image from the current common dimensioning settings. It adds a
 * code for the positioning rule and then "E" when a maximum distance is in use.
 */
using Autodesk.Revit.DB;
using SybeMex.Revit.FramingExtensions4D;
using Autodesk.Revit.DB.Structure;
using System.Windows;
using SybeMex.CommonControls.UI.DimensioningConfig;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.Repository;
using SybeMex.WorkshopDrawings;
using System.Xml.Serialization;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies.DimensioningConfig;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies
{
  public class RebarDimRulesTabProvider : TreeViewTabProviderBase
    {
        public RebarDimRulesTabProvider()
        {
            TAG = "DimRebarsRules";
            DisplayName = "Dimensioning Rules";
            // This resolves to the pack resource "DimRebarsRulesSide.png" in the TabSide folder.
            TabOutterImage = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" +
                               @"\Forms\Resources\Images\SM\TabSide" +
                               @"\" + TAG + "Side.png";
        }

        public void RefreshTabImages(SmartAssembliesSettingsVM settings)
        {
            try
            {
                string x = TAG;

                // Only the BottomRight, NoRule and TopLeftRule values add a suffix. Any other rule
                // leaves the base name "DimRebarsRules".
                if (settings.RebarSettings.CommonDimensioningInView.PositioningRule == RebarDimensionPositioningRules.BottomRight)
                    x += "BR";
                
                if (settings.RebarSettings.CommonDimensioningInView.PositioningRule == RebarDimensionPositioningRules.NoRule)
                    x += "NL";

                if (settings.RebarSettings.CommonDimensioningInView.PositioningRule == RebarDimensionPositioningRules.TopLeftRule)
                    x += "TL";

        
                // For example, BottomRight with UseMaxDistance gives "DimRebarsRulesBRE.png", and
                // TopLeftRule without it gives "DimRebarsRulesTL.png".
                if (settings.RebarSettings.CommonDimensioningInView.UseMaxDistance)
                    x += "E";

                x += ".png";


                // If any settings link in the chain throws, for instance a null, the catch
                // swallows it and TabInnerImage keeps its previous value.
                TabInnerImage = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" +
                                @"\Forms\Resources\Images\SM\Tabs" +
                                @"\" + x;
            }
            catch
            {
            }
        }


    }
}
