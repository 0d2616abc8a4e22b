/*
 * Provides the tag settings tab for a tree view settings screen. It sets a tag, a display name and
 * a side image that reuses "OpeningsSide.png". No inner image is assigned here.
 */
using Autodesk.Revit.DB;
using SybeMex.Revit.FramingExtensions4D;
using Autodesk.Revit.DB.Structure;

using SybeMex.Repository;
using SybeMex.CommonControls.UI.DimensioningConfig;


using System.Windows;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.Utilities;
using SybeMex.Revit.FramingExtensions4D.Classes.WorkShop;
using SybeMex.Revit.FramingExtensions4D.Classes.WorkShop.VM;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies.DimensioningConfig;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies
{
  public class TagSettingsTabProvider : TreeViewTabProviderBase
  {
    public TagSettingsTabProvider()
    {
    TAG = "TagSettingsTabProvider";
    DisplayName = "Tag Settings";
    TabOutterImage = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component" +
                     @"\Forms\Resources\Images\SM\TabSide" +
                     @"\OpeningsSide.png";
    }

    /// <summary>
    /// Left empty, so settings changes never alter this tab's images.
    /// </summary>
    public void RefreshTabImages(SmartAssembliesSettingsVM settings)
    {

    }
  }

}
