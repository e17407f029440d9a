namespace Alsanor.Utils
{
	/// <summary>An easing equation: the value at time t of a change c from b over the duration d.</summary>
	public delegate float EquationDelegate(float t, float d, float b, float c);
}
