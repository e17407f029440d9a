using Xunit;

namespace Hex4.Tests
{
	// tests that drive the UnityEngine stand-in's frame loop, whose state is static, run one at a time
	[CollectionDefinition(Name, DisableParallelization = true)]
	public class PlayerLoopCollection
	{
		public const string Name = "PlayerLoop (services)";
	}
}
