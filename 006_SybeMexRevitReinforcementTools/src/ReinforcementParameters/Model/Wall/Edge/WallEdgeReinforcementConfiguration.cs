/*
 * The edge-bar section of the wall configuration. Opening edges get per-side lists through
 * MultipleSidesSettings. Openings, doors, windows, perimeter and additional bars each get one
 * list. Extended items go to openings, doors and windows, and plain edge items go to the
 * perimeter.
 */
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge
{
	public class WallEdgeReinforcementConfiguration
	{
		public MultipleSidesSettings<EdgeItemInConfig> OpeningSettings = new MultipleSidesSettings<EdgeItemInConfig>();
		/// <summary>
		/// OpeningsSettings differs from OpeningSettings by one letter and holds extended items in
		/// a single list.
		/// </summary>
		public SingleSideSettings<ExtendEdgeItemInConfig> OpeningsSettings = new SingleSideSettings<ExtendEdgeItemInConfig>();
		public SingleSideSettings<ExtendEdgeItemInConfig> DoorSettings = new SingleSideSettings<ExtendEdgeItemInConfig>();
		public SingleSideSettings<ExtendEdgeItemInConfig> WindowSettings = new SingleSideSettings<ExtendEdgeItemInConfig>();
		public SingleSideSettings<EdgeItemInConfig> PerimeterSettings = new SingleSideSettings<EdgeItemInConfig>();
		
		public SingleSideSettings<AddEdgeItemInConfig> AdditionalSettings = new SingleSideSettings<AddEdgeItemInConfig>();
	}
}
