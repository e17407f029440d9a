using System;

/// <summary>
/// Defines an attribute that marks a method that would be executed as soon as an instance was instantiated by the injectionBinder.
/// 
/// Example:	[PostConstruct]
///				public void Init(){}
/// 
/// If defined the method would be called automatically after the creation of the class instance.
/// If you want your postconstruct methods to be executed in a certain order you may use the priority
/// parameter. Lower priority will be executed first.
/// </summary>

[AttributeUsage (AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
public class PostConstruct : Attribute 
{
    /// <summary>
    /// Leaves priority at 0, the default for the int property.
    /// </summary>
    public PostConstruct()
    {
    }

    /// <summary>
    /// Lower values run first, so negative numbers run before the parameterless form.
    /// </summary>
    public PostConstruct(int p)
    {
        priority = p;
    }

    /// <summary>
    /// Only one marker is allowed per method (AllowMultiple = false), and overriding methods
    /// inherit it.
    /// </summary>
    public int priority { get; set; }
}
