namespace SybeMex.Revit.FramingExtensions4D
{
    public static class Constants
    {
        /// <summary>
        /// The names that the numbering windows' configurations are kept under.
        /// </summary>
        public const string AcD21SortAndNumberingWindowConfiguration = "AcD21SortAndNumberingWindowConfiguration";

        public const string AcD21SortElementsBySortMarkConfiguration = "AcD21SortElementsBySortMarkConfiguration";
    }
}
