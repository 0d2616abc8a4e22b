using Autodesk.Revit.DB;

namespace SybeMex.Revit.FramingDimensioning.BusinessLogic.Measure.ElementMeasurers
{
    /// <summary>
    /// Places dimensions of one dimension type in a view.
    /// </summary>
    public class Dimensioner
    {
        private readonly Document _doc;

        public Dimensioner(Document doc)
        {
            _doc = doc;
        }

        /// <summary>
        /// Null places the document's default dimension type.
        /// </summary>
        public DimensionType DimensionType { get; set; }

        public Dimension Create(View view, Line line, ReferenceArray references)
        {
            return DimensionType == null
                ? _doc.Create.NewDimension(view, line, references)
                : _doc.Create.NewDimension(view, line, references, DimensionType);
        }
    }
}
