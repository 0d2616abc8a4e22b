namespace SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.ViewModel.Noggings
{
    /// <summary>
    /// A rule tab of one block of noggings; blocks are told apart by their number.
    /// </summary>
    public class NoggingBlockVm : RuleParameterExtendedProviderBase
    {
        public NoggingBlockVm(string tag, string groupName, StudType studsType, int index) : base(tag, groupName, studsType)
        {
            Index = index;
        }

        /// <summary>
        /// The block's place among the blocks, from 0.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// The number that follows a block's caption: " 1" for the first block.
        /// </summary>
        public string GetIndexString()
        {
            return " " + (Index + 1);
        }
    }
}
