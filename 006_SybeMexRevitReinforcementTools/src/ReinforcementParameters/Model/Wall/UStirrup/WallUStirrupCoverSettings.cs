/*
 * Four stirrup covers: two edge covers sharing one default, and external and internal covers
 * sharing a larger one.
 */
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup
{
	public class WallUStirrupCoverSettings
	{
		public double EdgeCover = 0.09842519685039369;
		public double EdgeCover2 = 0.09842519685039369;
		public double ExternalCover = 0.12467191601049868;
		public double InternalCover = 0.12467191601049868;
	}
}
