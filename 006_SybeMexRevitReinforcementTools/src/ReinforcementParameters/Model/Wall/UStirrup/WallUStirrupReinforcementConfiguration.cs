/*
 * The U stirrup section of the wall configuration: opening settings with per-side stirrup
 * switches, item lists for openings, doors and windows, and perimeter settings. Each part is its
 * own instance, created empty or switched off.
 */
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;


namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup
{
	public class WallUStirrupReinforcementConfiguration
	{
		public OpeningUStirrupSettings OpeningUStirrupSettings = new OpeningUStirrupSettings();
		public SingleSideSettings<UStirrupItemInConfig> OpeningSettings = new SingleSideSettings<UStirrupItemInConfig>();
		public SingleSideSettings<UStirrupItemInConfig> DoorSettings = new SingleSideSettings<UStirrupItemInConfig>();
		public SingleSideSettings<UStirrupItemInConfig> WindowSettings = new SingleSideSettings<UStirrupItemInConfig>();
		public PerimeterUStirrupSettings PerimeterUStirrupSettings = new PerimeterUStirrupSettings();
	}
}
