/*
 * The theme list to jump from: AddThemeItem adds one theme's row, and onJumpTo carries the chosen
 * entry as an int.
 */
namespace Alsanor.Hex4
{
	public interface IThemeJumpView : IWireableView
	{
		event System.Action onCancel;
		event System.Action<int> onJumpTo;
		void AddThemeItem(string themeName, string textureName, int currentstar, int totalstar, int level, bool isSelected);
		void CenterSelect();
		void OnEsc();
	}
}
