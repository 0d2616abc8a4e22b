/*
 * Top-level wall reinforcement configuration. It gathers the main bar, U stirrup, edge, diagonal,
 * connection, additional and fabric sheet sections with the common and door settings, and saves
 * itself as XML. Persist takes the folder from WallReinforcementRepository, creates it when
 * missing, and writes the whole object under a given or stored name. The five config block
 * properties start null, and ShouldSerialize methods report whether each is set.
 */
using System.IO;
using SybeMex.Repository.Configuration;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Additional;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.FabricSheet;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;
using SybeMex.Revit.ReinforcementTools.Services;
using SybeMex.Utilities.AppDomainUtils;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall
{
	public class WallReinforcementConfiguration : ConfigurationNameAndGuid, IXmlConfigurationWithPersistance<WallReinforcementConfiguration>
	{
		public bool IsPedefinedConfig { get; set; }

		/// <summary>
		/// Returns true whenever it reaches its end; no path returns false. For example, name "Slab
		/// A" writes "Slab A.xml" in the configs folder, while an empty name writes
		/// ConfigurationName plus ".xml".
		/// </summary>
		public bool Persist(string name = "")
		{
			// Sets the shared MessageGenerator.AcceptAllWarnings flag before writing; the flag
			// stays true after the call returns.
			MessageGenerator.AcceptAllWarnings = true;
			var directory = WallReinforcementRepository.GetPathToConfigs();
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}

			// Blank input such as "" or "   " counts as no name and falls back to the
			// configuration's own name.
			if (string.IsNullOrWhiteSpace(name))
			{
				ApplicationData.SerializeXmlWithPath(this, Path.Combine(directory, ConfigurationName + ".xml"));
			}
			else
			{
				ApplicationData.SerializeXmlWithPath(this, Path.Combine(directory, name + ".xml"));
			}
			
			return true;
		}

		/// <summary>
		/// The five block properties have no initializer, so they are null until assigned.
		/// </summary>
		public WallEdgeReinforcementDifferentFromAnotherSide OpeningEdgeDifferentFromAnotherSideConfigBlock { get; set; }

		public WallEdgeReinforcementPreviewConfiguration OpeningEdgeConfigBlock { get; set; }

		public CustomConfigBaseBase OpeningDiagonalConfigBlock { get; set; }

		public CustomConfigBaseBase PerimEdgeConfigBlock { get; set; }

		public CustomConfigBaseBase PerimDiagonalConfigBlock { get; set; }

		/// <summary>
		/// Each ShouldSerialize method returns true only when its block is non-null; by name, each
		/// pairs with the property it follows.
		/// </summary>
		private bool ShouldSerializeOpeningEdgeDifferentFromAnotherSideConfigBlock()
		{
			return this.OpeningEdgeDifferentFromAnotherSideConfigBlock != null;
		}

		private bool ShouldSerializeOpeningEdgeConfigBlock()
		{
			return this.OpeningEdgeConfigBlock != null;
		}

		private bool ShouldSerializeOpeningDiagonalConfigBlock()
		{
			return this.OpeningDiagonalConfigBlock != null;
		}

		private bool ShouldSerializePerimEdgeConfigBlock()
		{
			return this.PerimEdgeConfigBlock != null;
		}

		private bool ShouldSerializePerimDiagonalConfigBlock()
		{
			return this.PerimDiagonalConfigBlock != null;
		}

		/// <summary>
		/// Every section below is created with the object, so a new configuration starts with no
		/// null section.
		/// </summary>
		public CommonSettings CommonSettings = new CommonSettings();
		public DoorCommonSettings DoorCommonSettings = new DoorCommonSettings();

		public WallMainReinforcementConfiguration WallMainBars = new WallMainReinforcementConfiguration();

		public WallUStirrupReinforcementConfiguration WallUStirrups = new WallUStirrupReinforcementConfiguration();

		public WallEdgeReinforcementConfiguration WallEdgeBars = new WallEdgeReinforcementConfiguration();

		public WallDiagReinforcementConfiguration WallDiagBars = new WallDiagReinforcementConfiguration();

		public WallConnectionsConfiguration WallConnections = new WallConnectionsConfiguration();

		public WallAdditionalReinfConfiguration WallAdditionalBars = new WallAdditionalReinfConfiguration();

		public WallFabricSheetReinfConfiguration WallFabricSheets = new WallFabricSheetReinfConfiguration();
	}
}
