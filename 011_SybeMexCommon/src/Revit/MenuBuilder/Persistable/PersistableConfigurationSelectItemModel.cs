namespace SybeMex.Revit.MenuBuilder.Persistable
{
    /// <summary>
    /// One entry of a kept choice list.
    /// </summary>
    public class PersistableConfigurationSelectItemModel
    {
    }
}
