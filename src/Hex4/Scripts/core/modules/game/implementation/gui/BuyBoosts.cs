using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	// Adds amount of the boost boostPurchase names to the user's stock; when pay, for its price in coins
	// (the boost's skill: cost_1 for one, cost_3 for three), and only if the user has them. Then completeHandler.
	public class BuyBoosts : Command
	{
		[Inject]
		public int amount { get; set; }

		[Inject]
		public bool pay { get; set; }

		[Inject]
		public IUser user { get; set; }

		[Inject]
		public IBoostPurchase boostPurchase { get; set; }

		[Inject]
		public IBuyBoostsEnvironment buyBoostsEnvironment { get; set; }

		[Inject]
		public SaveUserSignal saveUser { get; set; }

		[Inject]
		public UpdateAppUISignal updateAppUI { get; set; }

		[Inject]
		public Pitaya.Services.IPitayaService pitaya { get; set; }

		public override void Execute()
		{
			// the rewards hand on every reward type above 100 (gift heads, banners too): only a boost has a stock
			BoostData data;
			if (!user.boosts.TryGetValue(boostPurchase.type, out data))
			{
				return;
			}
			if (pay)
			{
				int price = amount == 3 ? boostPurchase.skill.cost_3 : boostPurchase.skill.cost_1;
				if (user.coin < price)
				{
					return;
				}
				pitaya.syncEcnomicLaw(user.HandleCoin(0, -price, 0), "BuyBoost" + boostPurchase.skill.id);
				data.amountPurchased += amount;
			}
			data.amount += amount;
			saveUser.Dispatch(false);
			updateAppUI.Dispatch();

			if (buyBoostsEnvironment.completeHandler != null)
			{
				buyBoostsEnvironment.completeHandler.Invoke();
				buyBoostsEnvironment.completeHandler = null;
			}
		}
	}
}
