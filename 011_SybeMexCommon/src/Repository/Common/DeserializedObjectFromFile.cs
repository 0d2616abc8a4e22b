namespace SybeMex.Repository.Common
{
    /// <summary>
    /// A configuration with the file it was read from; an empty path when it lives in memory only.
    /// </summary>
    public class DeserializedObjectFromFile<T>
    {
        public DeserializedObjectFromFile(T item, string path = "")
        {
            Item = item;
            Path = path;
        }

        public T Item { get; set; }

        public string Path { get; }
    }
}
