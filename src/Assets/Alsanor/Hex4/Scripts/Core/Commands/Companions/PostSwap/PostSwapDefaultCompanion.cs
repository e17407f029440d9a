/*
 * Default post-swap command; it adds nothing to PostSwapCompanion.
 */
namespace Alsanor.Hex4
{
    class PostSwapDefaultCompanion :  PostSwapCompanion
    {
       
    }
}
