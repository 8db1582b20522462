/*
 * Keeps the pooled friend views in step with every journal friend. It adds any missing view by
 * friend id and refreshes each friend's sprite and name.
 */
using UnityEngine.UI;

public class UIJournalFriendsContainer : UIContainerWithPool<UIJournalFriend, JournalFriend>
{
	protected override string GetKey(JournalFriend origin)
	{
		return origin.Id;
	}

	public void UpdateContainer()
	{
		var friends = MonoSingleton<GameController>.Instance.Journal.GetAllJournalFriends();
		foreach (var friend in friends)
		{
			if (!Contains(friend))
			{
				Add(friend);
			}

			GetByOrigin(friend).UpdateImage();
		}
	}
}
