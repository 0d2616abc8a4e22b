/*
 * Pairs a plate's connection block with extra plate settings, and reads common type info from the
 * first item of that block's definition.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig;
using SybeMex.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model;
using SybeMex.Revit.WPFStyles.ObservableCollections;
using System.Linq;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Framing.Update.TopBottomPlates.Model {
  public class PlateSettings {
    public CustomConnectionBase Block { get; set; }
    /// <summary>
    /// Starts as a fresh instance, so it is non-null unless a caller assigns null.
    /// </summary>
    public PlateAdditionalSettings Settings { get; set; } = new PlateAdditionalSettings();
    
    public CommonTypeInfoBase GetFirstCommonTypeInfoBase() {
      // Gives null if any link in the chain is null or Items is empty; later items are ignored.
      return Block?.Definition?.Items?.FirstOrDefault()?.TypeDefinition?.ToCommonTypeInfoBase();
    }


  }
  
  
}
