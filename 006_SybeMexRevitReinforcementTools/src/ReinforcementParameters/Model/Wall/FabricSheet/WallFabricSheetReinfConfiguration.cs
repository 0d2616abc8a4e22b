/*
 * The fabric sheet section of the wall configuration: one FabricSheetItemInConfig list, empty
 * until filled.
 */
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.FabricSheet
{
	public class WallFabricSheetReinfConfiguration
	{
		public SingleSideSettings<FabricSheetItemInConfig> AreaFabricSheetSettings = new SingleSideSettings<FabricSheetItemInConfig>();
	}
}
