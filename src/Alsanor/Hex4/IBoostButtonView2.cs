/*
 * Another empty marker on IMediatableView; it declares no members at all.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IBoostButtonView2 : IMediatableView
	{
	}
}
