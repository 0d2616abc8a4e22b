/*
 * Provides the parallel bar sets tab for a tree view settings screen. The constructor sets the
 * tag, the display name and a side image named after the tag, "DimRebarsParallelSetSide.png".
 * RefreshTabImages reads the parallel bar sets in view settings. It appends "HVD" when distances
 * between rebars are on and "E" when host element faces are included.
 */
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using SybeMex.Revit.FramingExtensions4D;
using Autodesk.Revit.DB.Structure;
using System.Windows;
using SybeMex.CommonControls.UI.DimensioningConfig;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.Repository;
using SybeMex.CollectionExtensions;
using SybeMex.WorkshopDrawings;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies.DimensioningConfig;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies
{
  public class RebarParallelBarSetsInViewTabProvider : TreeViewTabProviderBase
    {
        public RebarParallelBarSetsInViewTabProvider()
        {
            TAG = "DimRebarsParallelSet";
            DisplayName = "Parallel Bar Sets";
            TabOutterImage = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" +
                               @"\Forms\Resources\Images\SM\TabSide" +
                               @"\" + TAG+ "Side.png";
        }


        public void RefreshTabImages(SmartAssembliesSettingsVM settings)
        {
            try
            {
                string x = TAG;

                // For example, both options on gives "DimRebarsParallelSetHVDE.png", and both off
                // gives "DimRebarsParallelSet.png".
                if (settings.RebarSettings.ParallelBarSetsInView.DistancesBetweenRebars)
                    x += "HVD";

                if (settings.RebarSettings.ParallelBarSetsInView.IncludeHostElementFaces)
                    x += "E";

                x += ".png";

                
                // If the settings chain throws, the exception is swallowed and the previous inner
                // image is kept.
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
