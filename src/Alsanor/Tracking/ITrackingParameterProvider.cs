using System.Collections.Generic;

namespace Alsanor.Tracking
{
	/// <summary>Adds the parameters that every tracking event carries.</summary>
	public interface ITrackingParameterProvider
	{
		void AddParametersTo(Dictionary<string, object> parameters);
	}
}
