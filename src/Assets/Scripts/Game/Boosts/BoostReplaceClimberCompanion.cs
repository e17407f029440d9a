namespace Alsanor.Hex4
{
    // A friendly climber of a random color of the round.
    public class BoostReplaceClimberCompanion : BoostPlaceSpecialCompanion
    {
        protected override void InitSpecial(Entitas.Entity item, int index)
        {
            itemFactory.InitClimber(item, index, round.GetRandomColor(false));
            item.EnsureComponent(CId.HelpClimber);
        }
    }
}
