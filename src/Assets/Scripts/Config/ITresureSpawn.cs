namespace Alsanor.Hex4
{
	public interface ITresureSpawn : IUpdateable
	{
	}
}
