using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SybeMex.Revit.ReinforcementTools.Commands;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;
using Xunit;

namespace SybeMex.Tests
{
    /// <summary>
    /// Wall A of the example model (see WallBarKindsTests), or of a model made from it, reinforced by
    /// a configuration that takes one part of the example's "All bars" configuration.
    /// </summary>
    public class WallCuttingCurvesAndConnectionTests
    {
        /// <summary>The first curves (see WallReinforcementTests.Mm) of Wall A's bars, by kind.</summary>
        private static ILookup<OwnerProperty, (double X0, double Y, double Z0, double X1, double Z1)> Bars(
            Action<WallReinforcementConfiguration, WallReinforcementConfiguration> take, Func<string, string> model = null)
        {
            using (new TempAppData())
            {
                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
                File.WriteAllText(file, (model ?? (x => x))(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", "example.xml"))));
                var uiApp = WallBarKindsTests.Open("All bars", file);
                File.Delete(file);
                Document doc = uiApp.ActiveUIDocument.Document;
                var config = new WallReinforcementConfiguration { ConfigurationName = "Part", GUID = Guid.NewGuid().ToString() };
                take(WallReinforcementRepository.GetRepository(doc).GetConfigurationFromDisk("All bars"), config);
                config.Persist();
                WallBarKindsTests.Link(doc, "Part");

                uiApp.Run<CreateWallReinforcementCommand>("Wall A");

                return WallBarKindsTests.Kinds(doc).SelectMany(k => k.OfType<Rebar>().Select(b => (k.Key, Bar: WallReinforcementTests.Mm(b))))
                    .ToLookup(x => x.Key, x => x.Bar);
            }
        }

        /// <summary>
        /// The opening (500 x 600, sill 1500) moved to 3000, midway between the window and a second
        /// window at 4200 (3600..4800) in the door's place: the stirrups on its sides, 396 mm long,
        /// fit on neither side, and none runs into the second window.
        /// </summary>
        [Fact]
        public void An_opening_midway_between_two_windows_gets_alike_side_stirrups()
        {
            var bars = Bars((all, c) => c.WallUStirrups.OpeningUStirrupSettings = all.WallUStirrups.OpeningUStirrupSettings,
                x => x.Replace("Point=\"5000 0 0\"", "Point=\"3000 0 0\"")
                    .Replace("Door:900x2100\" Host=\"Wall A\" Point=\"3600 0 0\"", "Window:1200x1500\" Host=\"Wall A\" Point=\"4200 0 0\""));

            Assert.NotEmpty(bars[OwnerProperty.TopOpeningUStirrup]);
            Assert.Empty(bars[OwnerProperty.LeftOpeningUStirrup]);
            Assert.Empty(bars[OwnerProperty.RightOpeningUStirrup]);
        }

        /// <summary>
        /// The exterior horizontal bars at equal distances and the inner L-corner bars centred from
        /// the start, both 100 mm off the wall's base and top and every 400 mm as the settings store
        /// it in feet: 2800 mm is seven whole spacings.
        /// </summary>
        [Fact]
        public void Centred_main_and_corner_bars_keep_the_last_of_whole_spacings()
        {
            var bars = Bars((all, c) =>
            {
                c.WallMainBars = all.WallMainBars;
                var main = c.WallMainBars.ExternalLayerMainBarSettings.HorizontalBarSettings;
                main.MainBarCover.DistOption = DistanceOption.DistanceEqual;
                main.MainBarCover.DistanceFromEdge = 0.3280839895;
                main.MainBarLength.Step = 1.31233595801;
                c.WallConnections = all.WallConnections;
                var corner = c.WallConnections.LConnectionSettings.LInner.Items[0];
                corner.LayoutDirection = LayoutDirection.CenterFromStart;
                corner.StartOffset = 0.3280839895;
                corner.Spacing = 1.31233595801;
            });

            var heights = Enumerable.Range(0, 8).Select(i => 100.0 + 400 * i);
            Assert.Equal(heights, bars[OwnerProperty.ExternalLayerHorizontalBar].Select(b => b.Z0).Distinct().OrderBy(z => z));
            Assert.Equal(heights, bars[OwnerProperty.LInner].Select(b => b.Z0).OrderBy(z => z));
        }

        /// <summary>
        /// The additional bars made straight, with whole wall cover and one of their two 60 mm
        /// covers cleared: the other is kept from its face of the whole wall (y = -110 outside, 110
        /// inside), whichever layer side they are on.
        /// </summary>
        [Theory]
        [InlineData(LayerSideName.External, true, 44)]
        [InlineData(LayerSideName.Internal, true, 44)]
        [InlineData(LayerSideName.Internal, false, -44)]
        public void Additional_bars_with_whole_wall_cover_keep_the_cover_from_its_face(LayerSideName side, bool clearExterior, double y)
        {
            var bars = Bars((all, c) =>
            {
                c.WallAdditionalBars = all.WallAdditionalBars;
                var item = c.WallAdditionalBars.AdditionalBarSettings.SideSettings.Items[0];
                item.BarShape = BarShape.Straight;
                item.WholeWallCover = true;
                item.LayerSide = side;
                if (clearExterior) item.ExteriorCover = 0;
                else item.InteriorCover = 0;
            })[OwnerProperty.AdditionalBar];

            Assert.Equal(6, bars.Count());
            Assert.All(bars, b => Assert.Equal(y, b.Y));
        }
    }
}
