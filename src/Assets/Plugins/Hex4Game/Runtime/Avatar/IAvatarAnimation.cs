/*
 * An avatar animation entry: GetFrameAnimation returns animation layers keyed by int for a list of
 * item ids and a mini id.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IAvatarAnimation : IUpdateable
	{
		int id { get; set; }
		string conditon { get; set; }
		string name { get; set; }
		int avatar { get; set; }
		int space { get; set; }
		Dictionary<int,IAnimationLayer> GetFrameAnimation(List<int> itemIDs, int miniID);
		IAnimationLayer GetAnimationLayerByItemID(int id);
	}
}
