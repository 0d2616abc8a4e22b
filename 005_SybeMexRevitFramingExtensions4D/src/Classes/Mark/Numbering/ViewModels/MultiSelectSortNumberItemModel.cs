namespace SybeMex.Revit.FramingExtensions4D.Classes.Mark.Numbering.ViewModels
{
    /// <summary>
    /// What a numbering step does.
    /// </summary>
    public enum SortAndNumberingType
    {
        SortElementsByPosition,
        NumberElements,
        SortStrConnectionsByMark
    }

    /// <summary>
    /// One chosen step of a numbering run.
    /// </summary>
    public class MultiSelectSortNumberItemModel
    {
        public SortAndNumberingType Item { get; set; }
    }
}
