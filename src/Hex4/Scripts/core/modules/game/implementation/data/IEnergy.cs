/*
 * Exposes the current energy package, readable and replaceable, and the energy maximum.
 */
namespace Alsanor.Hex4
{
	public interface IEnergy
	{
		EnergyPackage currentPackage { get; set; }
		int maxEnergy { get; }
	}
}
