using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools
{
    /// <summary>
    /// Joins the segments of perimeter stirrups, built as separate lists per segment kind, into one
    /// curve list per stirrup.
    /// </summary>
    public static class ListCombinator
    {
        /// <summary>
        /// U stirrup k: leg k, cross segment k, returning leg k.
        /// </summary>
        public static List<List<Curve>> GetPerimeterOriginalUCurves(List<Curve> legs, List<Curve> crossSegments, List<Curve> returningLegs) =>
            Combine(legs, crossSegments, returningLegs);

        /// <summary>
        /// O stirrup k: start segment k, cross segment k, returning segment k, closing segment k.
        /// </summary>
        public static List<List<Curve>> GetPerimeterOriginalOCurves(List<Curve> startSegments, List<Curve> crossSegments,
            List<Curve> returningSegments, List<Curve> closingSegments) =>
            Combine(startSegments, crossSegments, returningSegments, closingSegments);

        private static List<List<Curve>> Combine(params List<Curve>[] segments)
        {
            var stirrups = new List<List<Curve>>();
            for (int k = 0; k < segments[0].Count; k++)
            {
                var stirrup = new List<Curve>();
                foreach (List<Curve> kind in segments)
                {
                    stirrup.Add(kind[k]);
                }

                stirrups.Add(stirrup);
            }

            return stirrups;
        }
    }
}
