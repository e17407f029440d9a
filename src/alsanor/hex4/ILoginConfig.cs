namespace Alsanor.Hex4
{
	public interface ILoginConfig : IUpdateable
	{
	}
}
