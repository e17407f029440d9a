/*
 * The avatar unlock view: a name, a label choice and a cancel event.
 */
namespace Alsanor.Hex4
{
	public interface IAvatarUnlockView : IWireableView
	{
		event System.Action onCancel;
		string avatarName { get; set; }
		void SetLabel(bool isJp);
	}
}
