/*
 * Provides the parallel to view plane tab for a tree view settings screen. Its tag is "DimRebars",
 * so the side image becomes "DimRebarsSide.png". RefreshTabImages builds the same file name
 * pattern as the other rebar view plane tabs. It adds codes from the parallel settings, an
 * underscore, then codes from the perpendicular settings. As a result this tab's inner image also
 * depends on the perpendicular options.
 */
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using SybeMex.Revit.FramingExtensions4D;
using Autodesk.Revit.DB.Structure;
using System.Windows;
using SybeMex.CommonControls.UI.DimensioningConfig;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.Repository;
using System.Xml.Serialization;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies.DimensioningConfig;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies
{
    public class RebarParallelTabProvider : TreeViewTabProviderBase
    {

        public RebarParallelTabProvider()
        {
            TAG = "DimRebars";
            DisplayName = "Parallel to View Plane";
            TabOutterImage = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" +
                               @"\Forms\Resources\Images\SM\TabSide" +
                               @"\" + TAG + "Side.png";
        }

        public void RefreshTabImages(SmartAssembliesSettingsVM settings)
        {
            try
            {
                string x = TAG;
                if (settings.RebarSettings.ParallelToViewPlane.DistancesBetweenRebars)
                    x += "HVD";
                
                if (settings.RebarSettings.ParallelToViewPlane.IncludeHostElementFaces)
                    x += "E";
                // The separator is always present. For example, nothing parallel with
                // perpendicular faces gives "DimRebars_E.png".
                x += "_";

                if (settings.RebarSettings.PerpendicularToViewPlane.DistancesBetweenRebars)
                    x += "HVD";

                if (settings.RebarSettings.PerpendicularToViewPlane.IncludeHostElementFaces)
                    x += "E";

                x += ".png";


                // Forward slashes are used in this inner image path. On an exception the catch
                // leaves TabInnerImage as it was.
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
