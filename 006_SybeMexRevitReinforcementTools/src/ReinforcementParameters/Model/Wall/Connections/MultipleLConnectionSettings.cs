/*
 * Holds four separate item lists for an L connection (LOuter, BOuter, LInner and BInner), each a
 * fresh SideSettings<T> for any item type T.
 */
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections
{
	public class MultipleLConnectionSettings<T>
	{
		public SideSettings<T> LOuter = new SideSettings<T>();
		public SideSettings<T> BOuter = new SideSettings<T>();
		public SideSettings<T> LInner = new SideSettings<T>();
		public SideSettings<T> BInner = new SideSettings<T>();
	}
}
