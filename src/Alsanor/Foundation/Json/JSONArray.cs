/*
 * Holds a JSON array as a list of nodes that never stores a C# null: Add, Insert and the setter
 * put JSONValue.Null in its place, so every item can be written as a node. Writing opens the
 * array, calls the writer's Item before each item, the first included, writes the item and closes
 * the array.
 */
using System.Collections;
using System.Collections.Generic;

namespace Alsanor.Foundation.Json
{
	/// <summary>A JSON array: a list of nodes.</summary>
	public class JSONArray : JSONNode, IList<JSONNode>
	{
		private readonly List<JSONNode> _items = new List<JSONNode>();

		public JSONNode this[int index]
		{
			get { return _items[index]; }
			// The same null rule as Add; an index outside 0 to Count-1 throws
			// ArgumentOutOfRangeException from the list.
			set { _items[index] = value ?? JSONValue.Null; }
		}

		public int Count
		{
			get { return _items.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public void Add(JSONNode item)
		{
			_items.Add(item ?? JSONValue.Null);
		}

		public void Insert(int index, JSONNode item)
		{
			_items.Insert(index, item ?? JSONValue.Null);
		}

		public bool Remove(JSONNode item)
		{
			return _items.Remove(item);
		}

		public void RemoveAt(int index)
		{
			_items.RemoveAt(index);
		}

		public void Clear()
		{
			_items.Clear();
		}

		public bool Contains(JSONNode item)
		{
			return _items.Contains(item);
		}

		public int IndexOf(JSONNode item)
		{
			return _items.IndexOf(item);
		}

		public void CopyTo(JSONNode[] array, int arrayIndex)
		{
			_items.CopyTo(array, arrayIndex);
		}

		public IEnumerator<JSONNode> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		internal override void Write(JSONWriter writer)
		{
			writer.BeginArray();
			foreach (JSONNode item in _items)
			{
				writer.Item();
				item.Write(writer);
			}
			writer.EndArray();
		}
	}
}
