using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SybeMex.Revit.ReinforcementTools.Commands;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using Xunit;

namespace SybeMex.Tests
{
    /// <summary>
    /// Edge and main bars made by the create command on the example's walls (see
    /// WallBarKindsTests), each from a configuration with a single item.
    /// </summary>
    public class WallEdgeAndMainBarTests
    {
        /// <summary>
        /// The wall's bars from a configuration holding what set puts in it, in order: each as its
        /// number of positions and its curves' ends, x and z in mm.
        /// </summary>
        private static List<string> Bars(Action<WallReinforcementConfiguration> set, string wall = "Wall A")
        {
            using (new TempAppData())
            {
                var uiApp = WallBarKindsTests.Open("All bars");
                Document doc = uiApp.ActiveUIDocument.Document;
                var config = new WallReinforcementConfiguration { ConfigurationName = "Item", GUID = Guid.NewGuid().ToString() };
                set(config);
                config.Persist();
                WallBarKindsTests.Link(doc, "Item");

                uiApp.Run<CreateWallReinforcementCommand>(wall);

                string Mm(XYZ p) => $"{Math.Round(p.X * ModelFile.MillimetresPerFoot)} {Math.Round(p.Z * ModelFile.MillimetresPerFoot)}";
                return RebarHostData.GetRebarHostData(doc.Named<Wall>(wall)).GetRebarsInHost().Select(b => b.NumberOfBarPositions + ": " + string.Join(" | ",
                    b.GetCenterlineCurves(false, false, false, MultiplanarOption.IncludeOnlyPlanarCurves, 0).Select(c => Mm(c.GetEndPoint(0)) + " " + Mm(c.GetEndPoint(1)))))
                    .OrderBy(x => x).ToList();
            }
        }

        /// <summary>
        /// The opening's (4750..5250, sill 1500) bottom bar, anchored 2000 mm each way, runs under
        /// the door (3150..4050) too: it becomes one bar on each side of the door, the one cut by
        /// the wall's end bent down there when bending is on.
        /// </summary>
        [Theory]
        [InlineData(true, "1: 4070 1454 5852 1454 | 5852 1454 5852 72")]
        [InlineData(false, "1: 4070 1454 5860 1454")]
        public void An_edge_bar_cut_by_another_opening_becomes_a_bar_on_each_side_of_it(bool bend, string lastBar)
        {
            var bars = Bars(c => c.WallEdgeBars.OpeningsSettings.SideSettings.Items.Add(new ExtendEdgeItemInConfig
            {
                Count = 1, BendBarsAtEdge = bend, Extension = ExtensionName.Extension, AnchorageLength = 2000 / ModelFile.MillimetresPerFoot,
                RebarBarType = new PersistModel { Id = "-1", Name = "16M" }
            }));

            Assert.Equal(new[] { "1: 2750 1454 3130 1454", lastBar }, bars);
        }

        /// <summary>
        /// The faces of Wall A have the same outline, so a perimeter item whose cover side is the
        /// other face gets the same bars as one on its own face: cut and bent at the wall's ends,
        /// and corner bars that take in the short edges beside them.
        /// </summary>
        [Fact]
        public void A_perimeter_item_with_the_cover_on_the_other_face_follows_the_same_outline()
        {
            Action<WallReinforcementConfiguration> Perimeter(LayerSideName coverSide) => c => c.WallEdgeBars.PerimeterSettings.SideSettings.Items.Add(
                new EdgeItemInConfig { Count = 1, CoverSide = coverSide, RebarBarType = new PersistModel { Id = "-1", Name = "16M" } });

            Assert.Equal(Bars(Perimeter(LayerSideName.Default)), Bars(Perimeter(LayerSideName.Internal)));
        }

        /// <summary>
        /// Vertical bars every 200 mm laid out as a set, from the very base of Wall B (no openings,
        /// 3000 high): one set of all 20 bars.
        /// </summary>
        [Fact]
        public void Vertical_bars_from_the_base_of_a_wall_are_made_as_a_set()
        {
            var bars = Bars(c =>
            {
                c.CommonSettings.ExternalSet = true;
                var vertical = c.WallMainBars.ExternalLayerMainBarSettings.VerticalBarSettings;
                vertical.CreateRebar = true;
                vertical.RebarBar.RebarBarType = new PersistModel { Id = "-1", Name = "12M" };
                vertical.MainBarLength.Step = 200 / ModelFile.MillimetresPerFoot;
                vertical.MainBarCover.EndOffset1 = 0;
            }, "Wall B");

            Assert.Equal(new[] { "20: 5938 0 5938 2985" }, bars);
        }
    }
}
