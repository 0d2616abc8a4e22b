/*
 * Opening U stirrup settings: a master switch, a search distance range, per-side U and O stirrup
 * switches, and one OneSideUStirrupSettings per side of the opening. Every boolean starts false.
 */
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using System.Xml.Serialization;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup
{
	public class OpeningUStirrupSettings
	{
		public bool CreateOpeningsUStirrups = false;

		public double MinSearchDist = 0.0;
		public double MaxSearchDist = 6.561679795;


		public bool NotAsTop = false;
		public bool NotAsLeft = false;

		/// <summary>
		/// XmlIgnore keeps this flag out of XmlSerializer output, so after a load through that
		/// serializer it is back to false.
		/// </summary>
		[XmlIgnore]
		public bool IsRebarStyleUpdated = false;

		public bool CreateTopOpeningUStirrups = false;

		public bool CreateBottomOpeningUStirrups = false;
		public bool CreateLeftOpeningUStirrups = false;
		public bool CreateRightOpeningUStirrups = false;

		/// <summary>
		/// The O stirrup switches sit apart from the U switches, giving each side one of each.
		/// </summary>
		public bool CreateTopOpeningOStirrups = false;
		public bool CreateBottomOpeningOStirrups = false;
		public bool CreateLeftOpeningOStirrups = false;
		public bool CreateRightOpeningOStirrups = false;

		public OneSideUStirrupSettings TopOpeningUStirrupSettings = new OneSideUStirrupSettings();
		public OneSideUStirrupSettings BottomOpeningUStirrupSettings = new OneSideUStirrupSettings();
		public OneSideUStirrupSettings LeftOpeningUStirrupSettings = new OneSideUStirrupSettings();
		public OneSideUStirrupSettings RightOpeningUStirrupSettings = new OneSideUStirrupSettings();
	}
}
