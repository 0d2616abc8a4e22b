/*
 * Extended edge item: the edge item fields plus an Extension, left at its enum default, and a wall
 * edge set to Bottom.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge
{
	public class ExtendEdgeItemInConfig : EdgeItemInConfig
	{
		public ExtensionName Extension;
		public PositionName WallEdge = PositionName.Bottom;
	}
}
