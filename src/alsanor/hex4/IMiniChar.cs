namespace Alsanor.Hex4
{
	public interface IMiniChar : IUpdateable
	{
	}
}
