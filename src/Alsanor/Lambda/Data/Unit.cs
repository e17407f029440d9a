namespace Alsanor.Lambda.Data
{
	/// <summary>The value of a function that has nothing to return.</summary>
	public sealed class Unit
	{
		public static readonly Unit Default = new Unit();

		private Unit()
		{
		}
	}
}
