/*
 * Feeds JSON text through JSON.Deserialize into the game's Update readers and, for the shop data,
 * back out through Export and JSON.Serialize, checking the values read, the defaults kept and the
 * exceptions thrown.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using Xunit;

namespace Hex4.Tests
{
	// The JSON rules the configs and the saved user rest on, through the game's own readers.
	public class JsonTests
	{
		[Fact]
		public void BoostsConfig_ReadsItsConfigText_AndKeepsItsDefaultsForMissingPrices()
		{
			string text = @"{
				""discountClimberContinuePrice"": 3,
				""postGamePackages"": [
					{ ""price"": 9, ""moves"": 5, ""boosts"": [""TileClear""] },
					{ ""price"": 15, ""moves"": 10, ""boosts"": [""TileClear"", ""Hailstorm""] }
				],
				""postGamePackagesDiscount"": [ { ""price"": 6, ""moves"": 5, ""boosts"": [] } ]
			}";

			BoostsConfig config = new BoostsConfig();
			config.Update(JSON.Deserialize(text));

			// climberContinuePrice is not in the text, so 10 is the config's own default; the
			// discount price comes from discountClimberContinuePrice.
			Assert.Equal(10, config.climberContinuePrice);
			Assert.Equal(3, config.climberDiscountContinuePrice);
			Assert.Equal(9, config.GetPackage(0).price);
			Assert.Equal(new[] { BoostType.TileClear, BoostType.Hailstorm }, config.GetPackage(1).boosts);
			// Index 7 is past the two packages in the text, yet GetPackage gives a package of 10
			// moves, as package 1 has.
			Assert.Equal(10, config.GetPackage(7).moves);
			Assert.Equal(6, config.GetDiscountPackage(0).price);
		}

		[Fact]
		public void EventShopData_SavedAsJsonText_ReadsBackTheSameCounts()
		{
			EventShopData shop = new EventShopData();
			shop.AddShopItem(7, 101, 2);
			shop.AddShopItem(7, 102, 1);
			shop.AddShopItem(8, 101, 4);
			shop.AddEventCurrency(7, 30);

			string saved = JSON.Serialize(shop.Export());
			JSONNode node = JSON.Deserialize(saved);
			EventShopData loaded = new EventShopData();
			loaded.Update(node);

			// Serializing the parsed node again gives the saved text unchanged, so the round trip
			// keeps the text as well as the counts.
			Assert.Equal(saved, JSON.Serialize(node));
			Assert.Equal(2, loaded.GetShopItemNum(7, 101));
			Assert.Equal(1, loaded.GetShopItemNum(7, 102));
			Assert.Equal(4, loaded.GetShopItemNum(8, 101));
			// A shop item that was never added reads as 0.
			Assert.Equal(0, loaded.GetShopItemNum(8, 102));
			Assert.Equal(30, loaded.GetEventCurrency(7));
		}

		[Fact]
		public void UIFlow_RejectsAConfigWithoutTransitions_AndMalformedText()
		{
			UIFlow flow = new UIFlow();

			KeyNotFoundException missing = Assert.Throws<KeyNotFoundException>(
				() => flow.Update(JSON.Deserialize(@"{ ""screens"": [], ""defaultFinalState"": ""intro"" }")));
			Assert.Contains("transitions", missing.Message);
			Assert.Throws<FormatException>(() => JSON.Deserialize(@"{ ""screens"": [ , ""transitions"": [] }"));
		}
	}
}
