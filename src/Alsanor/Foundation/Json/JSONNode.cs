/*
 * Supplies the keyed getters for every node. Each getter reads this[key], which is null in this
 * base and is answered only by a subclass that overrides it, so on an array every key is missing.
 * The getters go through Optional, which also treats a null member as missing, and Required adds
 * the throw on top of it. The As* conversions do the typing and throw InvalidCastException unless
 * an override supplies the value.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Foundation.Json
{
	/// <summary>
	/// A node of a JSON tree: an object (JSONObject), an array (JSONArray) or a value (JSONValue).
	/// The typed getters read a member of an object: a missing key throws a KeyNotFoundException
	/// unless a default value is given; a member that is null counts as missing (GetString(key) gives it as null).
	/// ToString() gives the node as compact JSON text.
	/// </summary>
	public abstract class JSONNode
	{
		public virtual JSONNode this[string key]
		{
			get { return null; }
		}

		public bool HasKey(string key)
		{
			// Only this[key] is checked, not IsNull, so a member present as a null node counts as
			// a key here while the getters treat it as missing.
			return this[key] != null;
		}

		public void Add(string key, object value)
		{
			JSONObject obj = this as JSONObject;
			if (obj == null)
			{
				throw new InvalidOperationException("JSON : cannot add key '" + key + "' to " + GetType().Name);
			}
			// The value is mapped by JSONMapper.ToNode before Set, so Add("n", 3) passes a number
			// node and Add("x", null) a null node.
			obj.Set(key, JSONMapper.ToNode(value));
		}

		public JSONNode GetNode(string key)
		{
			return Required(key);
		}

		public JSONNode GetNode(string key, JSONNode defaultValue)
		{
			JSONNode node = Optional(key);
			return node == null ? defaultValue : node;
		}

		public string GetString(string key)
		{
			// Unlike the other required getters, this one skips Optional, so a null member gets
			// past the check and its node's AsString decides the result.
			JSONNode node = this[key];
			if (node == null)
			{
				throw new KeyNotFoundException("JSON : missing key '" + key + "'");
			}
			return node.AsString();
		}

		public string GetString(string key, string defaultValue)
		{
			JSONNode node = Optional(key);
			return node == null ? defaultValue : node.AsString();
		}

		public int GetInt(string key)
		{
			return Required(key).AsInt();
		}

		public int GetInt(string key, int defaultValue)
		{
			// For {"a":null}, GetInt("a", 5) gives 5, while GetInt("a") throws
			// KeyNotFoundException.
			JSONNode node = Optional(key);
			return node == null ? defaultValue : node.AsInt();
		}

		public long GetLong(string key)
		{
			return Required(key).AsLong();
		}

		public long GetLong(string key, long defaultValue)
		{
			JSONNode node = Optional(key);
			return node == null ? defaultValue : node.AsLong();
		}

		public float GetFloat(string key)
		{
			// The value is read as a double, then cast, so a value outside float's range becomes
			// infinity.
			return (float)Required(key).AsDouble();
		}

		public float GetFloat(string key, float defaultValue)
		{
			JSONNode node = Optional(key);
			return node == null ? defaultValue : (float)node.AsDouble();
		}

		public bool GetBoolean(string key)
		{
			return Required(key).AsBoolean();
		}

		public bool GetBoolean(string key, bool defaultValue)
		{
			JSONNode node = Optional(key);
			return node == null ? defaultValue : node.AsBoolean();
		}

		public JSONArray GetCollection(string key)
		{
			return Required(key).AsCollection();
		}

		public JSONArray GetCollection(string key, JSONArray defaultValue)
		{
			JSONNode node = Optional(key);
			return node == null ? defaultValue : node.AsCollection();
		}

		public JSONObject GetDictionary(string key)
		{
			JSONNode node = Required(key);
			JSONObject obj = node as JSONObject;
			if (obj == null)
			{
				// A member that is present but is not an object throws InvalidCastException, not
				// KeyNotFoundException.
				throw new InvalidCastException("JSON : '" + key + "' is not an object: " + node);
			}
			return obj;
		}

		public virtual string AsString()
		{
			return ToString();
		}

		public int AsInt()
		{
			long value = AsLong();
			// 3000000000 fits a long but not an int, so it throws here instead of wrapping.
			if (value < int.MinValue || value > int.MaxValue)
			{
				throw new OverflowException("JSON : " + value + " is out of the int range");
			}
			return (int)value;
		}

		public JSONArray AsCollection()
		{
			JSONArray array = this as JSONArray;
			if (array == null)
			{
				throw new InvalidCastException("JSON : not an array: " + this);
			}
			return array;
		}

		public JSONArray AsCollection(JSONArray defaultValue)
		{
			JSONArray array = this as JSONArray;
			// Unlike AsCollection(), any node that is not an array, an object included, gives the
			// default instead of throwing.
			return array == null ? defaultValue : array;
		}

		internal virtual long AsLong()
		{
			// A JSONArray, which does not override this, always lands here and throws.
			throw new InvalidCastException("JSON : not a number: " + this);
		}

		internal virtual double AsDouble()
		{
			throw new InvalidCastException("JSON : not a number: " + this);
		}

		internal virtual bool AsBoolean()
		{
			throw new InvalidCastException("JSON : not a boolean: " + this);
		}

		internal virtual bool IsNull
		{
			get { return false; }
		}

		internal abstract void Write(JSONWriter writer);

		public override string ToString()
		{
			JSONWriter writer = new JSONWriter(false, 1, ' ');
			Write(writer);
			return writer.ToString();
		}

		// The member under key, null when it is missing or null.
		private JSONNode Optional(string key)
		{
			JSONNode node = this[key];
			return node == null || node.IsNull ? null : node;
		}

		private JSONNode Required(string key)
		{
			JSONNode node = Optional(key);
			if (node == null)
			{
				throw new KeyNotFoundException("JSON : missing key '" + key + "'");
			}
			return node;
		}
	}
}
