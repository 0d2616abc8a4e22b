/*
 * Stirrup length settings: a distance option left at its enum default, an A segment length, a
 * step, and a distance from the edge.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup
{
	public class WallUStirrupLengthSettings
	{
	
		public DistanceOption DistOption;
		public double ASegmentLength = 1.2992125984251968;
		public double Step = 1.3123359580052494;
		public double DistanceFromEdge = 0.16404199475065617;
	}
}
