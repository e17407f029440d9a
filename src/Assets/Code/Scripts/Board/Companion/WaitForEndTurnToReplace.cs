/*
 * Component that holds a board index, which stays -1 until it is set;
 * ActivateSkillAndSpawnColorBombCompanion stores the tapped cell in it.
 */
using Entitas;

namespace Alsanor.Hex4
{
  public class WaitForEndTurnToReplace : Hex4Component
  {
    public WaitForEndTurnToReplace()
    {
      replaceIndex = -1;
    }

    public int replaceIndex{ get; set; }
  }
}
