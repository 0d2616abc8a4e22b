using System.Collections.Generic;
using Autodesk.Revit.DB;
using SybeMex.Geometry;
using SybeMex.GeometryAnalyzer.ValueObjects;
using SybeMex.SplitExtentions.HelperClasses;
using SybeMex.SplitExtentions.Providers.MainSplitLineAndDirsByOrientation;
using Xunit;

namespace SybeMex.Tests
{
    public class GeometryTests
    {
        [Fact]
        public void LineComparer_merges_equal_lines_and_keeps_a_reversed_line_apart()
        {
            XYZ p0 = new XYZ(0, 0, 0), p1 = new XYZ(3, 4, 0);
            var set = new HashSet<Line>(new LineComparer())
            {
                Line.CreateBound(p0, p1), Line.CreateBound(p0, p1), Line.CreateBound(p1, p0)
            };
            Assert.Equal(2, set.Count);
        }

        [Fact]
        public void SplitLineAndDirs_pairs_each_direction_with_its_opposite()
        {
            var dirs = new SplitLineAndDirs(Line.CreateBound(XYZ.Zero, XYZ.BasisX), XYZ.BasisZ, XYZ.BasisX, null);
            PositionVectors pv = dirs.PV;
            Assert.True(pv.Left.IsAlmostEqualTo(XYZ.BasisX.Negate()));
            Assert.True(pv.Right.IsAlmostEqualTo(XYZ.BasisX));
            Assert.True(pv.Bottom.IsAlmostEqualTo(XYZ.BasisZ.Negate()));
            Assert.True(pv.Top.IsAlmostEqualTo(XYZ.BasisZ));
            Assert.Null(pv.Back);
            Assert.Null(pv.Front);
        }

        [Fact]
        public void Localized_split_caption_wraps_the_default_text()
        {
            Assert.Equal("[Split]:", new LocalizedAttributeSplitExtensions("key", "Split", "[", "]:").Description);
            Assert.Equal("key", new LocalizedAttributeSplitExtensions("key", null).Description);
        }
    }
}
