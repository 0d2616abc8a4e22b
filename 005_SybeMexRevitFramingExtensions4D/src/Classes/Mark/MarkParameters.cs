using Autodesk.Revit.DB;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Mark
{
    /// <summary>
    /// The mark values written onto a framing element: its mark and its wood grade.
    /// </summary>
    public class MarkParameters
    {
        public string Mark { get; set; } = "";

        public string WoodGrade { get; set; } = "";

        /// <summary>
        /// Writes the mark, and with applyFmWoodGrade the wood grade, onto the element.
        /// </summary>
        public void Apply(Element element, bool applyFmWoodGrade = false)
        {
            FramingParameterUtils.SetParameterValue(element, "Mark", Mark);
            if (applyFmWoodGrade)
            {
                FramingParameterUtils.SetParameterValue(element, "Wood Grade", WoodGrade);
            }
        }
    }
}
