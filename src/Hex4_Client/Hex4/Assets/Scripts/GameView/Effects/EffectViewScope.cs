namespace Alsanor.Hex4
{
	// Where an item's effect is placed: in the item view's first child (Nested), or loose in the scene at the item (Global).
	public enum EffectViewScope
	{
		/// <summary>
		/// Nested is first, so an unset scope places the effect inside the item view.
		/// </summary>
		Nested,
		Global
	}
}
