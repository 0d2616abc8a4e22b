/*
 * Tests that drive the wall commands end to end on the model handed to the base class, then check
 * the bars, dialogs and stored records that result. LinkMainBars builds and stores a main-bar
 * configuration and links it to the wall type's first layer; the create command finds the wall's
 * configuration through that link. Bars reads back every rebar hosted in a wall, whoever made it.
 * Mm reduces a bar to its first curve in millimetres so whole bars can be compared as tuples. The
 * other test classes reuse Mm.
 */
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
using SybeMex.Revit.ReinforcementTools.RebarHost.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;
using Xunit;

namespace SybeMex.Tests
{
    /// <summary>
    /// The wall jobs, run through their commands on a wall with a window (1200 x 1500 mm, sill
    /// 900 mm, centred at 1800 mm) and a door (900 x 2100 mm, centred at 4200 mm); the wall is
    /// 6000 x 3000 mm, with a 200 mm structural layer on its exterior side and 20 mm of plaster.
    /// </summary>
    public class WallReinforcementTests : CommandTestBase
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this model name goes to the base once per
        /// test.
        /// </summary>
        public WallReinforcementTests() : base("walls.xml")
        {
        }

        /// <summary>A configuration with 12M main bars every 200 mm on both faces, linked to the structural layer.</summary>
        private WallReinforcementConfiguration LinkMainBars()
        {
            // A fresh GUID for every call keeps the configuration distinct; the link below points
            // at this GUID.
            var config = new WallReinforcementConfiguration { ConfigurationName = "Main bars", GUID = Guid.NewGuid().ToString() };
            // The nested loops reach four bar sets: vertical and horizontal, on the external and
            // the internal layer.
            foreach (var layer in new[] { config.WallMainBars.ExternalLayerMainBarSettings, config.WallMainBars.InternalLayerMainBarSettings })
            foreach (var bars in new[] { layer.VerticalBarSettings, layer.HorizontalBarSettings })
            {
                bars.CreateRebar = true;
                bars.RebarBar.RebarBarType = Type("12M");
                // The step is stored in feet, so the 200 mm spacing is divided by the millimetres
                // in a foot.
                bars.MainBarLength.Step = 200 / ModelFile.MillimetresPerFoot;
            }

            // The configuration is stored before the host type is linked to its GUID.
            config.Persist();
            var links = new ReinforcementHostTypesConfig(_doc);
            // First throws if no type has this name; LayerInfo[0] is the first layer, the one this
            // test class treats as structural.
            var layer0 = links.First(x => x.ReinforcementHostTypeInfo.Name == "Concrete 200 + plaster").LayerInfo[0];
            layer0.ConfigurationGUID = config.GUID;
            // Without persisting the link, the create command finds no configuration and shows the
            // Empty Configuration dialog, as the test without a link expects.
            links.Persist();
            return config;
        }

        /// <summary>
        /// This lists every rebar in the host, including bars the tool did not make, which the
        /// deletion test relies on.
        /// </summary>
        private List<Rebar> Bars(string wall) =>
            RebarHostData.GetRebarHostData(_doc.Named<Wall>(wall)).GetRebarsInHost().ToList();

        /// <summary>A bar's first curve in millimetres, its ends in increasing order: x0, y, z0, x1, z1.</summary>
        internal static (double X0, double Y, double Z0, double X1, double Z1) Mm(Rebar bar)
        {
            // Only the first centreline curve is used, so the later legs of a bent bar are
            // ignored.
            Curve c = bar.GetCenterlineCurves(false, false, false, MultiplanarOption.IncludeOnlyPlanarCurves, 0)[0];
            // Rounding to 0.1 mm absorbs floating-point noise from the feet conversion, so exact
            // tuple equality holds.
            double R(double feet) => Math.Round(feet * ModelFile.MillimetresPerFoot, 1);
            XYZ a = c.GetEndPoint(0), b = c.GetEndPoint(1);
            // Taking min and max makes the tuple independent of the curve's direction: a curve
            // from (1350, -62, 885) to (1350, -62, 15) gives (1350, -62, 15, 1350, 885). Y comes
            // from the start point alone.
            return (R(Math.Min(a.X, b.X)), R(a.Y), R(Math.Min(a.Z, b.Z)), R(Math.Max(a.X, b.X)), R(Math.Max(a.Z, b.Z)));
        }


