// Stand-in for Spine's Skeleton and Skin (Spine is not served by any registry here).
namespace Spine
{
	// The posed bones and slots of a SkeletonAnimation; there is no skeleton data here, so it keeps its skin only.
	public class Skeleton
	{
		public Skin skin { get; private set; }

		public void SetSkin(string skinName)
		{
			skin = new Skin(skinName);
		}

		// Puts the slots back to the setup pose: nothing is drawn here.
		public void SetSlotsToSetupPose()
		{
		}
	}

	public class Skin
	{
		public readonly string name;

		public Skin(string name)
		{
			this.name = name;
		}
	}
}
