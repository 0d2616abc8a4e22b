/*
 * Places one dimension between the two end references of an element's straight location line in
 * the active view, shifted sideways by a fixed paper distance. The constructor makes a Dimensioner
 * over the document; setting its DimensionType before measuring picks the dimension type used. The
 * result is a list with one dimension, or an empty list when the rule turns measuring off, there
 * is no active view, or the location is not a straight line.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SybeMex.Revit.FramingDimensioning.BusinessLogic.Model.Enumerations;
using SybeMex.Revit.FramingDimensioning.BusinessLogic.Model.Rule;
using SybeMex.Revit.UnitUtilities.Converters.Model;

namespace SybeMex.Revit.FramingDimensioning.BusinessLogic.Measure.ElementMeasurers
{
    /// <summary>
    /// Measures a line-based element from end to end in the active view, on the side that the rule
    /// names.
    /// </summary>
    public class ElementMeasurerGeneric
    {
        /// <summary>
        /// Distance on paper between the element and its dimension line, in feet.
        /// </summary>
        private const double PaperOffset = 10 / ModelUnitsConverter.MillimetresPerFoot;

        private readonly UIDocument _uiDoc;

        public ElementMeasurerGeneric(UIDocument uiDoc)
        {
            _uiDoc = uiDoc;
            Dimensioner = new Dimensioner(uiDoc.Document);
        }

        public Dimensioner Dimensioner { get; }

        public IList<Dimension> MeasureElement(Element element, ElementMeasureRule rule)
        {
            var result = new List<Dimension>();
            View view = _uiDoc.ActiveView;
            // Curved location lines and elements placed by a point give no dimension.
            if (!rule.Measure || view == null || !(element.Location is LocationCurve location) || !(location.Curve is Line line))
            {
                return result;
            }

            var references = new ReferenceArray();
            references.Append(line.GetEndPointReference(0));
            references.Append(line.GetEndPointReference(1));

            // The cross product lies in the view plane, square to the line: in a plan looking down
            // with ViewDirection (0,0,1), a line running along +X gives +Y, the left side as seen;
            // Right flips it.
            XYZ side = view.ViewDirection.CrossProduct(line.Direction).Normalize();
            if (rule.MeasurementsSide == MeasureSide.Right)
            {
                side = side.Negate();
            }

            // The paper offset times the view scale is the model distance: at scale 50, 10 mm on
            // paper become 500 mm.
            XYZ offset = side * (PaperOffset * view.Scale);
            // The dimension line runs parallel to the element but measures between the element's
            // own end references, so it shows the full length.
            Line dimensionLine = Line.CreateBound(line.GetEndPoint(0) + offset, line.GetEndPoint(1) + offset);
            result.Add(Dimensioner.Create(view, dimensionLine, references));
            return result;
        }
    }
}
