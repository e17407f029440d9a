using System.Collections.Generic;
using Alsanor.Tracking;

namespace Alsanor.Hex4
{
	public static class BuildEnvironmentService
	{
		public static BuildEnvironmentTypeId type {
			get {
				return BuildEnvironmentConfig.current.buildEnvironment;
			}
		}

		// every tracking event tells the build it comes from, as the round logs do (Track)
		public class TrackingParameterProvider : ITrackingParameterProvider
		{
			public void AddParametersTo(Dictionary<string, object> parameters)
			{
				parameters["version_type"] = type.ToString();
				parameters["version"] = BuildEnvironmentConfig.current.appVersion;
			}
		}
	}
}
