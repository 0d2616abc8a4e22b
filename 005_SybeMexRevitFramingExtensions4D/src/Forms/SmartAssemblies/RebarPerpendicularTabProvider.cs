/*
 * Provides the perpendicular to view plane tab for a tree view settings screen. The side image is
 * the shared "DimRebarsSide.png" rather than one built from the tag "RebarPerpendicular".
 * RefreshTabImages starts from the fixed prefix "DimRebars". It appends "HVD" and "E" for the
 * parallel settings, an underscore, then the same codes for the perpendicular settings.
 */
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
  public class RebarPerpendicularTabProvider : TreeViewTabProviderBase
    {
        public RebarPerpendicularTabProvider()
        {
            TAG = "RebarPerpendicular";
            DisplayName = "Perpendicular to View Plane";
            TabOutterImage = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" +
                               @"\Forms\Resources\Images\SM\TabSide" +
                               @"\DimRebars" + "Side.png";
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
                // For example, parallel distances only, plus perpendicular distances and faces,
                // gives "DimRebarsHVD_HVDE.png".
                x += "_";

                if (settings.RebarSettings.PerpendicularToViewPlane.DistancesBetweenRebars)
                    x += "HVD";

                if (settings.RebarSettings.PerpendicularToViewPlane.IncludeHostElementFaces)
                    x += "E";

                x += ".png";


                // The path uses backslashes here. Any exception is swallowed and the inner image
                // is left unchanged.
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
