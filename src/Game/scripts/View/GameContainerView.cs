/*
 * Declares a mediatable view type for the game container that adds no members of its own.
 */
using Alsanor.Strange.Mediators;
using UnityEngine.UI;
namespace Alsanor.Hex4 {
	public class GameContainerView : MediatableView, IGameContainerView {
		
	}
}
