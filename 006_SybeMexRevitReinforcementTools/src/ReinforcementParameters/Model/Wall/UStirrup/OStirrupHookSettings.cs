/*
 * Hook settings for an O stirrup: a rebar style that defaults to StirrupTie and is marked
 * XmlIgnore so XmlSerializer skips it, a hook type labelled "No Hook" with Id "-1", and a Right
 * orientation.
 */
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using Autodesk.Revit.DB.Structure;
using SybeMex.Revit.ReinforcementTools.Enums;
using Ac.Mui;
using System.Xml.Serialization;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup
{
	public class OStirrupHookSettings
	{
		[XmlIgnore]
		public RebarStyle RebarStyle = RebarStyle.StirrupTie;
		
		public PersistModel RebarHookType = new PersistModel
		{
			Id = "-1",
			Name = Localization.GetString("labelNoHook", "No Hook")
		};

		public RebarHookOrientation RebarHookOrientation = RebarHookOrientation.Right;
	}
}
