/*
 * Gathers the UI's state objects, one for each area such as the world map, gacha, avatar, defeat
 * and victory views, rank and game, plus a rename flag and the event corner's level.
 */
namespace Alsanor.Hex4
{
	public interface IUIState
	{
		UIState.WorldMap worldMap { get; }
		UIState.GachaState gachaState { get; }
		UIState.AvatarState avatarState { get; }
		UIState.DefeatView defeatViewState { get; }
		UIState.UnlockLevel unlockLevel { get; }
		UIState.VictoryView victoryView { get; }
		UIState.SNSShareState snsShareState { get; }
		UIState.RankState rankState { get; }
		UIState.Game gameState { get; }
		UIState.PopupComplete popupComplete { get; }
		UIState.SerialLevel serialLevel { get; }
		bool rename { get; set; }
		int eventCornerLevel { get; set; }
	}
}
