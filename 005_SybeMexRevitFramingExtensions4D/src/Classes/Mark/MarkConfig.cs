using System.Collections.Generic;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Mark
{
    /// <summary>
    /// The mark values of a frame's members, one entry per kind of stud.
    /// </summary>
    public class MarkConfig
    {
        public List<MarkParametersWithFramingLayer> StudsMarkParameters { get; set; } = new List<MarkParametersWithFramingLayer>();
    }
}
