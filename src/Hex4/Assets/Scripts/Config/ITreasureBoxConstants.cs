/// <summary>
/// Treasure box constants as an IUpdateable, with no members of their own.
/// </summary>
public interface ITreasureBoxConstants : Alsanor.Hex4.IUpdateable
{
}
