using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SybeMex.Revit.ReinforcementTools.Commands;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.RebarHost.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;
using Xunit;

namespace SybeMex.Tests
{
    /// <summary>
    /// Every kind of wall bar, made by the create command with the example's "All bars"
    /// configuration on the example's Wall A: 6000 x 3000 mm, a window (1200 x 1500, sill 900, at
    /// 1800), a door (900 x 2100, at 3600), an opening (500 x 600, sill 1500, at 5000) and a notch
    /// in its top (500 wide, from 2600 up, at 600); Wall B meets its end at an L-corner.
    /// </summary>
    public class WallBarKindsTests : IClassFixture<WallBarKindsTests.AllBars>
    {
        private readonly AllBars _allBars;

        public WallBarKindsTests(AllBars allBars) => _allBars = allBars;

        public sealed class AllBars : IDisposable
        {
            private readonly TempAppData _appData = new TempAppData();
            public readonly UIApplication UiApp = Open("All bars");
            public Document Doc => UiApp.ActiveUIDocument.Document;

            public AllBars() => UiApp.Run<CreateWallReinforcementCommand>("Wall A");

            public void Dispose() => _appData.Dispose();
        }

        /// <summary>Opens the example model, or the given one, with both example configurations in place, Wall A's type linked to one of them.</summary>
        internal static UIApplication Open(string configuration, string model = "example.xml")
        {
            var uiApp = TestModel.Open(model);
            foreach (string file in new[] { "All bars.xml", "Main bars both faces.xml" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", file), Path.Combine(WallReinforcementRepository.GetPathToConfigs(), file), true);
            Link(uiApp.ActiveUIDocument.Document, configuration);
            return uiApp;
        }

        internal static void Link(Document doc, string configuration)
        {
            var links = new ReinforcementHostTypesConfig(doc);
            var layer = links.First(x => x.ReinforcementHostTypeInfo.Name == "Concrete 200 + plaster").LayerInfo[0];
            layer.ConfigurationGUID = links.Configurations.First(x => x.Name == configuration).Id;
            links.Persist();
        }

        /// <summary>Wall A's bars by the kind that its record gives them.</summary>
        internal static ILookup<OwnerProperty, Element> Kinds(Document doc)
        {
            var record = new ReinforcementPersistanceSchemaProvider().Provide().GetInfo(doc.Named<Wall>("Wall A"));
            return record.WallReinforcementData.SelectMany(x => x.RebarTypeAndIds)
                .ToLookup(x => x.Value, x => doc.GetElement(new ElementId(x.Key)));
        }

        /// <summary>Wall A's bars as kind and first curve (see WallReinforcementTests.Mm), in order.</summary>
        private static List<string> Layout(Document doc) =>
            Kinds(doc).SelectMany(k => k.OfType<Rebar>().Select(b => $"{k.Key} {WallReinforcementTests.Mm(b)}")).OrderBy(x => x).ToList();

        /// <summary>
        /// The number of each kind, and the first curve of the bar first by x, z and y. Edge bars
        /// run 600 mm past an opening's corners, 30 + 8 mm off its edge; diagonal bars are 600 mm
        /// long, at 45 degrees, 44 mm beyond the corner; the U-stirrups' legs are 396 mm, their first
        /// 50 mm from the opening's corner, then every 400 mm and the last half a bar off the far corner.
        /// </summary>
        [Theory]
        [InlineData(OwnerProperty.ExternalLayerVerticalBar, 38, 150, -62, 15, 150, 2985)]
        [InlineData(OwnerProperty.InternalLayerHorizontalBar, 38, 15, 54, 150, 3135, 150)]
        [InlineData(OwnerProperty.OpeningEdge, 2, 4150, -42, 1454, 5850, 1454)]
        [InlineData(OwnerProperty.DoorEdge, 2, 2550, -42, 2146, 4650, 2146)]
        [InlineData(OwnerProperty.WindowEdge, 2, 600, -42, 854, 3000, 854)]
        [InlineData(OwnerProperty.PerimeterEdge, 26, 38, -26, 2554, 1450, 2554)]
        [InlineData(OwnerProperty.AdditionalEdge, 4, 38, -42, 46, 3112, 46)]
        [InlineData(OwnerProperty.OpeningDiagonal, 4, 4506.8, -44, 1919, 4931, 2343.2)]
        [InlineData(OwnerProperty.DoorDiagonal, 4, 2906.8, -44, 1919, 3331, 2343.2)]
        [InlineData(OwnerProperty.WindowDiagonal, 4, 956.8, -44, 2219, 1381, 2643.2)]
        [InlineData(OwnerProperty.PerimeterDiagonal, 4, 106.8, -44, 2356.8, 531, 2781)]
        [InlineData(OwnerProperty.TopOpeningUStirrup, 3, 4800, -66, 2136, 4800, 2532)]
        [InlineData(OwnerProperty.BottomOpeningUStirrup, 3, 4800, -66, 1068, 4800, 1464)]
        [InlineData(OwnerProperty.LeftOpeningUStirrup, 3, 4318, -66, 1550, 4714, 1550)]
        [InlineData(OwnerProperty.RightOpeningUStirrup, 3, 5286, -66, 1550, 5682, 1550)]
        [InlineData(OwnerProperty.VerticalPerimeterUStirrup, 29, 50, -66, 36, 50, 432)]
        [InlineData(OwnerProperty.HorizontalPerimeterUStirrup, 18, 36, -66, 50, 432, 50)]
        [InlineData(OwnerProperty.LInner, 21, 5690, 59, 0, 5884, 0)]
        public void Each_kind_of_bar_is_made_where_the_configuration_says(OwnerProperty kind, int count, double x0, double y, double z0, double x1, double z1)
        {
            var bars = Kinds(_allBars.Doc)[kind].Cast<Rebar>().Select(WallReinforcementTests.Mm).OrderBy(b => b.X0).ThenBy(b => b.Z0).ThenBy(b => b.Y).ToList();

            Assert.Equal(count, bars.Count);
            Assert.Equal((x0, y, z0, x1, z1), bars[0]);
        }

        /// <summary>
        /// The additional U bars go on the edges with concrete below them within 2000 mm of the
        /// top, two on each, laid back from 50 mm off the edge's right end every 150 mm: the top
        /// left of the notch (0..350), the notch's bottom (350..850, at 2600) and the top right of
        /// it (850..5890); their webs 44 mm under the edge.
        /// </summary>
        [Fact]
        public void Additional_bars_lie_on_their_own_edges_from_their_offset_and_a_fabric_area_is_made_too()
        {
            var kinds = Kinds(_allBars.Doc);
            var bars = kinds[OwnerProperty.AdditionalBar].Cast<Rebar>().Select(WallReinforcementTests.Mm).OrderBy(b => b.X0).ToList();

            Assert.Equal(new[] { 150.0, 300, 650, 800, 5690, 5840 }, bars.Select(b => b.X0));
            Assert.Equal(new[] { 2956.0, 2956, 2556, 2556, 2956, 2956 }, bars.Select(b => b.Z1));
            Assert.IsType<FabricArea>(Assert.Single(kinds[OwnerProperty.StructuralFabricArea]));
        }

        /// <summary>
        /// Wall A drawn from 6000 to 0 and not flipped keeps its exterior side and gets the same
        /// bars; its L-corner bars lap into it, short of Wall B's face at 5890.
        /// </summary>
        [Fact]
        public void A_wall_drawn_the_other_way_gets_the_same_bars_and_its_corner_bars_lap_into_it()
        {
            using (new TempAppData())
            {
                string model = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
                File.WriteAllText(model, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", "example.xml"))
                    .Replace("Start=\"0 0\" End=\"6000 0\" Flipped=\"true\"", "Start=\"6000 0\" End=\"0 0\""));
                var uiApp = Open("All bars", model);
                File.Delete(model);
                Document doc = uiApp.ActiveUIDocument.Document;

                uiApp.Run<CreateWallReinforcementCommand>("Wall A");

                Assert.Equal(Layout(_allBars.Doc), Layout(doc));
                Assert.All(Kinds(doc)[OwnerProperty.LInner].Cast<Rebar>().Select(WallReinforcementTests.Mm), b => Assert.Equal(5884, b.X1));
            }
        }

        /// <summary>
        /// A window item (top and bottom, 100 mm off both ends, every 400 mm) puts its stirrups at
        /// the window (1200..2400, sill 900, head 2400) alone: at 1300, 1700, 2100 and 2300, their
        /// legs from 38 + 6 mm off the sill and the head.
        /// </summary>
        [Fact]
        public void A_window_item_puts_its_stirrups_at_the_window()
        {
            var bars = StirrupItem(x => x.WindowSettings, new UStirrupItemInConfig
            {
                WallEdge = PositionName.TopAndBottom, Spacing = 400 / ModelFile.MillimetresPerFoot, StartOffset = 100 / ModelFile.MillimetresPerFoot, EndOffset = 100 / ModelFile.MillimetresPerFoot
            }, OwnerProperty.WindowUStirrup);

            Assert.Equal(new[] { 1300.0, 1700, 2100, 2300 }, bars.Select(b => b.X0).Distinct());
            Assert.Equal(new[] { (556.0, 856.0), (2444.0, 2744.0) }, bars.Select(b => (b.Z0, b.Z1)).Distinct().OrderBy(z => z));
        }

        /// <summary>
        /// A door item (left and right, 100 mm off both ends, every 400 mm) puts its stirrups at the
        /// jambs of the door (3150..4050, 2100 high), a notch in the wall's base: at 100, 500, 900,
        /// 1300, 1700 and 2000 on each side, their webs 38 + 6 mm off the jambs.
        /// </summary>
        [Fact]
        public void A_door_item_puts_its_stirrups_at_the_jambs_of_a_door_on_the_base()
        {
            var bars = StirrupItem(x => x.DoorSettings, new UStirrupItemInConfig
            {
                WallEdge = PositionName.LeftAndRight, Spacing = 400 / ModelFile.MillimetresPerFoot, StartOffset = 100 / ModelFile.MillimetresPerFoot, EndOffset = 100 / ModelFile.MillimetresPerFoot
            }, OwnerProperty.DoorUStirrup);

            var legs = bars.GroupBy(b => (Math.Min(b.X0, b.X1), Math.Max(b.X0, b.X1))).ToList();
            Assert.Equal(new[] { (2806.0, 3106.0), (4094.0, 4394.0) }, legs.Select(g => g.Key).OrderBy(x => x));
            Assert.All(legs, g => Assert.Equal(new[] { 100.0, 500, 900, 1300, 1700, 2000 }, g.Select(b => b.Z0).OrderBy(z => z)));
        }

        /// <summary>
        /// An O-shape opening item on the opening's sides (600 high, from 1500), 150 mm off their
        /// bottom and 50 mm off their top every 400 mm, closes its stirrups: four legs at 1650 and
        /// 2050 on each side.
        /// </summary>
        [Fact]
        public void An_opening_item_keeps_both_offsets_and_its_o_shape()
        {
            var bars = StirrupItem(x => x.OpeningSettings, new UStirrupItemInConfig
            {
                WallEdge = PositionName.LeftAndRight, BarShape = BarShape.OShape, Spacing = 400 / ModelFile.MillimetresPerFoot, StartOffset = 150 / ModelFile.MillimetresPerFoot, EndOffset = 50 / ModelFile.MillimetresPerFoot
            }, OwnerProperty.OpeningUStirrup, 4);

            Assert.Equal(new[] { 1650.0, 1650, 2050, 2050 }, bars.Select(b => b.Z0).OrderBy(z => z));
        }

        /// <summary>
        /// Wall A reinforced by a configuration with the one U-stirrup item (12M, 300 mm legs), and
        /// the first curves of the bars of the given kind, each of them with the given number of
        /// legs.
        /// </summary>
        private static List<(double X0, double Y, double Z0, double X1, double Z1)> StirrupItem(
            Func<WallUStirrupReinforcementConfiguration, SingleSideSettings<UStirrupItemInConfig>> list, UStirrupItemInConfig item,
            OwnerProperty kind, int legs = 3)
        {
            using (new TempAppData())
            {
                var uiApp = Open("All bars");
                var config = new WallReinforcementConfiguration { ConfigurationName = "Item", GUID = Guid.NewGuid().ToString() };
                item.RebarBarType = new PersistModel { Id = "-1", Name = "12M" };
                item.BarLength = 300 / ModelFile.MillimetresPerFoot;
                list(config.WallUStirrups).SideSettings.Items.Add(item);
                config.Persist();
                Link(uiApp.ActiveUIDocument.Document, "Item");

                uiApp.Run<CreateWallReinforcementCommand>("Wall A");

                var bars = Kinds(uiApp.ActiveUIDocument.Document)[kind].Cast<Rebar>().ToList();
                Assert.All(bars, b => Assert.Equal(legs, b.GetCenterlineCurves(false, false, false, MultiplanarOption.IncludeOnlyPlanarCurves, 0).Count));
                return bars.Select(WallReinforcementTests.Mm).OrderBy(b => b.X0).ToList();
            }
        }

        [Fact]
        public void Update_rebuilds_the_bars_deleted_by_hand_and_reports_the_bars_the_tool_did_not_make()
        {
            using (new TempAppData())
            {
                var uiApp = Open("All bars");
                Document doc = uiApp.ActiveUIDocument.Document;
                uiApp.Run<CreateWallReinforcementCommand>("Wall A");
                var kinds = Kinds(doc);
                Rebar foreign = null;
                doc.InTransaction(() =>
                {
                    doc.Delete(kinds[OwnerProperty.OpeningDiagonal].Concat(kinds[OwnerProperty.ExternalLayerVerticalBar].Take(5)).Select(x => x.Id).ToList());
                    foreign = Rebar.CreateFromCurves(doc, RebarStyle.Standard, doc.Named<RebarBarType>("16M"), null, null, doc.Named<Wall>("Wall A"),
                        XYZ.BasisY, new List<Curve> { Line.CreateBound(new XYZ(1, 0, 1), new XYZ(1, 0, 5)) }, RebarHookOrientation.Left, RebarHookOrientation.Left, true, true);
                });

                string dialogs = CommandTestBase.Dialogs(() => Assert.Equal(Result.Succeeded, uiApp.Run<UpdateWallReinforcementCommand>("Wall A")));

                Assert.Contains("Reinforcement won't update", dialogs);
                Assert.Equal(Layout(_allBars.Doc), Layout(doc));
                Assert.True(foreign.IsValidObject);
            }
        }

        [Fact]
        public void Update_by_link_rebuilds_the_bars_from_the_configuration_the_type_now_links()
        {
            using (new TempAppData())
            {
                var uiApp = Open("Main bars both faces");
                Document doc = uiApp.ActiveUIDocument.Document;
                uiApp.Run<CreateWallReinforcementCommand>("Wall A");
                Link(doc, "All bars");

                Assert.Equal(Result.Succeeded, uiApp.Run<UpdateWallReinforcementByLinkCommand>("Wall A"));

                Assert.Equal(Layout(_allBars.Doc), Layout(doc));
                var record = new ReinforcementPersistanceSchemaProvider().Provide().GetInfo(doc.Named<Wall>("Wall A"));
                Assert.Equal("All bars", Assert.Single(record.WallReinforcementData).WallReinforcementConfiguration.ConfigurationName);
            }
        }
    }
}
