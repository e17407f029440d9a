// Stand-in for StrangeIoC's [Inject] attribute (StrangeIoC is not served by any registry here).
using System;

/// <summary>Marks a property that the injection binder fills; a name picks a named binding.</summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public class InjectAttribute : Attribute
{
	public InjectAttribute() { }

	public InjectAttribute(object n) { name = n; }

	public object name { get; set; }
}
