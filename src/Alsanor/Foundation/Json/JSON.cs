namespace Alsanor.Foundation.Json
{
	/// <summary>Reads JSON text into nodes or objects and writes nodes or objects as JSON text.</summary>
	public static class JSON
	{
		private static readonly JSONFactory _factory = new JSONFactory();

		public static JSONFactory Factory
		{
			get { return _factory; }
		}

		/// <summary>The tree of the text; null for a text that is empty or null.</summary>
		public static JSONNode Deserialize(string json)
		{
			if (json == null || json.Trim().Length == 0)
			{
				return null;
			}
			JSONNode node = JSONReader.Read(json);
			return node.IsNull ? null : node;
		}

		/// <summary>An object of type T filled from the text (public properties and fields by name).</summary>
		public static T Deserialize<T>(string json)
		{
			return (T)JSONMapper.FromNode(Deserialize(json), typeof(T));
		}

		/// <summary>The JSON text of a node, or of an object (lists, dictionaries, public properties and fields).</summary>
		public static string Serialize(object value, bool prettyPrint = false, int indentAmount = 1, char indentChar = ' ')
		{
			JSONWriter writer = new JSONWriter(prettyPrint, indentAmount, indentChar);
			JSONMapper.ToNode(value).Write(writer);
			return writer.ToString();
		}
	}
}
