/*
 * One U stirrup item: search range, wall edge, bar shape (UShape), bar and hook types, O shape
 * options, lengths, covers, layout reference, and spacing with start and end offsets. It does not
 * derive from BarItemInConfigBase, but it repeats that class's bar type and three covers with the
 * same defaults.
 */
using Autodesk.Revit.DB.Structure;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup
{
	public class UStirrupItemInConfig
	{
		public double MinSearchDist = 0;
		
		public double MaxSearchDist = 6.561679795;
		public PositionName WallEdge = PositionName.Top;
		public BarShape BarShape = BarShape.UShape;
		public PersistModel RebarBarType = new PersistModel { Id = "-1", Name = Localization.GetString("labelSelectFromList", "Select from list") };
		/// <summary>
		/// EqualOffsets starts false, although StartOffset and EndOffset share one default.
		/// </summary>
		public bool EqualOffsets = false;
		public bool CreateOShape = false;
		public double MinLength = 0.49212598425;
		public double BarLength = 1.968503937007874;
		public double WidthForOShape = 0;
		public double EdgeCover = 0.12467191601049868;
		public double InteriorCover = 0.19685039370078738;
		public double ExteriorCover = 0.19685039370078738;
		public LayoutReference LayoutRef = LayoutReference.DoorEdge;
		/// <summary>
		/// Spacing defaults to the same value as MinLength.
		/// </summary>
		public double Spacing = 0.49212598425;
		public double StartOffset = 0.16404199475;
		public double EndOffset = 0.16404199475;
		public PersistModel RebarHookType = new PersistModel { Id = "-1", Name = Localization.GetString("labelNoHook", "No Hook") };
	}
}
