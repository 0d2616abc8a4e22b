namespace SybeMex.ElementExtentions.StorageClasses
{
    /// <summary>
    /// One entry stored on an element.
    /// </summary>
    public class KeyValue
    {
    }
}
