using Autodesk.Revit.DB.Structure;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;
using Autodesk.Revit.DB;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Mark
{
    /// <summary>
    /// Mark values that also carry the framing name and framing layer written onto a framing
    /// element.
    /// </summary>
    public class MarkParametersWithFramingLayer : MarkParameters
    {
        public string Framing { get; set; }
        public string FramingLayer { get; set; } = "";

        public MarkParametersWithFramingLayer()
        {
     
        }
     
        
        /// <summary>
        ///     Appies the mark parameter values to the element
        /// </summary>
        /// <param name="element">Framing Element</param>
        /// <param name="applyFmWoodGrade">Should the grade be applied</param>
        public void Apply(Element element, bool applyFmWoodGrade = false)
        {
                // Framing and Framing Layer are written before the base mark values; an empty
                // FramingLayer is still written, so an existing layer value on the element is
                // overwritten.
                FramingParameterUtils.SetParameterValue(element, "Framing", Framing);

                FramingParameterUtils.SetParameterValue(element, "Framing Layer", FramingLayer);

                base.Apply(element, applyFmWoodGrade);
           
          
        }
      

    }
}
