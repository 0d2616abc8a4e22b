/*
 * Measures one Revit element according to a stored measure rule, with the document container, rule
 * and dimension type repository supplied once in the constructor and reused on every call. Each
 * call builds a fresh ElementMeasurerGeneric on the container's UI document, gives its dimensioner
 * the dimension type looked up by the rule's type id, and passes the element and rule to it.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;

using SybeMex.Revit.FramingDimensioning.DataAccess.Repositories;



namespace SybeMex.Revit.FramingDimensioning.BusinessLogic.Measure.ElementMeasurers
{
    public class SingleElementMeasurerGeneric : IElementMeasurer<Element>
    {
        #region Fields

        private ElementExtentions.DocumentContainer _docH;

        private Model.Rule.ElementMeasureRule _measurementRule;

        private DimensionTypesRepository _dimensionTypeProvider;

        #endregion

        #region Constructors

        public SingleElementMeasurerGeneric(
            ElementExtentions.DocumentContainer docH,
            Model.Rule.ElementMeasureRule rule,
            DimensionTypesRepository dimensionTypeProvider)
        {
            _docH = docH;

            _measurementRule = rule;

            _dimensionTypeProvider = dimensionTypeProvider;
        }

        #endregion

        #region Methods

        public IEnumerable<Dimension> Measure(Element item)
        {
            IList<Dimension> result = null;

            // A null element skips measuring and returns null rather than an empty sequence, so
            // callers must check for null.
            if (item != null)
            {
                // The nested initializer sets DimensionType on the Dimensioner object the measurer
                // already holds; it does not create a new dimensioner.
                ElementMeasurerGeneric measurer = new ElementMeasurerGeneric(_docH.UiDoc)
                {
                    Dimensioner =
                    {
                        DimensionType = _dimensionTypeProvider.GetDimensionType(_measurementRule.DimensionType.Id)
                    }
                };

                result = measurer.MeasureElement(item, _measurementRule);
            }

            return result;
        }

        #endregion
    }
}
