namespace Alsanor.Hex4
{
	public enum ItemProperty
	{
		// a normal gem a buff may turn into a special: one is picked at random (the number is how many
		// IBoard.FindRandomItemWithComponent picks)
		Fightable = 1
	}
}
