/*
 * Defines a tab type whose display name and tag are both set when it is constructed.
 */
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs;

namespace SybeMex.Revit.ReinforcementTools.View {
  public class TreeWindowTabs : MouseMoveChangeImageTabBase {
    public TreeWindowTabs(string displayName, string tag) {
      TAG = tag;
      DisplayName = displayName;
    }
  }
}
