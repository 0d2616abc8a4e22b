/*
 * The wall-connection section of the wall configuration, holding only the L-connection lists,
 * typed to LConnectionItemInConfig.
 */
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections
{
	public class WallConnectionsConfiguration
	{
		public MultipleLConnectionSettings<LConnectionItemInConfig> LConnectionSettings = new MultipleLConnectionSettings<LConnectionItemInConfig>();
	}
}
