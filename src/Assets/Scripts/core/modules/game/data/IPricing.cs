/*
 * Read-only view of the game's prices: currency, energy and coin packages, each in a normal and a
 * discount list, plus single costs for refilling lives and for the gacha. The two lookups find a
 * package by its product id.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IPricing : IUpdateable
	{
		int refillLivesPrice { get; }
		IList<CurrencyPackage> packages { get; }
		IList<CurrencyPackage> firstPackages { get; }
		IList<CurrencyPackage> discountPackages { get; }
		IList<EnergyPackage> energyPackages { get; }
		IList<EnergyPackage> discountEnergyPackages { get; }
		IList<CoinPackage> coinPackages { get; }
		IList<CoinPackage> discountCoinPackages { get; }
		int gachaCoinCost { get; }
		int gachaTicketCost { get; }
		int gachaCoinCostDiscount { get; }
		CurrencyPackage GetDiscountPackage(string productId);
		CurrencyPackage GetPackage(string productId);
	}
}
