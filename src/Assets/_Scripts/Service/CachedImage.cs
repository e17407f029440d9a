using UnityEngine;

namespace Alsanor.Hex4
{
	// An image of the ImageCachingService: its place in the atlas and the hash of its data.
	public class CachedImage
	{
		public Sprite sprite;
		/// <summary>
		/// The hash of the image data this sprite was built from.
		/// </summary>
		public int hash;
	}
}
