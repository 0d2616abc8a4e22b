using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SybeMex.Revit.ReinforcementTools.Commands;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.RebarHost;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using Xunit;

namespace SybeMex.Tests
{
    /// <summary>
    /// The column job on one 3000 mm column, 800 x 400, with four sloped corbels of one type
    /// (300 mm out, 400 mm high at the column, 200 mm at the front, 200 mm long, their tops at
    /// 2500 mm): W alone on its -x face, N1 and S1 facing each other across it at x = -150, and N2
    /// beside N1 at x = 150.
    /// </summary>
    public class ColumnCorbelAndMainBarTests : CommandTestBase
    {
        public ColumnCorbelAndMainBarTests() : base("corbels.xml")
        {
        }

        /// <summary>Runs the job with 30 mm covers; each bar set as "positions" and its curves' points (mm).</summary>
        private List<string> Bars(ColumnReinforcementConfig config)
        {
            config.ConfigurationName = "C";
            config.GUID = Guid.NewGuid().ToString();
            config.Covers = new ColumnCover { Top = Ft(30), Bottom = Ft(30), Left = Ft(30), Right = Ft(30) };
            config.Persist();
            Link(ToolType.ColumnReinforcement, "800x400", config.GUID, config.ConfigurationName);
            Assert.Equal(Result.Succeeded, Run<CreateColumnReinforcementCommand>("Column C"));
            return RebarHostData.GetRebarHostData(_doc.Named<Element>("Column C")).GetRebarsInHost().Select(bar => $"{bar.NumberOfBarPositions} " + Points(bar)).ToList();
        }

        /// <summary>Two 12M corbel bars of the row, 25 mm above the bottom and endOffset below the top.</summary>
        private static ColumnReinforcementConfig CorbelBars(RowPosition row, double endOffset)
        {
            var corbel = new ColumnCorbelTypeConfig { CorbelType = Type("Concrete Corbel\n300x400") };
            corbel.Items.Add(new ColumnCorbelItemInConfig { RowPos = row, Count = 2, RebarBarType = Type("12M"), StartOffset = Ft(25), EndOffset = Ft(endOffset) });
            var config = new ColumnReinforcementConfig();
            config.CorbelBarConfig.Types.Add(corbel);
            return config;
        }

        /// <summary>
        /// Three 16M bars on the bottom face, measured from their ends, 25 mm up from the bottom and
        /// 500 mm down from the top, so short of the top crank's band; the given bar is shifted 100 mm.
        /// </summary>
        private static ColumnReinforcementConfig CrankedBars(int shiftedBar, double anchorTop)
        {
            var config = new ColumnReinforcementConfig();
            config.MainBarConfig.MeasureFromBarEnd = true;
            config.MainBarConfig.Items.Add(new ColumnMainItemInConfig
            {
                RowPos = RowPosition.Bot1, VerPos = VerticalPosition.BottomStirrup, HorPos = HorizontalPosition.FromLeft, Count = 3, RebarBarType = Type("16M"),
                StartOffset = Ft(25), EndOffset = Ft(500), CrankTopHorDist = Ft(30), CrankTopVerDist = Ft(100), DistFromTop = Ft(300),
                RebarNr = shiftedBar, AdditionalOffset = Ft(100), AnchorTop = anchorTop
            });
            return config;
        }

        [Fact]
        public void A_paired_corbel_too_shallow_for_the_front_leg_gets_one_sloped_bottom_bar_in_each_corbel()
        {
            // N1's bars lie in N1 and, mirrored, in S1, as the single corbels' bars lie in theirs.
            Assert.Equal(new[]
            {
                "2 -675 75 2320.6 > -435.6 75 2161", "2 -75 475 2320.6 > -75 235.6 2161", "2 -75 -463 2320.6 > -75 -223.6 2161",
                "2 225 475 2320.6 > 225 235.6 2161"
            }, Bars(CorbelBars(RowPosition.Bar4, 190)));
        }

        [Fact]
        public void A_corbel_pairs_with_the_one_facing_it_and_the_corbel_beside_it_keeps_its_own_bars()
        {
            Assert.Equal(new[] { "1 -669 75 2469 > -669 -75 2469", "2 -75 469 2469 > -225 469 2469", "1 225 469 2469 > 75 469 2469" },
                Bars(CorbelBars(RowPosition.Bar5, 25)));
        }

        [Fact]
        public void Only_the_bar_that_reaches_the_top_band_is_cranked_and_the_others_stay_straight_in_place()
        {
            Assert.Equal(new[] { "1 -370 -162 125 > -370 -162 2300 > -370 -132 2400 > -370 -132 2600", "2 0 -162 25 > 0 -162 2500" },
                Bars(CrankedBars(1, 0)));
        }

        [Fact]
        public void Bars_of_one_length_and_start_around_a_shorter_one_are_placed_once()
        {
            // Anchored at the top, the middle bar's shift makes it 100 mm shorter than the outer two.
            Assert.Equal(new[] { 2, 1 }, Bars(CrankedBars(2, Ft(800))).Select(x => int.Parse(x.Split(' ')[0])));
        }
    }
}
