namespace SybeMex.Revit.FramingDimensioning.BusinessLogic.Measure.Enums
{
    /// <summary>
    /// Whether a measurement follows a level element or a sloped structural framing.
    /// </summary>
    public enum MeasurementCategory
    {
        Level,
        Sloped
    }
}
