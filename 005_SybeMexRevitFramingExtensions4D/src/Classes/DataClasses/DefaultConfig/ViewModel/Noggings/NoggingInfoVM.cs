namespace SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.ViewModel.Noggings
{
    /// <summary>
    /// A rule tab of one row of noggings; rows are told apart by Roman numerals.
    /// </summary>
    public class NoggingInfoVM : RuleParameterExtendedProviderBase
    {
        public NoggingInfoVM(string tag, string groupName, StudType studsType, int index) : base(tag, groupName, studsType)
        {
            Index = index;
        }

        /// <summary>
        /// The row's place among the rows, from 0.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// The numeral that follows a row's caption: " I" for the first row, " IV" for the fourth.
        /// </summary>
        public string GetRomanNumberFromIndex(int index)
        {
            int number = index + 1;
            string roman = "";
            int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
            string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
            for (int i = 0; i < values.Length; i++)
            {
                for (; number >= values[i]; number -= values[i])
                {
                    roman += numerals[i];
                }
            }

            return " " + roman;
        }
    }
}
