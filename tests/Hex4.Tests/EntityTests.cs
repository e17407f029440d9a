/*
 * Tests an entity system over an EntityCache: the system sees an entity only while it has the
 * Reloadable component, and Execute gives it the component ids that Reloadable lists.
 */
using Alsanor.Hex4;
using Entitas;
using Xunit;

namespace Hex4.Tests
{
	public class EntityTests
	{
		static EntityCache NewCache()
		{
			var cache = new EntityCache();
			cache.Init();
			return cache;
		}

		[Fact]
		public void SystemFindsAnItemWhileItHasItsComponents()
		{
			var cache = NewCache();
			var system = new ReloadBeforeHandleItemSystem { repo = cache };
			system.Init();
			Assert.True(system.isEmpty);

			Entity item = cache.CreateEntity();
			item.AddComponent<Reloadable>(CId.ReloadingBeforeHandleItem).componentIdsToReload = new[] { CId.ToRotate };
			Assert.False(system.isEmpty);

			system.Execute();
			Assert.True(item.HasComponent(CId.ToRotate));

			// Without that component the entity leaves the system's set again.
			item.RemoveComponent(CId.ReloadingBeforeHandleItem);
			Assert.True(system.isEmpty);
		}
	}
}
