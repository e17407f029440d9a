// Stand-in for UnityEngine's PlayerPrefs (Unity engine not available here).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// Kept in memory, read from and (on Save) written to Application.persistentDataPath/PlayerPrefs.txt:
	// a line per key, "key<TAB>type<TAB>value", type i (int), f (float) or s (string); tab, newline,
	// carriage return and backslash escaped as \t \n \r \\.
	public static class PlayerPrefs
	{
		static readonly object s_Lock = new object();
		static Dictionary<string, object> s_Values;

		/// <summary>
		/// Unity keeps player prefs in a platform store (the registry on Windows, a plist on
		/// macOS), not in a text file under persistentDataPath.
		/// </summary>
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null) s_Values = Read(FilePath);
				return s_Values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			lock (s_Lock)
			{
				object v;
				return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
			}
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			lock (s_Lock)
			{
				object v;
				return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
			}
		}

		public static string GetString(string key, string defaultValue = "")
		{
			lock (s_Lock)
			{
				object v;
				return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
			}
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		static void Set(string key, object value)
		{
			// Values reach the file only when Save is called. Unity also writes them to disk on
			// its own when the application quits.
			lock (s_Lock) Values[key] = value;
		}

		public static bool HasKey(string key)
		{
			lock (s_Lock) return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			lock (s_Lock) Values.Remove(key);
		}

		// PlayerLoop.Reset: what is kept is read again from the (next) data folder, as a new start of the app does.
		internal static void Clear()
		{
			lock (s_Lock) s_Values = null;
		}

		public static void Save()
		{
			lock (s_Lock)
			{
				var text = new StringBuilder();
				foreach (var pair in Values)
				{
					string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
					string value = pair.Value is float
						? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture)
						: pair.Value is int ? ((int)pair.Value).ToString(CultureInfo.InvariantCulture) : (string)pair.Value;
					text.Append(Escape(pair.Key)).Append('\t').Append(type).Append('\t').Append(Escape(value)).Append('\n');
				}
				File.WriteAllText(FilePath, text.ToString());
			}
		}

		static Dictionary<string, object> Read(string file)
		{
			var values = new Dictionary<string, object>();
			if (!File.Exists(file)) return values;
			foreach (var line in File.ReadAllLines(file))
			{
				var parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[0]), value = Unescape(parts[2]);
				int i;
				float f;
				if (parts[1] == "i" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) values[key] = i;
				else if (parts[1] == "f" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) values[key] = f;
				else if (parts[1] == "s") values[key] = value;
			}
			return values;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			var result = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c != '\\' || i + 1 == s.Length) { result.Append(c); continue; }
				char n = s[++i];
				result.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
			}
			return result.ToString();
		}
	}
}
