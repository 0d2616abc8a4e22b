using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.ViewModel;
using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.Revit.FramingExtensions4D.Forms.TAB.LIST
{
    /// <summary>
    /// A node of the framing configuration tree: its caption, icon and visibility, and the rule
    /// tabs shown when it is chosen. The tag names the node whatever its caption.
    /// </summary>
    public class NameIRuleParameterProviderExtended
    {
        public NameIRuleParameterProviderExtended(string tag)
        {
            TAG = tag;
            Name = tag;
        }

        public string TAG { get; }

        public string Name { get; set; }

        public string ImageResourceName { get; set; }

        public bool IsVisible { get; set; } = true;

        public ObservableCollectionEx<IRuleParameterExtendedProvider> RuleParamProvider { get; set; } = new ObservableCollectionEx<IRuleParameterExtendedProvider>();
    }
}
