/*
 * Looks up an avatar item's weights (IMP_ItemWeight) by its id.
 */
namespace Alsanor.Hex4
{
	public interface IMP_ItemWeightDic : IUpdateable
	{
		IMP_ItemWeight GetItemWeight(int id);
	}
}
