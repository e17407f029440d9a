/*
 * Runs once per app frame: it advances the time ticker, then refills lives and energy from
 * epoch-second deadlines stored on the user. When a deadline has passed, it counts the whole
 * refill intervals elapsed since that interval began and adds that many units, capped at the
 * maximum. It then moves the deadline to the end of the current interval and dispatches saveUser
 * with true. Lives refill only when the energy system is off, while the energy check runs every
 * frame.
 */
using System;
using Alsanor.Hex4;
using Alsanor.ThreadSafe;


namespace Alsanor.Hex4
{
    public class AppFrameUpdate : IAppFrameUpdate
    {
        public AppFrameUpdate()
        {
        }

        public ITimeTicker timeTicker { get; set; }

        public ISettings settings { get; set; }

        public IEnergy energy { get; set; }

        public IUser user { get; set; }

        public IActivityConfig activity { get; set; }

        public SaveUserSignal saveUser { get; set; }

        private void CheckToAddEnergy()
        {
            int now = Time.EpochTime();
            int maxEnergy = energy.maxEnergy;
            // The refill interval depends on whether the activity's energyRecharge flag is set.
            int gadTime = activity.energyRecharge ? settings.energyRechargeTimeSecondsAct : settings.energyRechargeTimeSeconds;

            if (user.energy < maxEnergy && user.nextEnergyAt <= now)
            {
                // Example: interval 300, nextEnergyAt 1000, now 1250. The interval began at 700,
                // so 550 seconds elapsed, 550/300 = 1 refill is added, and the wait is 300 -
                // 550%300 = 50, which makes nextEnergyAt 1300.
                int timesWeNeedToAdd = (now - (user.nextEnergyAt - gadTime)) / gadTime;

                user.energy = Math.Min(maxEnergy, user.energy + timesWeNeedToAdd * settings.energyAutoRefillAmount);

                int timeToNextEnergy = gadTime - (now - (user.nextEnergyAt - gadTime)) % gadTime;
                // Any wait outside 0..gadTime falls back to one full interval.
                if (timeToNextEnergy < 0 || timeToNextEnergy > gadTime)
                {
                    timeToNextEnergy = gadTime;
                }

                user.nextEnergyAt = now + timeToNextEnergy;
                saveUser.Dispatch(true);
            }
        }

        private void CheckToAddLife()
        {
            int now = Time.EpochTime();

            if (user.lives < settings.maxLives && user.nextLiveAt <= now)
            {
                // Uses the same interval arithmetic as energy, but adds exactly one life per
                // elapsed interval.
                int timesWeNeedToAdd = (now - (user.nextLiveAt - settings.lifeUpdateInterval)) / settings.lifeUpdateInterval;
                user.lives = Math.Min(settings.maxLives, user.lives + timesWeNeedToAdd);
                user.nextLiveAt = now + settings.lifeUpdateInterval - (now - (user.nextLiveAt - settings.lifeUpdateInterval)) % settings.lifeUpdateInterval;
                saveUser.Dispatch(true);
            }
        }

        #region IAppFrameUpdate implementation

        public void OnFrameUpdate(float deltaTime)
        {
            timeTicker.Update(deltaTime);

            // When the energy system is in use this branch does nothing, so lives are not refilled
            // here.
            if (settings.useEnergySystem)
            {
            }
            else
            {
                CheckToAddLife();
            }

            CheckToAddEnergy();
        }

        #endregion
    }
}
