/// <summary>
/// Holds a provider id, a social id and a social display name.
/// </summary>
public class SocialData
{
	public string ProviderID;

	public string SocialID;

	public string SocialName;

	public SocialData(string pID, string sID, string sName)
	{
		this.ProviderID = pID;
		this.SocialID = sID;
		this.SocialName = sName;
	}
}
