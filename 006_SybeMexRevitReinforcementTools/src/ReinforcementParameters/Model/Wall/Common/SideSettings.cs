/*
 * Wraps a list of items of type T, empty until filled.
 */
using System.Collections.Generic;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common
{
	public class SideSettings<T>
	{
		public List<T> Items = new List<T>();
	}
}
