namespace SybeMex.Revit.FramingExtensions4D.Forms.MarkupExtensions.MultilangEnumerationExtension
{
    /// <summary>
    /// One enum member offered in a list.
    /// </summary>
    public class EnumerationMember
    {
        public object Value { get; set; }
    }
}
