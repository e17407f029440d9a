/*
 * One unlock entry, holding the level it is tied to, an optional tutorial and event name, display
 * texts and an executed flag.
 */
using Alsanor.Foundation.Json;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class UnlockConfig: IUpdateable,IUnlockConfig
	{
		public UnlockConfig()
		{

		}

		public int id{
			get;
			set;
		}

		public int levelNO{
			get;
			set;
		}

		public string tutorialName{
			get;
			set;
		}

		public string eventName{
			get;
			set;
		}

		public string pic{
			get;
			set;
		}

		public string desc{
			get;
			set;
		}

		public bool executed{
			get;
			set;
		}

		public string title
		{
			get;
			set;
		}

		public string url
		{
			get;
			set;
		}

		/// <summary>
		/// Every load resets executed to false. The JSON key level_id feeds levelNO, and every
		/// string except eventName defaults to empty.
		/// </summary>
		public void Update(JSONNode data){
			this.executed = false;
			this.id = data.GetInt ("id");
			this.levelNO = data.GetInt ("level_id");
			this.tutorialName = data.GetString ("tutorial_name", string.Empty);
			this.eventName = data.GetString ("event");
			this.pic = data.GetString ("pic", string.Empty);
			this.desc = data.GetString ("desc", string.Empty);
			this.title = data.GetString ("title", string.Empty);
			this.url = data.GetString ("url", string.Empty);
		}
	}
}
