/*
 * Command whose execution only calls InitGame on the injected per-game passive skill data,
 * reaching it through RandomReplaceItem; none of its other injected members are read in this code.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class PassiveSkillModifyItem : Command
    {
        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public InitItemSignal initItem { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public IPassiveSkillDataPerRound passiveSkillData { get; set; }

        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillData_Game { get; set; }

        public override void Execute()
        {
            RandomReplaceItem();
        }

        /// <summary>
        /// Its whole effect is the InitGame call below, whatever its name suggests.
        /// </summary>
        private void RandomReplaceItem()
        {
            passiveSkillData_Game.InitGame();
        }
    }
}
