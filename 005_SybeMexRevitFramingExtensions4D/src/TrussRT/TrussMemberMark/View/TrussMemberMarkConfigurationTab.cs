/*
 * Defines a configuration tab for truss member marks on top of MouseMoveChangeImageTabBase.
 */
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs;

namespace SybeMex.Revit.FramingExtensions4D.TrussRT.TrussMemberMark.View {
    public class TrussMemberMarkConfigurationTab : MouseMoveChangeImageTabBase {
        
        public TrussMemberMarkConfigurationTab(string displayName) {
            // TAG is fixed for every instance, while the shown name comes from the caller.
            TAG = "TrussMemberMarkConfigurationTab";
            DisplayName = displayName;
        }
    }   
}
