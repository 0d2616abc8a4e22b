/*
 * Settings for one fabric sheet placement: major bar, bar type, covers, lap splice lengths and
 * position, horizontal and vertical alignment, and sheet layout direction.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using Autodesk.Revit.DB.Structure;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.FabricSheet
{
	public class FabricSheetItemInConfig
	{
		public MajorRebar MajorBar;
		/// <summary>
		/// Id "-1" with a "Select from list" label stands for no type chosen yet.
		/// </summary>
		public PersistModel RebarBarType = new PersistModel { Id = "-1", Name = Localization.GetString("labelSelectFromList", "Select from list") };
		public double ExteriorCover = 0.19685039370078738;
		public double MajorLapSpliceLength = 1.968503937;
		public double MinorLapSpliceLength = 1.968503937;
		public FabricLapSplicePosition LapSplicePosition;
		public FabricSheetAlignment HorLayoutRule = FabricSheetAlignment.Center;
		public FabricSheetAlignment VerLayoutRule = FabricSheetAlignment.Center;
		/// <summary>
		/// Unlike ExteriorCover, InteriorCover has no initializer and starts at 0.
		/// </summary>
		public double InteriorCover;
		public MajorRebar SheetLayoutDirection;

	}
}