        [Fact]
        public void Main_bars_start_150_mm_from_the_edges_every_200_mm_and_stop_at_the_openings()
        {
            LinkMainBars();

            Assert.Equal(Result.Succeeded, Run<CreateWallReinforcementCommand>("Wall A"));

            // Wall B runs through the corner, so Wall A ends at its face, at 5890 mm. The exterior
            // face is at y = -110 mm: horizontal bars outside at -110 + 30 + 6, vertical bars inside them.
            var bars = Bars("Wall A").Select(Mm).ToList();
            // Exterior horizontals sit at -110 + 30 + 6 = -74, and the verticals lie 12 mm further
            // in, at -62.
            var exteriorVertical = bars.Where(b => b.Y == -62).ToList();
            // The structural layer's inner face is at -110 + 200 = 90, so the outer interior bars
            // sit at 90 - 30 - 6 = 54 and the verticals at 42.
            var interiorHorizontal = bars.Where(b => b.Y == 54).ToList();
            // Four distinct planes in all, two per face.
            Assert.Equal(new[] { -74.0, -62.0, 42.0, 54.0 }, bars.Select(b => b.Y).Distinct().OrderBy(y => y));
            // From 150 mm off the left end of the exterior face, seen from outside, every 200 mm, the last 150 mm off its right end (the corner).
            Assert.Equal(Enumerable.Range(0, 28).Select(i => 150.0 + 200 * i).Concat(new[] { 5740.0 }),
                exteriorVertical.Select(b => b.X0).Distinct().OrderBy(x => x));
            // 29 verticals; the 6 under and over the window in two pieces, the 5 over the door (the first on its edge) in one.
            Assert.Equal(35, exteriorVertical.Count);
            // The vertical at 1350 stops 15 mm short of the window's sill (900) and starts again
            // 15 mm above its head (2400); bars also start 15 mm above the base.
            Assert.Contains((1350.0, -62.0, 15.0, 1350.0, 885.0), exteriorVertical);
            Assert.Contains((1350.0, -62.0, 2415.0, 1350.0, 2985.0), exteriorVertical);
            // The door's head is at 2100, so the bar above it starts at 2115.
            Assert.Contains((3750.0, -62.0, 2115.0, 3750.0, 2985.0), exteriorVertical);
            // 15 heights; 6 cut by both openings, 4 by the door, 2 by the window.
            Assert.Equal(33, interiorHorizontal.Count);
            // At 950 the bar runs from 15 mm past the window's jamb (2400) to 15 mm short of the
            // door's jamb (3750).
            Assert.Contains((2415.0, 54.0, 950.0, 3735.0, 950.0), interiorHorizontal);
            // At 2850 neither opening interrupts, so the bar spans 15 to 5890 - 15.
            Assert.Contains((15.0, 54.0, 2850.0, 5875.0, 2850.0), interiorHorizontal);

            // Single requires one record for the wall, and its id count must equal the bars found,
            // so every bar made is recorded.
            var record = Assert.Single(new ReinforcementPersistanceSchemaProvider().Provide().GetInfo(_doc.Named<Wall>("Wall A")).WallReinforcementData);
            Assert.Equal("Main bars", record.WallReinforcementConfiguration.ConfigurationName);
            Assert.Equal(bars.Count, record.RebarTypeAndIds.Count);
        }

        [Fact]
        public void Wall_without_a_link_gets_the_empty_configuration_dialog_and_no_bars()
        {
            // No LinkMainBars call here, so the wall's type has no configuration.
            string dialogs = Dialogs(() => Assert.Equal(Result.Succeeded, Run<CreateWallReinforcementCommand>("Wall A")));

            Assert.Contains("Empty Configuration", dialogs);
            Assert.Empty(Bars("Wall A"));
        }

        [Fact]
        public void Curtain_wall_gets_the_invalid_host_dialog()
        {
            LinkMainBars();

            // Only the dialog is checked here, not the command's result.
            string dialogs = Dialogs(() => Run<CreateWallReinforcementCommand>("Wall C"));

            Assert.Contains("Not valid rebar host", dialogs);
        }

        [Fact]
        public void Missing_bar_type_warning_rolls_the_wall_back_and_cancel_fails_the_command()
        {
            LinkMainBars();
            // Every bar type is deleted, so the configuration's 12M type cannot be resolved.
            _doc.InTransaction(() => _doc.Delete(new FilteredElementCollector(_doc).OfClass(typeof(RebarBarType)).ToElementIds()));

            // The queued answer replies to the warning dialog: Ok still succeeds but rolls the
            // wall back, leaving no bars and no record.
            TaskDialog.QueuedAnswers.Enqueue(TaskDialogResult.Ok);
            Assert.Equal(Result.Succeeded, Run<CreateWallReinforcementCommand>("Wall A"));
            Assert.Empty(Bars("Wall A"));
            Assert.Null(new ReinforcementPersistanceSchemaProvider().Provide().GetInfo(_doc.Named<Wall>("Wall A")));

            // Cancel to the same warning turns the command's result into Failed.
            TaskDialog.QueuedAnswers.Enqueue(TaskDialogResult.Cancel);
            Assert.Equal(Result.Failed, Run<CreateWallReinforcementCommand>("Wall A"));
        }

