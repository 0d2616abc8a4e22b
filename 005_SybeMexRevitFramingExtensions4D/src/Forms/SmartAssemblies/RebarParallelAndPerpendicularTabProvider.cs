/*
 * Provides the common dimensioning in view tab. Its inner image reflects both the parallel and the
 * perpendicular rebar settings. RefreshTabImages builds a file name that starts with "DimRebars".
 * It adds "HVD" and "E" for the parallel options, then an underscore, then the same two codes for
 * the perpendicular options. The side image is the shared "DimRebarsSide.png" and is not derived
 * from the tag.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Windows;
using SybeMex.CommonControls.UI.DimensioningConfig;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.Repository;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies.DimensioningConfig;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies
{
  public class RebarParallelAndPerpendicularTabProvider : TreeViewTabProviderBase
    {
        public RebarParallelAndPerpendicularTabProvider()
        {
            TAG = "RebarParallelAndPerpendicular";
            DisplayName = "Common Dimensioning In View";
            TabOutterImage = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" +
                               @"\Forms\Resources\Images\SM\TabSide" +
                               @"\DimRebarsSide.png";
        }

        public void RefreshTabImages(SmartAssembliesSettingsVM settings)
        {
            try
            {
                string x = "DimRebars";
                if (settings.RebarSettings.ParallelToViewPlane.DistancesBetweenRebars)
                    x += "HVD";
                
                if (settings.RebarSettings.ParallelToViewPlane.IncludeHostElementFaces)
                    x += "E";
                // The underscore is always added, so the two halves stay apart even when one is
                // empty. For example, parallel distances and faces with nothing perpendicular
                // gives "DimRebarsHVDE_.png".
                x += "_";

                if (settings.RebarSettings.PerpendicularToViewPlane.DistancesBetweenRebars)
                    x += "HVD";

                if (settings.RebarSettings.PerpendicularToViewPlane.IncludeHostElementFaces)
                    x += "E";

                x += ".png";




                // This path uses forward slashes, unlike the side image path. Any exception leaves
                // TabInnerImage unchanged.
                TabInnerImage = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" +
                                @"/Forms/Resources/Images/SM/Tabs" +
                                @"/" + x;
            }
            catch
            {
            }
        }


    }
}
