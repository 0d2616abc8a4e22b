/*
 * Provides the general dimensioning tab for a tree view settings screen. Both tab images are fixed
 * pack resource paths set in the constructor. The tag "RebarReinforcementCategories" is not used
 * to build either image name.
 */
using Autodesk.Revit.DB;
using SybeMex.Revit.FramingExtensions4D;
using Autodesk.Revit.DB.Structure;
using System.Xml.Serialization;

using SybeMex.Repository;
using System.Windows;
using SybeMex.CommonControls.UI.DimensioningConfig;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies.DimensioningConfig;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies
{
  public class RebarDimensionCategoriesTabProvider : TreeViewTabProviderBase
    {
        public RebarDimensionCategoriesTabProvider()
        {
            TAG = "RebarReinforcementCategories";
            DisplayName = "Dimensioning";
            TabOutterImage = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" +
                               @"\Forms\Resources\Images\SM\TabSide" +
                               @"\DimensioningSide.png";
            TabInnerImage = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" +
                               @"\Forms\Resources\Images\SM\Tabs" +
                               @"\Dimensioning.png";
        }

        /// <summary>
        /// Does nothing, so the inner image stays "Dimensioning.png" whatever the settings are.
        /// </summary>
        public void RefreshTabImages(SmartAssembliesSettingsVM settings)
        {}

    }
}
