namespace SybeMex.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model
{
    /// <summary>
    /// A custom join whose new item is a plain join item.
    /// </summary>
    public class CustomConnectionBase : CustomConnectionBaseBase
    {
        protected override void AddNewItem()
        {
            Items.Add(new CustomJoinItemWithType { JoinItemDefinition = new CustomJoinItem() });
        }
    }
}
