using SybeMex.Revit.FramingExtensions4D.Classes.Mark;

namespace SybeMex.Revit.FramingExtensions4D.TrussRT.TrussMemberMark
{
    /// <summary>
    /// The mark values of a truss's members on one framing layer.
    /// </summary>
    public class TrussMarkParametersWithFramingLayer : MarkParametersWithFramingLayer
    {
    }
}
