/// <summary>
/// UI event identifiers numbered from one, so zero matches no member; AdsUpdated is 1 and
/// CharacterFeedingUpdated is 24.
/// </summary>
public enum UIEventType
{
	AdsUpdated = 1,
	ChallengeUpdated,
	MessagesCounterUpdated,
	ProductPurchased,
	OffersExpired,
	GameEventStarted,
	GameEventCompleted,
	SelectFriend,
	PlantIconUpdated,
	MailAdded,
	MailRemoved,
	MagicBoxUpdated,
	UINotificationsUpdated,
	SocialPostShared,
	FrendiesUpdated,
	CoinsUpdated,
	HeartsUpdated,
	StarsUpdated,
	ProgressLoaded,
    RouletteUpdated,
    PNRewardUpdated,
    Match3LevelUpdated,
    CharacterCustomizationUpdated,
    CharacterFeedingUpdated
}
