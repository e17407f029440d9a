namespace Alsanor.Hex4
{
	public interface IEventShopItem : IUpdateable
	{
	}
}
