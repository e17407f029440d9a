/*
 * Holds a string-keyed argument dictionary. AddArg overwrites an existing key, and PopArg removes
 * and returns a value, or returns null for an absent key, so each stored value can be taken once.
 * Reset swaps in a new empty dictionary.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class CommonArgs : ICommonArgs
	{
		public CommonArgs ()
		{
			Reset ();
		}
		
		public Dictionary<string, object> args
        {
            get;
            set;
        }
		
		public void Reset ()
        {
            args = new Dictionary<string, object>();
        }
		
		public void AddArg (string key, object value)
		{
			args[key] = value;
		}
		
        public object PopArg (string key)
		{
			if(args.ContainsKey(key))
			{
				object obj = args[key];
				args.Remove(key);
				return obj;
			}
			return null;
		}
	}
}
