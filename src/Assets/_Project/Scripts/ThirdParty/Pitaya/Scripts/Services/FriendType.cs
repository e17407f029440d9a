namespace Pitaya.Services
{
	/// <summary>Which friends the server lists: all of them, or those the player invited.</summary>
	public enum FriendType
	{
		AllFriend,
		InvitedFriend
	}
}
