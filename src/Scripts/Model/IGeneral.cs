/*
 * General config exposing its config version number, refreshed as IUpdateable.
 */
namespace Alsanor.Hex4
{
	public interface IGeneral : IUpdateable
	{
		int configVersion { get; }
	}
}
