namespace Alsanor.Hex4
{
	public interface IMP_Position_Forbidden : IUpdateable
	{
	}
}
