/*
 * Holds a Revit dimension together with the independent tag that goes with it, both set by the
 * constructor and replaceable later through their properties.
 */
using Autodesk.Revit.DB;

using SybeMex.Utilities;



namespace SybeMex.Revit.FramingDimensioning.BusinessLogic.Measure.ElementMeasurers
{
    public class DimensionAndTag
    {
        #region Properties

        public Dimension Dimension { get; set; }

        public IndependentTag Tag { get; set; }

        #endregion

        #region Constructor

        public DimensionAndTag(Dimension dimension, IndependentTag tag)
        {
            Dimension = dimension;
            Tag = tag;
        }

        #endregion
    }
}
