/*
 * Saves and restores building progress. Init converts legacy string names and skins into
 * SerializableID fields. Update snapshots every building that is not in its default state from the
 * live locations, and Apply writes the stored purchases, state and current skin back to the
 * matching buildings. isBuilded answers queries against the stored list only, so it reflects the
 * last Update or load.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
[DataContract]
public class BuildingData : BaseData
{
	[Serializable]
	[DataContract]
	public class SBuilding
	{
		[DataMember(Name = "1")]
		public SerializableID NameId = new SerializableID();

		[DataMember(Name = "2")]
		public SerializableID CurrentSkinId = new SerializableID ();

		[DataMember(Name = "3")]
		public Building.State State;

		[DataMember(Name = "4")]
		public List<SerializableID> SkinIDs = new List<SerializableID>();

		[Obsolete("use NameId")]
		public string Name;

		[Obsolete("use CurrentSkinId")]
		public string CurrentSkin;

		[Obsolete("use SkinIDs")]
		public List<string> Skins;

		public void Init()
		{
			var objectIdSettings = SingleScriptableObject<ObjectIdSettings>.Asset;;
			// Fills the ID from the legacy string, then the legacy fields are nulled so they are
			// not carried into later saves.
			objectIdSettings.Buildings.InitializeField(ref NameId, Name);
			objectIdSettings.BuildingSkins.InitializeField(ref CurrentSkinId, CurrentSkin);
			Name = null;
			CurrentSkin = null;
			// Legacy skins replace SkinIDs only when that list has entries; otherwise any existing
			// SkinIDs are left as they are.
			if (Skins != null && Skins.Count > 0)
			{
				SkinIDs = new List<SerializableID>(Skins.Count);
				foreach (var skin in Skins)
				{
					var s = new SerializableID();
					s.Initialize(objectIdSettings.BuildingSkins, skin);
					SkinIDs.Add(s);
				}
				Skins = null;
			}

		}
	}
	[DataMember(Name = "1")]
	public List<SBuilding> buildings = new List<SBuilding>();

	public void Init()
	{
		foreach (var building in buildings)
			building.Init ();
	}

	public override void Update ()
	{
		base.Update ();
		Dictionary<string, Building> buildInstances = GameController.Instance.Locations.GetBuildings ();
		// A null or empty building set returns before Clear, so the previously saved list survives
		// when no buildings are loaded.
		if (buildInstances == null)
			return;

		if (buildInstances.Count == 0)
			return;

		buildings.Clear ();
		foreach(var singleData in buildInstances)
		{
			Building build = singleData.Value;
			// Buildings in their default state are not stored, so they simply keep their defaults
			// on Apply.
			if (build.IsDefaultState ())
				continue;

			SBuilding sBuild = new SBuilding ();
			sBuild.NameId = SingleScriptableObject<ObjectIdSettings>.Asset.Buildings.Create(build.buildingName);
			sBuild.CurrentSkinId = SingleScriptableObject<ObjectIdSettings>.Asset.BuildingSkins.Create(build.CurrentSkin);
			sBuild.State = build.CurrentState;
			sBuild.SkinIDs = new List<SerializableID>();

			// Only purchased skin options are recorded, keyed by the option's dictionary key.
			foreach (var opt in build.SkinOptions)
			{
				if (opt.Value.Purchased)
					sBuild.SkinIDs.Add (SingleScriptableObject<ObjectIdSettings>.Asset.BuildingSkins.Create(opt.Key));
			}

			buildings.Add (sBuild);
		}
	}

	public override void Apply ()
	{
		foreach (var building in buildings)
		{
			// Saved entries whose name no longer resolves to a building are skipped silently.
			Building build = GameController.Instance.Locations.GetBuildingByName (building.NameId.StringID);
			if (build == null)
				continue;
			// Purchases are marked first, then the state and current skin are applied.
			foreach (var skin in building.SkinIDs)
				build.SetPurchased (skin.StringID);
			build.SetInitialState (building.State);
			build.SetInitialSkin (building.CurrentSkinId.StringID);
		}
	}

	public bool isBuilded(string buildingID)
	{
		// True only for a stored entry with this name in the Built state.
		return buildings.Find (x => x.NameId.StringID == buildingID && x.State == Building.State.Built) != null;
	}
}
