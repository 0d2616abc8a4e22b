namespace SybeMex.Revit.FramingExtensions4D.Forms.MarkupExtensions.MultilangEnumerationExtensionOrdered
{
    /// <summary>
    /// One enum member offered in an ordered list.
    /// </summary>
    public class EnumerationMember
    {
        public object Value { get; set; }
    }
}
