using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SybeMex.Revit.ReinforcementTools.Commands;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;
using Xunit;

namespace SybeMex.Tests
{
    /// <summary>The U/O stirrup tool on the example's Wall A (see WallBarKindsTests).</summary>
    public class WallUOStirrupTests
    {
        /// <summary>
        /// Opening 1 raised to 2200..2800 leaves 200 mm of wall above it, where a vertical
        /// perimeter stirrup closes into an O stirrup; made as a set, it lies where the single one does.
        /// </summary>
        [Fact]
        public void Perimeter_o_stirrups_made_as_sets_lie_where_the_single_ones_do()
        {
            var single = PerimeterOStirrups(false);

            Assert.NotEmpty(single);
            Assert.Equal(single, PerimeterOStirrups(true));
        }

        /// <summary>
        /// A window item (12M, 300 mm legs) whose minimum length, 2000 mm, is longer than its
        /// stirrups makes none of them.
        /// </summary>
        [Fact]
        public void An_item_makes_no_stirrups_shorter_than_its_minimum_length()
        {
            using (new TempAppData())
            {
                Document doc = Reinforce("example.xml", config => config.WallUStirrups.WindowSettings.SideSettings.Items.Add(new UStirrupItemInConfig
                {
                    WallEdge = PositionName.TopAndBottom, RebarBarType = Bar12M(), BarLength = 300 / ModelFile.MillimetresPerFoot, MinLength = 2000 / ModelFile.MillimetresPerFoot
                }));

                Assert.Empty(new FilteredElementCollector(doc).OfClass(typeof(Rebar)));
            }
        }

        /// <summary>The end points (mm) of each vertical perimeter O stirrup of Wall A, bar by bar of each set.</summary>
        private static List<string> PerimeterOStirrups(bool asSets)
        {
            using (new TempAppData())
            {
                string model = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
                File.WriteAllText(model, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", "example.xml"))
                    .Replace("\"Sill Height\" Value=\"1500\"", "\"Sill Height\" Value=\"2200\""));
                Document doc = Reinforce(model, config =>
                {
                    var perimeter = config.WallUStirrups.PerimeterUStirrupSettings;
                    config.CommonSettings.PerimStirrupSet = asSets;
                    perimeter.CreatePerimeterUStirrups = perimeter.CreateVerticalOStirrups = true;
                    perimeter.VerticalPerimeterUStirrupSettings.RebarBar.RebarBarType = Bar12M();
                    perimeter.HorizontalPerimeterUStirrupSettings.RebarBar.RebarBarType = Bar12M();
                });
                File.Delete(model);

                return WallBarKindsTests.Kinds(doc)[OwnerProperty.VerticalPerimeterUStirrup].Cast<Rebar>()
                    .SelectMany(b => Enumerable.Range(0, b.NumberOfBarPositions)
                        .Select(i => b.GetCenterlineCurves(false, false, false, MultiplanarOption.IncludeOnlyPlanarCurves, i)))
                    .Where(legs => legs.Count == 4)
                    .Select(legs => string.Join(" ", legs.SelectMany(c => new[] { c.GetEndPoint(0), c.GetEndPoint(1) })
                        .Select(p => $"({Math.Round(p.X * ModelFile.MillimetresPerFoot)}, {Math.Round(p.Y * ModelFile.MillimetresPerFoot)}, {Math.Round(p.Z * ModelFile.MillimetresPerFoot)})").Distinct().OrderBy(p => p)))
                    .OrderBy(x => x).ToList();
            }
        }

        private static PersistModel Bar12M() => new PersistModel { Id = "-1", Name = "12M" };

        /// <summary>Wall A of the model reinforced by a configuration set up by the action, which its type is linked to.</summary>
        private static Document Reinforce(string model, Action<WallReinforcementConfiguration> configure)
        {
            var uiApp = WallBarKindsTests.Open("All bars", model);
            Document doc = uiApp.ActiveUIDocument.Document;
            var config = new WallReinforcementConfiguration { ConfigurationName = "Stirrups", GUID = Guid.NewGuid().ToString() };
            configure(config);
            config.Persist();
            WallBarKindsTests.Link(doc, "Stirrups");
            uiApp.Run<CreateWallReinforcementCommand>("Wall A");
            return doc;
        }
    }
}
