namespace Ac.Revit.Framing4D.ViewModels
{
    /// <summary>
    /// Where elements lie in a view, seen from the viewer.
    /// </summary>
    public enum DimensionElementsInViewPosition
    {
        Front,
        Back,
        Sides
    }
}
