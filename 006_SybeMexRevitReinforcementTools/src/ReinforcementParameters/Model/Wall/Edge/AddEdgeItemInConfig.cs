/*
 * Additional edge bar item, which adds a bar shape (Straight) and a wall edge (Bottom) to the edge
 * item fields.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;


namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge
{
	public class AddEdgeItemInConfig : EdgeItemInConfig
	{
		public BarShape BarShape = BarShape.Straight;
		public PositionName WallEdge = PositionName.Bottom;
		/// <summary>
		/// Defaults to the same value as the inherited EndCover.
		/// </summary>
		public double StartCover = 0.09842519685039369;
	}
}
