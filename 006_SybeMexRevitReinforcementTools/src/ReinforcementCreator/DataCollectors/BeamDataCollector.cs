/*
 * Classifies a beam family's cross-section as a rectangle, one of four L orientations or one of
 * eight T variants, then reads flange and web dimensions from it. It works from the inherited
 * chamfer-free section curves. The constructor must set BeamType before GetBeamParametersByType
 * runs, because the latter uses it to choose which curve indices to read. Both steps copy the
 * inherited curve list and rotate the copy with SortSectionByWidthOrHeightCurve. Curve indices
 * therefore count from the curve whose length matches Width, or Height if none does.
 */
using SybeMex.Geometry;
using SybeMex.GeometryAnalyzer.ClipperLib;
using SybeMex.Revit.ReinforcementTools.Enums;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using SybeMex.Utilities;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors
{
    public class BeamDataCollector : FamilyDataCollector
    {
        public SectionShape BeamType { get; }

        public BeamDataCollector(Element element) : base(element, false)
        {
            BeamType = GetBeamFamilySectionType();
            GetBeamParametersByType();
        }

        /// <summary>
        /// Returns Undefined when none of the three count patterns match. This includes a six-curve
        /// section whose single clipper path lacks four points, or that has no curve of Width
        /// length.
        /// </summary>
        private SectionShape GetBeamFamilySectionType()
        {
            // ToList makes a copy, so the sort below never reorders the inherited list.
            List<Curve> familySection = _familySectionNoChamfer.ToList();
            // Clipper works on integer IntPoint coordinates, so scaling keeps fractional
            // precision. Both calls below receive the same factor.
            int factor = 1000000; // increase size of section before clipper solution.

            
            List<List<IntPoint>> clipperSolution = GetFamilyClipperSolution(familySection, factor);
            List<CurveLoop> allSectionLoops = GetLoopsByClipperSolution(clipperSolution, factor);
            // Only the T branch requires this. All length matches here go through IsDoublesEqual
            // rather than exact equality.
            bool containsWidthOrHeight = familySection.Exists(x => x.Length.IsDoublesEqual(Width) || x.Length.IsDoublesEqual(Height));

            Curve widthCurveExist = familySection.FirstOrDefault(x => x.Length.IsDoublesEqual(Width));
            Curve heightCurveExist = familySection.FirstOrDefault(x => x.Length.IsDoublesEqual(Height));

            // Afterwards familySection[0] is the width curve, or the height curve if there is no
            // width curve. For example, six curves with the width curve at index 2 become c2, c3,
            // c4, c5, c0, c1, keeping their cyclic order.
            SortSectionByWidthOrHeightCurve(familySection);


            // Only start points are sampled. Their Y and Z extremes show on which side of the
            // section the width and height curves lie.
            List<double> valuesCurveI = new List<double>();
            List<double> valuesCurveJ = new List<double>();
            foreach (var item in familySection)
            {
                valuesCurveI.Add(item.GetEndPoint(0).Y);
                valuesCurveJ.Add(item.GetEndPoint(0).Z);
            }
            // isLeft means the width curve's midpoint sits at the lowest Z, and isInvert means it
            // sits at the highest. Both are false when no width curve exists.
            bool isLeft = widthCurveExist != null && widthCurveExist.GetMiddlePointOfCurve().Z.IsDoublesEqual(valuesCurveJ.Min());
            bool isInvert = widthCurveExist != null && widthCurveExist.GetMiddlePointOfCurve().Z.IsDoublesEqual(valuesCurveJ.Max());
            // is90Degree means the height curve's midpoint sits at the largest Y.
            bool is90Degree = heightCurveExist != null && heightCurveExist.GetMiddlePointOfCurve().Y.IsDoublesEqual(valuesCurveI.Max());

            SectionShape sectionShapeResult = SectionShape.Undefined;


            // A plain rectangle yields no clipper paths and exactly four edges.
            if (clipperSolution.Count == 0 && familySection.Count == 4)
            {
                sectionShapeResult = SectionShape.Rect;
            }
            else if (clipperSolution.Count == 1 && familySection.Count == 6)
            {
                // After rotation, familySection[1] is the edge that follows the width curve. If it
                // matches Height the shape is a Right variant, otherwise a Left one, and isLeft
                // then picks the base or the 180 variant.
                if (clipperSolution[0].Count == 4 && widthCurveExist != null)
                {
                    if (familySection[1].Length.IsDoublesEqual(Height) && isLeft)
                        sectionShapeResult = SectionShape.LRight;
                    else if (familySection[1].Length.IsDoublesEqual(Height) && !isLeft)
                        sectionShapeResult = SectionShape.LRight180;
                    else if (isLeft)
                        sectionShapeResult = SectionShape.LLeft;
                    else
                        sectionShapeResult = SectionShape.LLeft180;
                }
            }
            else if (clipperSolution.Count == 2 && familySection.Count == 8 &&
                     clipperSolution[0].Count == 4 && clipperSolution[1].Count == 4 &&
                     allSectionLoops.Count == 2 && containsWidthOrHeight)
            {
                // Symmetry is decided by comparing the total lengths of the two loops; equal
                // lengths give a Sym variant.
                bool isSym = allSectionLoops[0].GetExactLength().IsDoublesEqual(allSectionLoops[1].GetExactLength());
                if (isSym)
                {
                    // Orientation is checked in the order isLeft, isInvert, is90Degree, with the
                    // non-inverted 90 variant as the fallback when none holds.
                    if (isLeft)
                        sectionShapeResult = SectionShape.TInvertSym;
                    else if (isInvert)
                        sectionShapeResult = SectionShape.TSym;
                    else if (is90Degree)
                        sectionShapeResult = SectionShape.TInvertSym90;
                    else
                        sectionShapeResult = SectionShape.TSym90;
                }
                else
                {
                    if (isLeft)
                        sectionShapeResult = SectionShape.TInvertNonSym;
                    else if (isInvert)
                        sectionShapeResult = SectionShape.TNonSym;
                    else if (is90Degree)
                        sectionShapeResult = SectionShape.TInvertNonSym90;
                    else
                        sectionShapeResult = SectionShape.TNonSym90;
                }
            }

            return sectionShapeResult;
        }

        public double FlangeWidth { get; set; }

        public double FlangeWidth2 { get; set; }

        public double WebWidth { get; set; }

        public double WebWidth2 { get; set; }

        public double FlangeHeight { get; set; }

        public double FlangeHeight2 { get; set; }

        public double WebHeight { get; set; }

        public double WebHeight2 { get; set; }

        /// <summary>
        /// Assigns nothing for Rect or Undefined. Only non-symmetric T shapes also fill the three
        /// "2" properties. Indices rely on the same rotation as in GetBeamFamilySectionType, since
        /// the same sort is applied again to a fresh copy. Index 0, the width or height curve
        /// itself, is never read.
        /// </summary>
        private void GetBeamParametersByType()
        {

            List<Curve> familySection = _familySectionNoChamfer.ToList();
            SortSectionByWidthOrHeightCurve(familySection);

            if (BeamType == SectionShape.LLeft || BeamType == SectionShape.LLeft180)
            {
                FlangeHeight = familySection[1].Length;
                FlangeWidth = familySection[2].Length;
                WebHeight = familySection[3].Length;
                WebWidth = familySection[4].Length;
            }
            else if (BeamType == SectionShape.LRight || BeamType == SectionShape.LRight180)
            {
                // Right L shapes read indices 2 to 5, because index 1 is the edge already matched
                // to Height during classification.
                WebWidth = familySection[2].Length;
                WebHeight = familySection[3].Length;
                FlangeWidth = familySection[4].Length;
                FlangeHeight = familySection[5].Length;
            }
            else if (BeamType == SectionShape.TSym || BeamType == SectionShape.TSym90
                || BeamType == SectionShape.TInvertSym || BeamType == SectionShape.TInvertSym90)
            {
                FlangeHeight = familySection[1].Length;
                FlangeWidth = familySection[2].Length;
                WebHeight = familySection[3].Length;
                WebWidth = familySection[4].Length;
            }
            else if (BeamType == SectionShape.TNonSym || BeamType == SectionShape.TNonSym90
                  || BeamType == SectionShape.TInvertNonSym || BeamType == SectionShape.TInvertNonSym90)
            {
                // Non-symmetric T shapes read the remaining edges 5 to 7 as the second web height,
                // flange width and flange height.
                FlangeHeight = familySection[1].Length;
                FlangeWidth = familySection[2].Length;
                WebHeight = familySection[3].Length;
                WebWidth = familySection[4].Length;
                WebHeight2 = familySection[5].Length;
                FlangeWidth2 = familySection[6].Length;
                FlangeHeight2 = familySection[7].Length;
            }
        }

        /// <summary>
        /// Rotates the list in place so the first curve of Width length, or else of Height length,
        /// comes first. A list with neither is left unchanged. Moving the tail from the found index
        /// to the front keeps the closed loop's edge order.
        /// </summary>
        private void SortSectionByWidthOrHeightCurve(List<Curve> section)
        {

            Curve widthCurveExist = section.FirstOrDefault(x => x.Length.IsDoublesEqual(Width));
            Curve heightCurveExist =section.FirstOrDefault(x => x.Length.IsDoublesEqual(Height));
            if (widthCurveExist != null)
            {
                int indexWidth = section.IndexOf(widthCurveExist);
                List<Curve> SubList = section.GetRange(indexWidth, section.Count - indexWidth);
                section.RemoveRange(indexWidth, section.Count - indexWidth);
                section.InsertRange(0, SubList);
            }
            else if (heightCurveExist != null)
            {
                int indexHeight = section.IndexOf(heightCurveExist);
                List<Curve> SubList = section.GetRange(indexHeight, section.Count - indexHeight);
                section.RemoveRange(indexHeight, section.Count - indexHeight);
                section.InsertRange(0, SubList);
            }
        }
    }
}
