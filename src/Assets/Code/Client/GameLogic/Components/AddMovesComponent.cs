/*
 * Stores a move count on an entity.
 */
namespace Alsanor.Hex4
{
    public class AddMovesComponent : Hex4Component
    {
        public int moves;
    }
}
