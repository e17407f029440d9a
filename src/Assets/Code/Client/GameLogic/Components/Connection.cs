/*
 * Holds the id that FindPortalExitIndex uses to pair portal entrance and exit covers.
 */
namespace Alsanor.Hex4
{
    public class Connection : Hex4Component
    {
        public string id;
    }
}
