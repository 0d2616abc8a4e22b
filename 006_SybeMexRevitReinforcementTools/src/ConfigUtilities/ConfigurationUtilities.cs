/*
 * Moves a wall reinforcement configuration off its five older blocks and onto the edge and
 * diagonal item lists. The opening block's side flags are copied straight across. Each block's
 * items go through the generic Fill with a converter for the target kind: ToEdgeItem for edge
 * lists and ToDiagonalItem for diagonal lists. Fill decides per list whether to copy, so lists are
 * filled or skipped independently of one another.
 */
using System.Collections.Generic;
using System.Linq;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;

namespace SybeMex.Revit.ReinforcementTools.ConfigUtilities
{
    /// <summary>
    /// Holds no state; every change lands on the configuration passed in.
    /// </summary>
    public static class ConfigurationUtilities
    {
        /// <summary>
        /// Brings a wall configuration of the older layout up to date, in place: what it kept in
        /// the opening and perimeter preview blocks moves to the edge and diagonal item lists that
        /// the tools and windows read. A side that already has items keeps them, so a second call
        /// adds nothing. With removeOldBlocks the blocks are dropped afterwards, so they are not
        /// saved again. A null configuration is left alone.
        /// </summary>
        public static void CovertFromOldConfig(WallReinforcementConfiguration config, bool removeOldBlocks)
        {
            if (config == null)
            {
                return;
            }

            // WallEdgeBars and its OpeningSettings are read without a null check, so they must be
            // set before the call.
            var openingEdges = config.WallEdgeBars.OpeningSettings;
            // A type pattern is false on null, so without this block the configuration keeps its
            // current NotAsTop and NotAsLeft.
            if (config.OpeningEdgeDifferentFromAnotherSideConfigBlock is WallEdgeReinforcementDifferentFromAnotherSide sides)
            {
                // Unlike the item lists, these flags are overwritten whatever they held, so a
                // repeated call copies them from the block again while the block is still kept.
                openingEdges.NotAsTop = sides.NotAsTop;
                openingEdges.NotAsLeft = sides.NotAsLeft;
            }

            // All four opening sides come from this one preview block. Each side's list is filled
            // or skipped on its own, so a side that already has items keeps them while an empty
            // side beside it is filled.
            if (config.OpeningEdgeConfigBlock is WallEdgeReinforcementPreviewConfiguration preview)
            {
                Fill(openingEdges.TopSettings.Items, preview.OpeningTopEdgeBarSettings, ToEdgeItem);
                Fill(openingEdges.BottomSettings.Items, preview.OpeningBottomEdgeBarSettings, ToEdgeItem);
                Fill(openingEdges.LeftSettings.Items, preview.OpeningLeftEdgeBarSettings, ToEdgeItem);
                Fill(openingEdges.RightSettings.Items, preview.OpeningRightEdgeBarSettings, ToEdgeItem);
            }

            // The perimeter edges and both diagonal lists each have a block of their own. A null
            // block here is fine, because Fill returns at once.
            Fill(config.WallEdgeBars.PerimeterSettings.SideSettings.Items, config.PerimEdgeConfigBlock, ToEdgeItem);
            Fill(config.WallDiagBars.OpeningSettings.SideSettings.Items, config.OpeningDiagonalConfigBlock, ToDiagonalItem);
            Fill(config.WallDiagBars.PerimeterSettings.SideSettings.Items, config.PerimDiagonalConfigBlock, ToDiagonalItem);

            // The blocks are cleared only after every copy above, since each Fill reads its block.
            if (removeOldBlocks)
            {
                config.OpeningEdgeDifferentFromAnotherSideConfigBlock = null;
                config.OpeningEdgeConfigBlock = null;
                config.OpeningDiagonalConfigBlock = null;
                config.PerimEdgeConfigBlock = null;
                config.PerimDiagonalConfigBlock = null;
            }
        }

        /// <summary>
        /// convert also receives the block, so a converter can use values that belong to the whole
        /// block.
        /// </summary>
        private static void Fill<T>(List<T> items, CustomConfigBaseBase block, System.Func<ItemInConfigPreviewVM, CustomConfigBaseBase, T> convert)
        {
            // Example: a block with three items and an empty list gives the list three entries, or
            // fewer if some items have no JoinItemDefinition. A list that already holds one item
            // stays at one.
            if (block == null || items.Count > 0)
            {
                return;
            }

            // Items are taken in block order. An item whose JoinItemDefinition is null is dropped,
            // not converted.
            items.AddRange(block.Items.Select(x => x.JoinItemDefinition).Where(x => x != null).Select(x => convert(x, block)));
        }

        /// <summary>
        /// Edge items take the anchorage and L-shape leg lengths but no bar length, and they do not
        /// read the block.
        /// </summary>
        private static EdgeItemInConfig ToEdgeItem(ItemInConfigPreviewVM item, CustomConfigBaseBase block) => new EdgeItemInConfig
        {
            Count = item.Count,
            RebarBarType = item.RebarBarType,
            AnchorageLength = item.AnchorageLength,
            LShapeLegLength = item.LShapeLegLength,
            EdgeCover = item.EdgeCover,
            EndCover = item.EndCover,
            ExteriorCover = item.ExteriorCover,
            InteriorCover = item.InteriorCover
        };

        /// <summary>
        /// Diagonal items take a bar length instead, and their WallEdge comes from the block's
        /// Position, so every item of one block shares one edge.
        /// </summary>
        private static DiagItemInConfig ToDiagonalItem(ItemInConfigPreviewVM item, CustomConfigBaseBase block) => new DiagItemInConfig
        {
            Count = item.Count,
            RebarBarType = item.RebarBarType,
            BarLength = item.BarLength,
            EdgeCover = item.EdgeCover,
            EndCover = item.EndCover,
            ExteriorCover = item.ExteriorCover,
            InteriorCover = item.InteriorCover,
            WallEdge = block.Position
        };
    }
}
