namespace Alsanor.Hex4
{
	public interface IMP_AvatarWeight : IUpdateable
	{
	}
}
