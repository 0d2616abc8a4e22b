/*
 * Diagonal bar item: the shared bar fields plus a search range whose minimum defaults to 0, a bar
 * length, and the wall edge, which defaults to Top.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal
{
	public class DiagItemInConfig : BarItemInConfigBase
	{
		public double MinSearchDist = 0;
		public double MaxSearchDist = 6.561679795;
		public double BarLength = 1.968503937007874;
		public PositionName WallEdge = PositionName.Top;
	}
}
