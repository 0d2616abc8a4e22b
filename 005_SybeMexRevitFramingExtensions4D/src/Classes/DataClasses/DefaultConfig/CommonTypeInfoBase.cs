namespace SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig
{
    /// <summary>
    /// The element type that a framing member is made of, as the framing tools read it: by name
    /// and unique id, with the depth it is chosen for.
    /// </summary>
    public class CommonTypeInfoBase
    {
        public string TypeName { get; set; }

        public string TypeUID { get; set; }

        public double Depth { get; set; }
    }

    /// <summary>
    /// The options of a top or bottom plate beyond its join.
    /// </summary>
    public class PlateAdditionalSettings
    {
    }
}
