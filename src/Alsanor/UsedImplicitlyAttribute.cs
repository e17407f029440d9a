using System;

namespace Alsanor
{
	/// <summary>Marks a member that is used without being named in code (filled by the injector), so that
	/// code inspection does not report it as unused.</summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	public sealed class UsedImplicitlyAttribute : Attribute
	{
	}
}
