namespace Alsanor.Hex4
{
	public interface IAvatarItem : IUpdateable
	{
	}
}
