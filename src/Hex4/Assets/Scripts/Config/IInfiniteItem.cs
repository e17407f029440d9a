namespace Alsanor.Hex4
{
	public interface IInfiniteItem : IUpdateable
	{
	}
}
