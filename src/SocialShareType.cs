/// <summary>
/// Five kinds of shareable progress event, numbered zero to four.
/// </summary>
public enum SocialShareType
{
	LevelCompleted,
	LocationCompleted,
	PetUnlocked,
	AliceSkinUnlocked,
	PlantUnlocked
}
