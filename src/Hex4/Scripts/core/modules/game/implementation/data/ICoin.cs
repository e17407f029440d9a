/*
 * Exposes one current coin package, which callers read and replace.
 */
namespace Alsanor.Hex4
{
	public interface ICoin
	{
		CoinPackage currentPackage { get; set; }
	}
}
