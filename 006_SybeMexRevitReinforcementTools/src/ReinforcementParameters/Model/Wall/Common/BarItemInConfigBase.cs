/*
 * Base data for one configured bar item, inherited by the diagonal and edge item classes: count,
 * bar type, edge bending, covers, and layer and cover sides.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common
{
	public class BarItemInConfigBase
	{
		public int Count = 0;
		/// <summary>
		/// Id "-1" with a "Select from list" label stands for a bar type not yet chosen.
		/// </summary>
		public PersistModel RebarBarType = new PersistModel { Id = "-1", Name = Localization.GetString("labelSelectFromList", "Select from list") };
		public bool BendBarsAtEdge = true;
		public double EdgeCover = 0.12467191601049868;
		public double InteriorCover = 0.19685039370078738;
		public double ExteriorCover = 0.19685039370078738;
		public double EndCover = 0.09842519685039369;
		public LayerSideName LayerSide = LayerSideName.External;
		public LayerSideName CoverSide = LayerSideName.Default;
	}
}
