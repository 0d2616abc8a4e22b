namespace SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.ViewModel
{
    /// <summary>
    /// A rule tab of the framing configuration tree: the members of one role, under a caption
    /// that the tree names after that role, or after its group when the role has no name.
    /// </summary>
    public interface IRuleParameterExtendedProvider
    {
        string TAG { get; }

        string DisplayName { get; set; }

        string GroupName { get; }

        StudType StudsType { get; }
    }

    /// <summary>
    /// A rule tab with its tag, group and role given when it is made.
    /// </summary>
    public abstract class RuleParameterExtendedProviderBase : IRuleParameterExtendedProvider
    {
        protected RuleParameterExtendedProviderBase(string tag, string groupName, StudType studsType)
        {
            TAG = tag;
            GroupName = groupName;
            StudsType = studsType;
        }

        public string TAG { get; }

        public string DisplayName { get; set; }

        public string GroupName { get; }

        public StudType StudsType { get; }
    }

    /// <summary>
    /// One value of a rule tab.
    /// </summary>
    public class RuleParameter
    {
        public object ValueObject { get; set; }
    }
}
