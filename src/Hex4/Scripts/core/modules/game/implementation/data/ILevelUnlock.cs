namespace Alsanor.Hex4
{
	public interface ILevelUnlock : IUpdateable
	{
	}
}
