namespace Pitaya.Services
{
	/// <summary>Where an invite or share goes.</summary>
	public enum SocialType
	{
		None,
		Facebook,
		Twitter,
		Line
	}
}
