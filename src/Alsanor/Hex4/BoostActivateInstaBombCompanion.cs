namespace Alsanor.Hex4
{
    // The insta bomb boost: a bomb that goes off at once. The boost counts as used (AcceptCompanionTypeBoost
    // takes one from the user) only if the bomb could be placed.
    public class BoostActivateInstaBombCompanion : BoostPlaceSpecialCompanion
    {
        [Inject]
        public ReturnValue<bool> used {
            get;
            set;
        }

        /// <summary>
        /// used is set only on this path, after base.AddSpecial; otherwise it keeps its value.
        /// </summary>
        protected override void AddSpecial(int index) {
            base.AddSpecial(index);
            used.value = true;
        }

        protected override void InitSpecial(Entitas.Entity item, int index) {
            itemFactory.InitBomb(item, index);
            item.AddComponent<Activated>(CId.Activated);
        }
    }
}
