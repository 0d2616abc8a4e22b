/*
 * Provides the single bar dimensioning tab for a tree view settings screen. The constructor sets a
 * fixed side image, "DimRebarsSingleSide.png", which does not come from the tag "RebarSingle".
 * RefreshTabImages reads the single bar in view settings. It adds up to three codes to the base
 * name "DimRebarsSingle" in a fixed order.
 */
using System;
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
  public class RebarSingleBarInViewTabProvider : TreeViewTabProviderBase
    {
        public RebarSingleBarInViewTabProvider()
        {
            TAG = "RebarSingle";
            DisplayName = "Put Dimensions for Single Bars";
            TabOutterImage = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" +
                               @"\Forms\Resources\Images\SM\TabSide" +
                               @"\DimRebarsSingleSide.png";
        }

        public void RefreshTabImages(SmartAssembliesSettingsVM settings)
        {
            try
            {
                string x = "DimRebarsSingle";

                // The suffix order matters for the resource name. Distances add "HVD", placing
                // dimensions on straight bars outside host faces adds "_P", and including host
                // faces adds "I". With all three on the name is "DimRebarsSingleHVD_PI.png", and
                // with faces only it is "DimRebarsSingleI.png".
                if (settings.RebarSettings.SingleBarInView.DistancesBetweenRebars)
                    x += "HVD";

                if (settings.RebarSettings.SingleBarInView.PutDimensionOnStraigthBarOutsideHostFaces)
                    x += "_P";

                if (settings.RebarSettings.SingleBarInView.IncludeHostElementFaces)
                    x += "I";

                x += ".png";

                // A failure in the settings chain is swallowed, so the tab keeps its previous
                // inner image.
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
