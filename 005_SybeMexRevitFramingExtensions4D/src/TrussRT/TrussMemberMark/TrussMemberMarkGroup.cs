/*
 * Keeps truss mark parameter entries in one list that starts empty, so callers can add without a
 * null check.
 */
using System.Collections.Generic;

namespace SybeMex.Revit.FramingExtensions4D.TrussRT.TrussMemberMark {
    public class TrussMemberMarkGroup {
        public List<TrussMarkParametersWithFramingLayer> MemberMarkParameters { get; set; }
            = new List<TrussMarkParametersWithFramingLayer>();
    }    
}
