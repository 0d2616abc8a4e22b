using System.Linq;
using Autodesk.Revit.DB;
using SybeMex.Geometry;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Utilities;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors
{
    /// <summary>
    /// A column's section: the family's section (the first constructor) or the instance's section
    /// cut at a parameter along the column (the second). A section with arcs, or with more sides
    /// than an L or T has, all of one length (a circle drawn with chords), is Round; four sides
    /// square to each other are a Rect; any other section is Undefined. Neither has flanges or a
    /// web, so those sizes stay 0.
    /// </summary>
    public class ColumnDataCollector : FamilyDataCollector
    {
        public SectionShape SectionType { get; }

        public double FlangeWidth { get; }

        public double FlangeWidth2 { get; }

        public double FlangeHeight { get; }

        public double FlangeHeight2 { get; }

        public double WebWidth { get; }

        public double WebHeight { get; }

        public double WebHeight2 { get; }

        public ColumnDataCollector(Element element, bool noInserts = false) : base(element, noInserts)
        {
            SectionType = GetSectionType(_familySectionNoChamfer);
        }

        public ColumnDataCollector(Element element, double param, bool noInserts = false) : base(element, param, noInserts)
        {
            SectionType = GetSectionType(_instanceSectionNoChamfer);
        }

        private static SectionShape GetSectionType(CurveLoop section)
        {
            var sides = section.ToList();
            if (sides.Exists(x => x is Arc) || sides.Count > 8 && sides.TrueForAll(x => x.Length.IsDoublesEqual(sides[0].Length)))
                return SectionShape.Round;

            if (sides.Count == 4 && Enumerable.Range(0, 4)
                    .All(i => sides[i].GetVectorOfCurve().DotProduct(sides[(i + 1) % 4].GetVectorOfCurve()).IsZero()))
                return SectionShape.Rect;

            return SectionShape.Undefined;
        }
    }
}
