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

			item.RemoveComponent(CId.ReloadingBeforeHandleItem);
			Assert.True(system.isEmpty);
		}

		[Fact]
		public void CollectionHoldsExactlyTheItemsWithAllItsComponents()
		{
			var cache = NewCache();
			Entity placed = cache.CreateEntity();
			placed.AddComponent<BoardPosition>(CId.BoardPosition).index = 7;
			Entity activated = cache.CreateEntity();
			activated.AddComponent<BoardPosition>(CId.BoardPosition).index = 3;
			activated.AddComponent<Activated>(CId.Activated);

			EntityCollection collection = cache.GetCollection(new[] { CId.BoardPosition, CId.Activated });
			Assert.Equal(new[] { activated }, collection.GetEntities());
			Assert.Same(collection, cache.GetCollection(new[] { CId.Activated, CId.BoardPosition }));

			Assert.Same(placed.GetComponent<BoardPosition>(CId.BoardPosition), placed.EnsureComponent<BoardPosition>(CId.BoardPosition));
			placed.EnsureComponent<Activated>(CId.Activated);
			Assert.Equal(new[] { activated, placed }, collection.GetEntities());

			activated.PreventComponent(CId.Activated);
			activated.PreventComponent(CId.Activated);
			Assert.Equal(new[] { placed }, collection.GetEntities());

			cache.DestroyEntity(placed);
			Assert.True(collection.isEmpty);
			Entity reused = cache.CreateEntity();
			Assert.Same(placed, reused);
			Assert.False(reused.HasComponent(CId.BoardPosition));
			Assert.Null(reused.GetComponent<BoardPosition>(CId.BoardPosition));
		}
	}
}
