using SybeMex.Revit.FramingExtensions4D.Classes.Mark;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Roof.HipValley.Mark
{
    /// <summary>
    /// The kinds of beams that a hip or valley is framed with.
    /// </summary>
    public enum RoofBeamType
    {
        Hip,
        Valley
    }

    /// <summary>
    /// The mark values of one kind of roof beam.
    /// </summary>
    public class RoofBeamMarkParametersWithFramingLayer : MarkParametersWithFramingLayer
    {
        public RoofBeamType RoofBeam { get; set; }
    }
}
