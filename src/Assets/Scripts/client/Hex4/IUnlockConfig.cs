/*
 * Updateable record that ties a level number to a tutorial, an event and the texts and picture
 * shown for it.
 */
namespace Alsanor.Hex4
{
	public interface IUnlockConfig : IUpdateable
	{
		int id { get; set; }
		int levelNO { get; set; }
		string tutorialName { get; set; }
		string eventName { get; set; }
		string pic { get; set; }
		string desc { get; set; }
		bool executed { get; set; }
		string title { get; set; }
		string url { get; set; }
	}
}
