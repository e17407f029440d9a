namespace Alsanor.Hex4
{
	public class LocalMailData
	{
	}
}
