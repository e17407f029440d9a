/*
 * Shows the lucky bonus rolled for the coming round, then starts the game. RefreshView continues
 * at once when there is no bonus item. Otherwise it fills the view and queues StartLuckBonus 0.2
 * seconds later, which displays the result and dispatches !Continue after 22 seconds on the first
 * bonus or 3.5 seconds afterwards. OnHide removes the view and dispatches startGame half a second
 * after hiding.
 */
using UnityEngine;
using System.Collections.Generic;



namespace Alsanor.Hex4
{
    public class StartDiceMediator : ManagedMediator<IStartDiceView>
    {
        [Inject]
        public IPassiveSkillDataPerRound passiveSkillData {get; set;}

        [Inject]
        public StartGameSignal startGame {get;set;}

        private int item_id;

        private bool isGoldBonus;

        private bool isFirstTime = false;

        protected override void WireUp()
        {
            view.onCancel += Cancel;
        }

        protected override void TearDown()
        {
            view.onCancel -= Cancel;
        }

        private void StartLuckBonus()
        {
            Custem_Level_Item level_Item = passiveSkillData.bonusItem;
            view.SetDiceResult(level_Item);
            Loom.QueueOnMainThread(delegate {
                managedViewEvent.Dispatch("!Continue"); 
            }, isFirstTime? 22.0f : 3.5f);
        }

        protected override void OnHide()
        {
            worldMapDragSignal.Dispatch();
            Loom.QueueOnMainThread(delegate
            {
                WireableView tempview = (WireableView)(this._managedView.currentView);
                view.Remove();
                tempview.gameObject.SetActive(false);
                startGame.Dispatch();
            }, 0.5f);
        }

        public override void RefreshView()
        {
            // Without a bonus item the screen is skipped and StartLuckBonus is never queued.
            if(passiveSkillData.bonusItem == null)
            {
                managedViewEvent.Dispatch("!Continue");
                return;
            }
            item_id = 0;
            isGoldBonus = passiveSkillData.isGoldBonus;
            // isFirstTime must be read here, before the queued StartLuckBonus uses it to choose
            // its delay.
            isFirstTime = passiveSkillData.firstLuckyBonus;
            Loom.QueueOnMainThread(StartLuckBonus,0.2f);
            view.isFirstTime = isFirstTime;
            view.bonusItem = passiveSkillData.bonusItem;
            view.audioService = audioService;
            view.Refresh();
        }

        private void Cancel()
        {
            audioService.Play(AudioId.NeutralButton);
            managedViewEvent.Dispatch("!Cancel");
        }
    }
}
