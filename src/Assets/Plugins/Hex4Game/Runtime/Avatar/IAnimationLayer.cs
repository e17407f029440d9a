namespace Alsanor.Hex4
{
	// One layer (body, t-shirt, mini, hat, hand) of an avatar's frame animation.
	public interface IAnimationLayer
	{
		string animationName { get; }
		int fpaps { get; }
		int layer { get; }
	}
}
