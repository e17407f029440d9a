namespace Alsanor.Hex4
{
	public interface ILuckyBagItem : IUpdateable
	{
	}
}
