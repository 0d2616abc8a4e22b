namespace SybeMex.ElementExtentions.StorageClasses
{
    /// <summary>
    /// One entry stored on an element: a key and its text.
    /// </summary>
    public class KeyValue
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
