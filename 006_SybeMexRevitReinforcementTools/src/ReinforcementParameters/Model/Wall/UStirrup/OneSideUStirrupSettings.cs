/*
 * U stirrup settings for one side: a create switch that is off by default, an O stirrup hook, bar
 * data, and length and cover settings.
 */
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using Autodesk.Revit.DB.Structure;

using SybeMex.Revit.ReinforcementTools.ConfigUtilities;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup
{
	public class OneSideUStirrupSettings
	{
		public bool CreateUStirrups = false;
		public OStirrupHookSettings OStirrupHook = new OStirrupHookSettings();
		/// <summary>
		/// The bar style is set to StirrupTie here, matching the hook's default style.
		/// </summary>
		public RebarBarSettings RebarBar = new RebarBarSettings
		{
			RebarStyle = RebarStyle.StirrupTie,
		};

		public WallUStirrupLengthSettings UStirrupLength = new WallUStirrupLengthSettings();
		public WallUStirrupCoverSettings UStirrupCover = new WallUStirrupCoverSettings();
	}
}
