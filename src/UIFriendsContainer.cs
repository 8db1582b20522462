/*
 * Rebuilds the friends list from a list of friend infos, keyed by user Id.
 */
using System.Collections.Generic;

public class UIFriendsContainer : UIContainerWithPool<UIFriend, Friend>
{
	protected override string GetKey(Friend origin)
	{
		return origin.UserInfo.Id;
	}

	public void UpdateContainer( List<FacebookActions.FriendInfo> list)
	{
		// Clearing first drops the entries from any earlier list. Without it, re-adding existing
		// keys would clash.
		Clear();
		foreach(FacebookActions.FriendInfo n in list){
			Friend data = new Friend();
			data.UserInfo = n;
			data.Key = n.Id;
			this.Add(data);
		}
	}
}
