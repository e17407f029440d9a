namespace Alsanor.Utils.Math
{
	/// <summary>Four values r, g, b, a: a colour that may be left out (null).</summary>
	public class Vector4<T>
	{
		public T r { get; set; }
		public T g { get; set; }
		public T b { get; set; }
		public T a { get; set; }
	}
}