        [Fact]
        public void Deleting_all_removes_foreign_bars_too_while_deleting_the_tools_bars_keeps_them()
        {
            LinkMainBars();
            Run<CreateWallReinforcementCommand>("Wall A");
            Run<CreateWallReinforcementCommand>("Wall B");
            foreach (string wall in new[] { "Wall A", "Wall B" })
            {
                var host = _doc.Named<Wall>(wall);
                // A 16M bar made directly, not by the tool, whose own bars here are all 12M.
                _doc.InTransaction(() => Rebar.CreateFromCurves(_doc, RebarStyle.Standard, _doc.Named<RebarBarType>("16M"), null, null, host,
                    XYZ.BasisY, new List<Curve> { Line.CreateBound(new XYZ(1, 0, 1), new XYZ(1, 0, 5)) },
                    RebarHookOrientation.Left, RebarHookOrientation.Left, true, true));
            }

            // Deleting only the tool's bars on Wall A must leave the foreign 16M bar, while the
            // full delete on Wall B leaves nothing.
            Assert.Equal(Result.Succeeded, Run<DeleteToolWallReinforcementCommand>("Wall A"));
            Assert.Equal(Result.Succeeded, Run<DeleteWallReinforcementCommand>("Wall B"));

            Assert.Equal("16M", _doc.GetElement(Assert.Single(Bars("Wall A")).GetTypeId()).Name);
            Assert.Empty(Bars("Wall B"));
            // Both deletions also remove the wall's stored record.
            var records = new ReinforcementPersistanceSchemaProvider().Provide();
            Assert.Null(records.GetInfo(_doc.Named<Wall>("Wall A")));
            Assert.Null(records.GetInfo(_doc.Named<Wall>("Wall B")));
        }

        [Fact]
        public void View_as_solid_switches_for_all_bars_then_for_the_selected_ones_and_those_of_selected_hosts()
        {
            LinkMainBars();
            Run<CreateWallReinforcementCommand>("Wall A");
            Run<CreateWallReinforcementCommand>("Wall B");
            var view = _doc.Named<View3D>("3D");
            var wallA = Bars("Wall A");
            var wallB = Bars("Wall B");

            // The command toggles, so the first run turns every bar solid and the second turns
            // them back.
            Run<RebarsSolidInViewCommand>();
            Assert.True(wallA.Concat(wallB).All(b => b.IsSolidInView(view)));
            Run<RebarsSolidInViewCommand>();
            Assert.True(wallA.Concat(wallB).All(b => !b.IsSolidInView(view)));

            // The command acts on the current selection, so one bar is selected first and the
            // command is executed directly.
            _uiApp.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { wallA[0].Id });
            string message = "";
            new SelectedRebarsSolidCommand().Execute(new ExternalCommandData(_uiApp), ref message, new ElementSet());
            Assert.Equal(new[] { wallA[0].Id }, wallA.Concat(wallB).Where(b => b.IsSolidInView(view)).Select(b => b.Id));

