namespace Alsanor.Hex4
{
	public interface IGachaItem : IUpdateable
	{
	}
}
