/*
 * Returns a Sprite per string id; RankView passes it to its items.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface IImageCachingService
	{
		Sprite GetImage(string id);
	}
}
