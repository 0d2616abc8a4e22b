/*
 * Two flags, NotAsTop and NotAsLeft, both false by default.
 */
namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge
{
	public class WallEdgeReinforcementDifferentFromAnotherSide
	{
		public bool NotAsTop = false;
		public bool NotAsLeft = false;
	}
}
