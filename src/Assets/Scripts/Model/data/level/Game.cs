/*
 * Holds only a settable flag recording whether the game has loaded.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{    
    public class Game:IGame
    {
        public bool loaded { get;set; }
    }
}
