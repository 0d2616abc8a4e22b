/*
 * Edge bar item: the BarItemInConfigBase fields plus a search distance range and two lengths. It
 * is the base for the extend and additional edge items.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge
{
	public class EdgeItemInConfig : BarItemInConfigBase
	{
		public double MinSearchDist = 0;
		public double MaxSearchDist = 6.561679795;
		public double AnchorageLength = 1.968503937007874;
		/// <summary>
		/// The default is slightly below the AnchorageLength default.
		/// </summary>
		public double LShapeLegLength = 1.9553805774278215;
		 
	}
}
