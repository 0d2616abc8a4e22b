/*
 * Main bar settings for a wall. The configuration holds an external and an internal layer. Each
 * layer has a cover, a major bar direction, and vertical and horizontal bar settings. Each of
 * those has a create switch, bar data, a length step and cover offsets.
 */
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main
{
	public class LayerMainBarSettings
	{
		public double Cover = 0.09842519685039369;

		/// <summary>
		/// Horizontal is the default major direction for each new layer.
		/// </summary>
		public MajorRebar MajorBar = MajorRebar.Horizontal;
		public MainBarSettings VerticalBarSettings = new MainBarSettings();
		public MainBarSettings HorizontalBarSettings = new MainBarSettings();
		public LayerSideName CoverSide = LayerSideName.Default;
	}

	public class MainBarSettings
	{
		/// <summary>
		/// Off by default in all four MainBarSettings that a fresh configuration builds.
		/// </summary>
		public bool CreateRebar = false;
		public RebarBarSettings RebarBar = new RebarBarSettings();
		public WallMainBarLengthSettings MainBarLength = new WallMainBarLengthSettings();
		public WallMainBarCoverSettings MainBarCover = new WallMainBarCoverSettings();
	}

	public class WallMainBarCoverSettings
	{
		public DistanceOption DistOption = DistanceOption.DistanceBoth;
		/// <summary>
		/// Both end offsets start equal.
		/// </summary>
		public double EndOffset1 = 0.049212598425196846;
		public double EndOffset2 = 0.049212598425196846;
		public double DistanceFromEdge = 0.4921259842519685;
	}

	public class WallMainBarLengthSettings
	{
		public double Step = 0.6561679790026247;
	}

	public class WallMainReinforcementConfiguration
	{
		public LayerMainBarSettings ExternalLayerMainBarSettings = new LayerMainBarSettings();
		public LayerMainBarSettings InternalLayerMainBarSettings = new LayerMainBarSettings();
	}
}
