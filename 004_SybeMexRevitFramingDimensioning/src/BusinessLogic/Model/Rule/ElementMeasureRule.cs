namespace SybeMex.Revit.FramingDimensioning.BusinessLogic.Model.Rule
{
    /// <summary>
    /// How one element is measured.
    /// </summary>
    public class ElementMeasureRule : MeasurementDetailsBase
    {
    }
}
