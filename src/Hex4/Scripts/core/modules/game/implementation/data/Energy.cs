/*
 * Holds the energy package in use and computes the energy cap. The cap is 0 until facebookService
 * and settings are injected. Otherwise it is the Facebook or non-Facebook maximum from settings,
 * chosen by login state, plus the user's add_heart_limit.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class Energy : IEnergy
	{
		public Energy()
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
		[Inject]
		public IUser user {
			get;
			set;
		}


		public EnergyPackage currentPackage
		{
			get;
			set;
		}

		public int maxEnergy
		{
			get
			{
				if (facebookService == null || settings == null)
				{
					return 0;
				}
				return facebookService.state != FacebookState.LoggedIn ? settings.maxEnergy + user.add_heart_limit : settings.maxEnergyFacebook + user.add_heart_limit;
			}
		}
	}
}
