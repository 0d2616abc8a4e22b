/*
 * Perimeter U stirrup settings: a U switch and vertical and horizontal O switches, all off, plus
 * separate vertical and horizontal side settings.
 */
namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup
{
	public class PerimeterUStirrupSettings
	{
		public bool CreatePerimeterUStirrups = false;

		public bool CreateVerticalOStirrups = false;
		public bool CreateHorizontalOStirrups = false;

		public OneSideUStirrupSettings VerticalPerimeterUStirrupSettings = new OneSideUStirrupSettings();
		public OneSideUStirrupSettings HorizontalPerimeterUStirrupSettings = new OneSideUStirrupSettings();
	}
}
