/*
 * Holds the config version read from JSON data, defaulting to 0 when the field is absent.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class General : IGeneral, IUpdateable
    {
        public General()
        {
        }

        public int configVersion { get; private set; }

        #region IUpdateable implementation

        public void Update(JSONNode data)
        {
            configVersion = data.GetInt("configVersion", 0);
        }

        #endregion
    }
}
