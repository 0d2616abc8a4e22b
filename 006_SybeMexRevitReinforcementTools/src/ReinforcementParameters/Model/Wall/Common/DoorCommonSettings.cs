/*
 * Two door switches, one for perimeter rebar and one for opening rebar, both off by default.
 */
namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common
{
	public class DoorCommonSettings
	{
		public bool CreatePerimeterDoorRebar = false;
		public bool CreateOpeningDoorRebar = false;
	}
}
