/*
 * The entities currently hinted; ResetHint idles them and clears the list.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public interface IHint
	{
		IList<Entity> hintedItems { get; set; }
	}
}
