/*
 * Read-write fields of one notice, updateable through IUpdateable: ids and order, texts, picture
 * and link names, a time window, and limits by level, version and language.
 */
using System;

namespace Alsanor.Hex4
{
	public interface INotice : IUpdateable
	{
		int id { get; set; }
		int order { get; set; }
		int platform { get; set; }
		string title { get; set; }
		string subtitle { get; set; }
		string content { get; set; }
		string pic_name { get; set; }
		string jump_url { get; set; }
		DateTime start_time { get; set; }
		DateTime over_time { get; set; }
		bool pop_up { get; set; }
		int unlock_level { get; set; }
		string version_min { get; set; }
		string version_max { get; set; }
		string lang { get; set; }
	}
}
