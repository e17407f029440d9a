using System;

namespace Alsanor.Foundation.Json
{
	/// <summary>When JSON.Serialize / JSON.Deserialize leave out a member marked [JsonIgnore].</summary>
	[Flags]
	public enum JsonIgnoreWhen
	{
		Serializing = 1,
		Deserializing = 2
	}
}
