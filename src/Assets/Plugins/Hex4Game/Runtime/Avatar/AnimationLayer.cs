namespace Alsanor.Hex4
{
	public class AnimationLayer : IAnimationLayer
	{
		// sprite name prefix of the animation's frames
		public string animationName { get; set; }
		// frames per second
		public int fpaps { get; set; }
		// the layer (sprite) of the avatar that plays it
		public int layer { get; set; }
		// the avatar item it belongs to (AvatarAnimation.BODY_ITEM_ID for the body)
		public int item_id { get; set; }
	}
}
