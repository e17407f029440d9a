/*
 * Holds the coin package in use and a coin cap, which is read from settings and is 0 until both
 * injected services, facebookService and settings, are set.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class Coin : ICoin
	{
		public Coin ()
		{
		}

		[Inject]
		public IFacebookService facebookService {
			get;
			set;
		}

		[Inject]
		public ISettings settings {
			get;
			set;
		}

		public CoinPackage currentPackage
		{
			get;
			set;
		}

		public int maxCoin
		{
			get
			{
				if (facebookService == null || settings == null)
				{
					return 0;
				}
				return settings.maxCoin;
			}
		}
	}
}
