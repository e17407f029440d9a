/*
 * An arrow that is shown or hidden at an ArrowPostion.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IArrowView : IMediatableView
	{
		void Set(bool visible, ArrowPostion position);
	}
}
