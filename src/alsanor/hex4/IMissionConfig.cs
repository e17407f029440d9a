namespace Alsanor.Hex4
{
	public interface IMissionConfig : IUpdateable
	{
	}
}
