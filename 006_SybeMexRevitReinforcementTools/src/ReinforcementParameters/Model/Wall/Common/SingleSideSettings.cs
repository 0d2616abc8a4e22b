/*
 * Wraps a single SideSettings<T> item list, for settings that have no per-side split.
 */
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common
{
	public class SingleSideSettings<T>
	{
		public SideSettings<T> SideSettings = new SideSettings<T>();
	}
}
