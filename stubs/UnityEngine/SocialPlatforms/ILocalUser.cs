// Stand-in for UnityEngine.SocialPlatforms' ILocalUser (Unity engine not available here).
namespace UnityEngine.SocialPlatforms
{
	// The player signed in to the platform's social service (Social.localUser).
	public interface ILocalUser
	{
		string id { get; }
	}
}
