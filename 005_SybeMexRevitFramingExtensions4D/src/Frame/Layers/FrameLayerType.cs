namespace SybeMex.Revit.FramingExtensions4D.Frame.Layers
{
    /// <summary>
    /// The kind of a framed wall's layer.
    /// </summary>
    public enum FrameLayerType
    {
        Frame,
        Sheathing,
        Siding
    }
}
