namespace SybeMex.Revit.ReinforcementTools.View
{
    /// <summary>
    /// One property met while walking a view model's graph: its depth, name and value.
    /// </summary>
    public class ObjectProperty
    {
        public int Level { get; set; }

        public string Name { get; set; }

        public object Value { get; set; }
    }
}
