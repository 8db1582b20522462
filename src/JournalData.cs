using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
/// <summary>
/// The journal's unlocks: the ids of the story photos, friends and animal areas unlocked, and the
/// unlocked fragments of each historical photo. Update takes them from the journal, Apply gives
/// them back after the journal has read its XML.
/// </summary>
[Serializable]
[DataContract]
public class JournalData : BaseData
{
	[Serializable]
	[DataContract]
	public struct PhotoProgress
	{
		[DataMember(Name = "1")]
		public string id;

		[DataMember(Name = "2")]
		public List<string> fragments;
	}

	[DataMember(Name = "1")]
	public List<string> storyPhotos = new List<string>();

	[DataMember(Name = "2")]
	public List<string> friends = new List<string>();

	[DataMember(Name = "3")]
	public List<string> animalAreas = new List<string>();

	[DataMember(Name = "4")]
	public List<PhotoProgress> historicalPhotos = new List<PhotoProgress>();

	public override void Update()
	{
		if (!GameController.HasInstance || GameController.Instance.Journal == null)
			return;
		JournalController journal = GameController.Instance.Journal;
		storyPhotos = journal.GetAllStoryPhotos().Where(x => x.Unlocked).Select(x => x.Id).ToList();
		friends = journal.GetAllJournalFriends().Where(x => x.Unlocked).Select(x => x.Id).ToList();
		animalAreas = journal.GetAllJournalAnimalAreas().Where(x => x.Unlocked).Select(x => x.Id).ToList();
		historicalPhotos = journal.GetAllHistoricalPhotos().Select(x => new PhotoProgress
		{
			id = x.Id,
			fragments = x.fragments.Where(f => f.Unlocked).Select(f => f.Id).ToList()
		}).ToList();
	}

	public override void Apply()
	{
		JournalController journal = GameController.Instance.Journal;
		journal.ApplyProgress(storyPhotos, friends, historicalPhotos.ToDictionary(x => x.id, x => x.fragments));
		journal.ApplyAreaProgress(animalAreas);
	}
}
