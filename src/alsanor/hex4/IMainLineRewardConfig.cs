namespace Alsanor.Hex4
{
	public interface IMainLineRewardConfig : IUpdateable
	{
	}
}
