/*
 * Property holders for a code result: status, type, content, code, and a nested FacebookData that
 * holds a link.
 */
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Pitaya.Services {
	public class CodeData {
		public int status {get;set;}
		public int type { get; set; }
		public string content { get; set; }
		public string code { get; set; }
		public FacebookData facebook { get; set; }
	}

	public class FacebookData {
		public string link { get; set; }
	}
}
