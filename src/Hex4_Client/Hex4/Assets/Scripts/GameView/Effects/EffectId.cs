namespace Alsanor.Hex4
{
	// The kind of an item's effect; the effect prefabs give the numbers, the code names none.
	public enum EffectId
	{
	}
}
