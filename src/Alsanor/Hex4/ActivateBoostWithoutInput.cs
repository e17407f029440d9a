/*
 * Adds nothing, so only the shared boost start runs, with no selection.
 */
namespace Alsanor.Hex4
{
    public class ActivateBoostWithoutInput : ActivateBoost
    {
    }
}
