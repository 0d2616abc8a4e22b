/*
 * Holds one item list per side of an opening (top, bottom, left and right) for any item type T.
 */
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common
{
	public class MultipleSidesSettings<T>
	{
		public bool NotAsTop = false;
		public bool NotAsLeft = false;

		/// <summary>
		/// Each side gets its own new instance, so the sides never share a list.
		/// </summary>
		public SideSettings<T> TopSettings = new SideSettings<T>();

		public SideSettings<T> BottomSettings = new SideSettings<T>();

		public SideSettings<T> LeftSettings = new SideSettings<T>();

		public SideSettings<T> RightSettings = new SideSettings<T>();
	}
}
