/*
 * Works out local notification contents, title, body text and firing time, from the user's opt-in
 * flags and current lives or energy state. Lives or energy and reminders are decided
 * independently, so one run can go through both. Body texts come from the notification_loggedout_
 * localization keys built by GetText.
 */
using System;
using strange.extensions.command.impl;
using Alsanor.ThreadSafe;

namespace Alsanor.Hex4
{
    public class SetNotificationsSignal : strange.extensions.signal.impl.Signal
    {}

    public class SetNotifications : Command
    {
        [Inject]
        public IUser user { get; set; }
        
        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public ILocalizationService localizationService { get; set; }
        
        [Inject]
        public IFacebookService facebook { get; set; }

        [Inject]
        public IActivityConfig activity { get; set; }

        [Inject]
        public IEnergy energy { get; set; }
        
        public override void Execute ()
        {
            // With the energy system on, only energy is considered, and nothing is prepared when
            // energy is already full. Otherwise full lives and missing lives lead to different
            // messages.
            if (user.hasFullLivesNotification)
            {
                if (settings.useEnergySystem)
                {
                    if (user.energy < energy.maxEnergy)
                    {
                        SetEnergyRefilledNotification();
                    }
                }
                else if (user.lives == settings.maxLives)
                {
                    SetFullLivesNotification();
                }
                else
                {
                    SetRefilledLivesNotification();
                }
            }

            if (user.hasReminderNotifications)
            {
                SetReminderNotifications();
            }
        }
        
        void SetEnergyRefilledNotification()
        {
            string titleText = localizationService.GetText("notification_action");
            string bodyText = GetText("energyrefilled");

            // Example: maxEnergy 5, energy 2, auto-refill 1, recharge 300 s and 120 s to the next
            // refill give actionMove 2, then 2 * 300 + 120 = 720, so the time is 721 seconds from
            // now. The active-recharge setting replaces 300 while that activity is on.
            int remainingSeconds = user.nextEnergyAt - Time.EpochTime();
            int actionMove = energy.maxEnergy - user.energy - 1;
            int remainingTimeInSeconds = (int)(actionMove / settings.energyAutoRefillAmount) * (activity.energyRecharge ? settings.energyRechargeTimeSecondsAct : settings.energyRechargeTimeSeconds) + remainingSeconds;
           
            DateTime notificationTime = Time.Now().AddSeconds(remainingTimeInSeconds + 1);
        }

        void SetFullLivesNotification()
        {
            string titleText = localizationService.GetText("notification_action");
            string bodyText = GetText("noliveslost");
            // Lives are already full here, so the message is set one hour ahead rather than from a
            // refill timer.
            DateTime notificationTime = Time.Now().AddHours(1);
        }

        void SetRefilledLivesNotification()
        {
            string titleText = localizationService.GetText("notification_action");
            string bodyText = GetText("livesrefilled");
            int remainingSeconds = user.nextLiveAt - Time.EpochTime();
            int remainingLives = settings.maxLives - user.lives - 1;
            // Example: maxLives 5, 3 lives, an interval of 1800 and 600 seconds to the next life
            // give 1 * 1800 + 600 = 2400, so the time is 2401 seconds from now.
            int remainingTimeInSeconds = remainingLives * settings.lifeUpdateInterval + remainingSeconds;
            DateTime notificationTime = Time.Now().AddSeconds(remainingTimeInSeconds + 1);
        }

        void SetReminderNotifications()
        {
            int[] remindersInDays = { 1, 3, 7, 14, 30, 60, 90, 120, 150, 180 };
            foreach (var remindInDays in remindersInDays)
            {
                string titleText = localizationService.GetText("notification_action");
                // Texts exist up to 30 days, so reminders at 60 to 180 days reuse the
                // noactivity_30 text.
                int textIndex = remindInDays <= 30 ? remindInDays : 30;
                string bodyText = GetText("noactivity_" + textIndex);
                // One hour short of whole days: a 3-day reminder falls 71 hours from now.
                int remindInHours = remindInDays * 24 - 1;
                DateTime notificationTime = Time.Now().AddHours(remindInHours);
            }
        }

        string GetText(string textId)
        {
            string textKey = "notification_loggedout_" + textId;
            return localizationService.GetText(textKey);
        }
    }
}
