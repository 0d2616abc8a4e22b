namespace SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.AdditionalElement
{
    /// <summary>
    /// How an additional horizontal element joins the frame: as a member of it, or as an element
    /// outside it.
    /// </summary>
    public enum AdditionalHorizontalElementType
    {
        AddedToFrame,
        AddedAsExternalElement
    }
}
