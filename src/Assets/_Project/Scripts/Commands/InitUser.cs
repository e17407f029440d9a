/*
 * Restores the user model at startup from the on-disk save, or sets starting values when there is
 * none. It also settles a match still recorded in lastMatchAt by charging one life or one energy.
 * Execute loads and applies the save, then runs either the lives check or the energy check, chosen
 * by settings.useEnergySystem. It then pushes audio preferences and hands the user and the save
 * signal to the pitaya service. Both check methods zero lastMatchAt when they finish.
 */
using strange.extensions.command.impl;
using Alsanor.ThreadSafe;

namespace Alsanor.Hex4
{
    public class InitUser : Command
    {
        [Inject]
        public IUser user { get; set; }

        [Inject]
        public IUserDataService userDataService { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IPricing pricing { get; set; }

        [Inject]
        public SubtractLifeSignal subtractLife { get; set; }

        [Inject]
        public IEnergy energy { get; set; }
        [Inject]
        public Pitaya.Services.IPitayaService pitaya { get; set; }

		[Inject]
		public IActivityConfig activity { get; set; }

		[Inject]
		public SaveUserSignal saveUser { get; set; }

		[Inject]
		public IAudioService audioService { get; set; }

        public InitUser()
        {
        }
        public override void Execute()
        {
            injectionBinder.injector.Inject(ModelInstance.Instance);
            // Stays null when loading throws; the branches below tell that case apart through
            // PitayaUtils.DataError.
            Foundation.Json.JSONNode savedData = null;

            try
            {
                savedData = userDataService.LoadFromDisk();
            }
            catch (System.Exception e)
            {
                Hex4.Log.Error("INIT USER : Load from disk failed", e.Message);
                Alsanor.Services.SBS.ClearRequestCache();
				Pitaya.PitayaUtils.DataError = true;
            }

			// Reached when there is no save and no load error is flagged; the request cache is
			// cleared here as it is in the failure path.
			if(savedData == null && Pitaya.PitayaUtils.DataError == false)
			{
				Alsanor.Services.SBS.ClearRequestCache();
			}



			if (savedData != null)
			{
				try
				{
	                user.UpdateLocal(savedData);

					// Exactly one of the two refill checks runs, chosen by
					// settings.useEnergySystem.
					if (settings.useEnergySystem)
						CheckRefilledEnergy();
					else
						CheckRefilledLives();
				}
				catch (System.Exception)
				{
					// A throw from UpdateLocal or from a check is logged with the whole serialized
					// save, and startup continues with whatever state was already applied.
					Hex4.Log.Error("INIT USER : Local user data corrupted", "savedData = " + Foundation.Json.JSON.Serialize(savedData));
				}

			} else 
			{
                // With no save, lives start at 0 and energy at 5.
                user.lives = 0;
				user.energy = 5;//new user energy = 5

			}


			// Both flags are only set true here; this command adds no currency or energy for them.
			if (!user.hasReceivedInitialCurrency)
			{
				user.hasReceivedInitialCurrency = true;
			}
			if (!user.hasReceivedInitialExtraEnergy)
			{
				user.hasReceivedInitialExtraEnergy = true;
			}

			audioService.SetUserPreferences(user.hasMusic, user.hasSound);

			pitaya.InitUserDataContext(user, saveUser);
        }

        private void CheckRefilledLives()
        {
			if (user.lastMatchAt > 0 && user.lives > 0)
			{
				int missingLives = settings.maxLives - user.lives;
				// With full lives the refill point is one interval after the match; otherwise it
				// is missingLives intervals after nextLiveAt. Example: maxLives 5, lives 3,
				// nextLiveAt 1000 and interval 600 give 1000 + 2 × 600 = 2200. At epoch time 2100
				// a life is subtracted; at 2300 none is.
				var refillTime = missingLives == 0
					? user.lastMatchAt + settings.lifeUpdateInterval
					: user.nextLiveAt + missingLives * settings.lifeUpdateInterval;
				if (refillTime > Time.EpochTime())
				{
					subtractLife.Dispatch(user.lastMatchAt);
					userDataService.WriteToDisk(user.ExportLocal());
				}
			}
			// Cleared whether or not a life was taken.
			user.lastMatchAt = 0;
        }

        private void CheckRefilledEnergy()
        {
            if (user.lastMatchAt > 0 && user.energy > 0)
			{
				int missingEnergy = energy.maxEnergy - user.energy;
			    // The recharge interval comes from the activity setting when
			    // activity.energyRecharge is true.
			    int time = activity.energyRecharge == true ? settings.energyRechargeTimeSecondsAct : settings.energyRechargeTimeSeconds;
				
			    // Same formula as the lives check but counted in energy; it still reads
			    // user.nextLiveAt as the next refill point.
			    int refillTime = missingEnergy == 0
			        ? user.lastMatchAt + time
			        : user.nextLiveAt + missingEnergy * time;
				if (refillTime > Time.EpochTime())
				{
					// Energy is reduced directly, while lives go through the subtractLife signal;
					// the result is written to disk at once.
					user.energy -= 1;
					userDataService.WriteToDisk(user.ExportLocal());
				}
			}
			user.lastMatchAt = 0;
        }
    }
}
