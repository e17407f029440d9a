namespace Alsanor.Hex4
{
	public interface IMP_RecipeWeight : IUpdateable
	{
	}
}
