/*
 * The diagonal-bar section of the wall configuration, with four separate DiagItemInConfig lists
 * for openings, perimeter, doors and windows, each starting empty.
 */
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal
{
	public class WallDiagReinforcementConfiguration
	{
		public SingleSideSettings<DiagItemInConfig> OpeningSettings = new SingleSideSettings<DiagItemInConfig>();
		public SingleSideSettings<DiagItemInConfig> PerimeterSettings = new SingleSideSettings<DiagItemInConfig>();
		/// <summary>
		/// Door and window items are kept apart from the general opening list.
		/// </summary>
		public SingleSideSettings<DiagItemInConfig> DoorSettings = new SingleSideSettings<DiagItemInConfig>();
		public SingleSideSettings<DiagItemInConfig> WindowSettings = new SingleSideSettings<DiagItemInConfig>();
	}
}