            // The host command solidifies only Wall B's bars, so Wall A keeps the single solid bar
            // from before.
            Run<HostRebarsSolidCommand>("Wall B");
            Assert.True(wallB.All(b => b.IsSolidInView(view)));
            Assert.Equal(1, wallA.Count(b => b.IsSolidInView(view)));
        }

        [Fact]
        public void Without_rebar_shapes_the_user_is_offered_to_load_them_and_nothing_runs()
        {
            // This test opens its own model with no rebar shapes rather than the one the base
            // class opened.
            var uiApp = TestModel.Open("noshapes.xml");
            // Yes accepts the offer to load the shapes, which posts the LoadShapes command and
            // cancels the create command.
            TaskDialog.QueuedAnswers.Enqueue(TaskDialogResult.Yes);

            var result = uiApp.Run<CreateWallReinforcementCommand>("Wall A");

            Assert.Equal(Result.Cancelled, result);
            Assert.Equal("LoadShapes", Assert.Single(uiApp.PostedCommands).Name);
        }

        [Fact]
        public void Rebar_watcher_registered_at_start_up_holds_each_new_bar_to_its_nearest_host_faces_until_shut_down()
        {
            var application = new ReinforcementApplication();
            var controlled = new UIControlledApplication(new ControlledApplication(_uiApp.Application), new AddInId(Guid.NewGuid()));
            // The GUID must match the one the application registers its updater under, or the
            // registration checks look at the wrong id.
            var updaterId = new UpdaterId(controlled.ActiveAddInId, new Guid("FBF7AAD1-8506-4855-AA5D-25AE4D067290"));
            // A vertical bar that a user adds, 300 mm from the wall's start and 60 mm inside its exterior face.
            Rebar AddBar()
            {
                Rebar bar = null;
                // x = 300 mm from the start; y = -50 is 60 mm inside the exterior face at -110.
                _doc.InTransaction(() => bar = Rebar.CreateFromCurves(_doc, RebarStyle.Standard, _doc.Named<RebarBarType>("16M"), null, null,
                    _doc.Named<Wall>("Wall A"), XYZ.BasisY, new List<Curve> { Line.CreateBound(new XYZ(Ft(300), Ft(-50), Ft(300)), new XYZ(Ft(300), Ft(-50), Ft(1500))) },
                    RebarHookOrientation.Left, RebarHookOrientation.Left, true, true));
                return bar;
            }

            // Startup registers the updater, so the bars created and added before shutdown are all
            // seen by it.
            application.OnStartup(controlled);
            Assert.True(UpdaterRegistry.IsUpdaterRegistered(updaterId));
            LinkMainBars();
            Assert.Equal(Result.Succeeded, Run<CreateWallReinforcementCommand>("Wall A"));
            Rebar added = AddBar();
            // After shutdown the updater is gone, so the second added bar gets no preferred
            // constraints.
            application.OnShutdown(controlled);
            Rebar afterShutDown = AddBar();

            Assert.False(UpdaterRegistry.IsUpdaterRegistered(updaterId));
            Assert.Equal("(0, -1, 0) 60; (-1, 0, 0) 300", Preferred(added));
            Assert.Equal("none; none", Preferred(afterShutDown));
            // The exterior vertical bar 150 mm from the wall's start: its plane to the start face, its edge 48 mm inside the exterior face.
            Assert.Equal("(-1, 0, 0) 150; (0, -1, 0) 48", Preferred(Bars("Wall A").First(b => Mm(b).X0 == 150 && Mm(b).Y == -62)));
            // For every bar made while the updater ran, each handle's preferred constraint must be
            // its nearest candidate face.
            foreach (Rebar bar in Bars("Wall A").Where(b => b.Id != afterShutDown.Id))
            {
                var constraints = bar.GetRebarConstraintsManager();
                foreach (var handle in constraints.GetAllHandles())
                    Assert.Equal(constraints.GetConstraintCandidatesForHandle(handle).Min(c => c.GetDistanceToTargetHostFace()),
                        constraints.GetPreferredConstraintOnHandle(handle).GetDistanceToTargetHostFace());
            }
        }

        [Fact]
        public void Create_holds_bar_handles_only_to_host_faces_beside_the_bar()
        {
            LinkMainBars();
            Assert.Equal(Result.Succeeded, Run<CreateWallReinforcementCommand>("Wall A"));

            // Exterior horizontal bars 550 mm up: the one under the window to the window's sill, the one right of the door to the wall's base.
            Assert.Equal("(0, 0, 1) 350; (0, -1, 0) 36", Preferred(Bars("Wall A").Single(b => Mm(b).X0 == 15 && Mm(b).Y == -74 && Mm(b).Z0 == 550)));
            // X0 beyond 4650, the door's right jamb, picks the piece right of the door.
            Assert.Equal("(0, 0, -1) 550; (0, -1, 0) 36", Preferred(Bars("Wall A").Single(b => Mm(b).X0 > 4650 && Mm(b).Y == -74 && Mm(b).Z0 == 550)));
        }

        [Fact]
        public void A_diagonal_bar_that_clashes_is_moved_once_by_the_two_radii()
        {
            var wall = _doc.Named<Wall>("Wall A");
            // Each bar is a 12M diagonal at y = -74 mm, rising 2 ft over 2 ft, at 45 degrees, from
            // x.
            Rebar Bar(double x) => Rebar.CreateFromCurves(_doc, RebarStyle.Standard, _doc.Named<RebarBarType>("12M"), null, null, wall, XYZ.BasisY,
                new List<Curve> { Line.CreateBound(new XYZ(x, Ft(-74), 1), new XYZ(x + 2, Ft(-74), 3)) }, RebarHookOrientation.Left, RebarHookOrientation.Left, true, true);
            List<List<Rebar>> bars = null;
            _doc.InTransaction(() =>
            {
                // The first bar clashes with the second group's bar and with the last bar of the larger third group.
                bars = new List<List<Rebar>> { new List<Rebar> { Bar(1) }, new List<Rebar> { Bar(1) }, new List<Rebar> { Bar(10), Bar(1) } };
                RebarCreator.MoveDiagonalRebarByDiameterIfIntersects(_doc, bars, new XYZ(1, 0, 1).Normalize(), XYZ.BasisY,
                    ((LocationCurve)wall.Location).Curve, wall, NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar));
            });

            // A single move gives 12 mm off -74; moving once per clash would give 24.
            Assert.Equal(12, Math.Abs(Mm(bars[0][0]).Y + 74));
        }
    }
}
