namespace SybeMex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig
{
    /// <summary>
    /// The kinds of elements that the machines mark, each with a marking tab of its own.
    /// </summary>
    public enum MarkingUiCategory
    {
        Studs,
        Plates,
        CltPanels,
        Module,
        Details
    }
}
