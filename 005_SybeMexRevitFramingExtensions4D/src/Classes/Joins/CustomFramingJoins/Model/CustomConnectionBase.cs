namespace SybeMex.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model
{
    /// <summary>
    /// A custom join whose new item is a plain join item.
    /// </summary>
    public class CustomConnectionBase : CustomConnectionBaseBase
    {
        /// <summary>
        /// The join's definition: its items, each with its element type.
        /// </summary>
        public CustomConnectionBaseBase Definition => this;

        protected override void AddNewItem()
        {
            Items.Add(new CustomJoinItemWithType { JoinItemDefinition = new CustomJoinItem() });
        }
    }
}
