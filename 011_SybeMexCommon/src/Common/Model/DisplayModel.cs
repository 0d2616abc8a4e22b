namespace SybeMex.Common.Model
{
    /// <summary>
    /// An item shown to the user by name and kept by id.
    /// </summary>
    public class DisplayModel
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
