namespace Alsanor.Hex4
{
	public interface IAdConfig : IUpdateable
	{
	}
}
