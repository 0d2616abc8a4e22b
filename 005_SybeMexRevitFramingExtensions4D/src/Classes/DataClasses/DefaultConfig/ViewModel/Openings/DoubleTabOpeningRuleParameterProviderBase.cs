using System.Collections.Generic;

namespace SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.ViewModel.Openings
{
    /// <summary>
    /// A rule tab of an opening that holds tabs of its own: a value of it may be a list of rule
    /// tabs.
    /// </summary>
    public class DoubleTabOpeningRuleParameterProviderBase : RuleParameterExtendedProviderBase
    {
        public DoubleTabOpeningRuleParameterProviderBase(string tag, string groupName, StudType studsType) : base(tag, groupName, studsType)
        {
        }

        public List<RuleParameter> RuleParameters { get; } = new List<RuleParameter>();
    }
}
