namespace SybeMex.Revit.FramingDimensioning.BusinessLogic.Model.Enumerations
{
    /// <summary>
    /// The side of the measured element that its dimensions go to.
    /// </summary>
    public enum MeasureSide
    {
        Left,
        Right
    }
}
