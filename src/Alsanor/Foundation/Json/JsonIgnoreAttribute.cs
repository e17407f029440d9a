using System;

namespace Alsanor.Foundation.Json
{
	/// <summary>Leaves a property or field out of JSON.Serialize and/or JSON.Deserialize.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class JsonIgnoreAttribute : Attribute
	{
		public JsonIgnoreAttribute(JsonIgnoreWhen when)
		{
			this.when = when;
		}

		public JsonIgnoreWhen when { get; private set; }
	}
}
