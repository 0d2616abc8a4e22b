/*
 * Pairs a wall reinforcement configuration with layer info and two rebar id collections: a plain
 * int list and key/value entries. The add methods append without removing duplicates. The two
 * remove methods treat duplicates differently.
 */
using System.Collections.Generic;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;


namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall
{
	public class WallReinforcementInfo
	{
		public HostObjectLayerConfigVM LayerInfo { get; set; }

		public WallReinforcementConfiguration WallReinforcementConfiguration { get; set; } =
			new WallReinforcementConfiguration();

		public List<int> RebarIds { get; set; } = new List<int>();
		public List<RebarKeyAndValue<int, OwnerProperty>> RebarTypeAndIds { get; set;  }  = new List<RebarKeyAndValue<int, OwnerProperty>>();

		public WallReinforcementInfo()
		{
		}

		/// <summary>
		/// Stores the caller's list reference rather than a copy, so later adds and removes change
		/// that list too. RebarIds stays empty.
		/// </summary>
		public WallReinforcementInfo(WallReinforcementConfiguration reinfConfig,
			List<RebarKeyAndValue<int, OwnerProperty>> rebarTypeAndIds,
			HostObjectLayerConfigVM layerInfo)
		{
			this.WallReinforcementConfiguration = reinfConfig;
			RebarTypeAndIds = rebarTypeAndIds;
			LayerInfo = layerInfo;
		}


		/// <summary>
		/// Replaces the config and layer info but appends ids, so a second call keeps the earlier
		/// ones.
		/// </summary>
		public void CreateReinforcementInfo(WallReinforcementConfiguration reinfConfig, List<int> rebarIds,
			HostObjectLayerConfigVM layerInfo)
		{
			this.WallReinforcementConfiguration = reinfConfig;
			this.RebarIds.AddRange(rebarIds);
			this.LayerInfo = layerInfo;
		}

		/// <summary>
		/// Each id in the argument removes one matching entry, the first one found: RebarIds
		/// [5,5,7] minus [5] gives [5,7].
		/// </summary>
		public void RemoveRebarIds(List<int> rebarIds)
		{
			if (rebarIds.Count > 0)
			{
				for (int i = rebarIds.Count - 1; i >= 0; i--)
				{
					this.RebarIds.Remove(rebarIds[i]);
				}
			}
		}

		public void AddRebarIds(List<int> rebarIds)
		{
			RebarIds.AddRange(rebarIds);
		}

		public void AddRebarTypeAndIds(List<RebarKeyAndValue<int, OwnerProperty>> rebarTypeAndIds)
		{
			RebarTypeAndIds.AddRange(rebarTypeAndIds);
		}

		/// <summary>
		/// Walks its own list backwards so RemoveAt leaves lower indices valid, and drops every
		/// entry whose Key appears in the argument: keys [3,4,3] minus [3] leave [4].
		/// </summary>
		public void RemoveRebarTypeAndIds(List<RebarKeyAndValue<int, OwnerProperty>> rebarTypeAndIds)
		{
			if (rebarTypeAndIds.Count > 0)
			{
				for (int i = RebarTypeAndIds.Count - 1; i >= 0; i--)
				{
					for (int j = 0; j < rebarTypeAndIds.Count; j++)
					{
						if (RebarTypeAndIds[i].Key == rebarTypeAndIds[j].Key)
						{
							RebarTypeAndIds.RemoveAt(i);
							break;
						}
					}
					
				}
			}
		}
	}
}
