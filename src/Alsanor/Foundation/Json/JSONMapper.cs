/*
 * ToNode and FromNode are the two directions that JSON.Serialize and JSON.Deserialize<T> go
 * through. Each picks its case by the first type test that matches, then recurses into items,
 * dictionary values and members. The order of the tests matters: strings, arrays and dictionaries
 * are also enumerables, and bool and enums would also pass the primitive tests. Ignored applies
 * [JsonIgnore] to each direction on its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Alsanor.Foundation.Json
{
	// Turns objects into nodes and back: strings, numbers, booleans, enums (as numbers), DateTime (ISO 8601),
	// arrays and lists (JSON arrays), dictionaries (JSON objects, keys as text) and other objects
	// (JSON objects of their public properties and fields, less those marked [JsonIgnore]).
	internal static class JSONMapper
	{
		public static JSONNode ToNode(object value)
		{
			// A C# null becomes the JSON null node, so a null member or list item is written as
			// null rather than left out.
			if (value == null)
			{
				return JSONValue.Null;
			}
			JSONNode node = value as JSONNode;
			if (node != null)
			{
				return node;
			}
			// Strings must be caught before the IEnumerable test below, or a string would be
			// written as an array of its chars.
			if (value is string || value is bool)
			{
				return new JSONValue(value);
			}
			// Enums are tested before IsPrimitive; an enum member whose value is 2 is written as
			// 2, not by its name.
			if (value is Enum)
			{
				return new JSONValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			// A plain widening to double would give 0.10000000149011612 for 0.1f.
			if (value is float)
			{
				// through its shortest text, so that 0.1f is written as 0.1
				return new JSONValue(double.Parse(((float)value).ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
			}
			if (value is double || value is decimal)
			{
				return new JSONValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			}
			if (value is DateTime)
			{
				return new JSONValue(((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
			}
			// The remaining primitives go through Int64, so a char becomes its code ('A' gives
			// 65), and a ulong above long.MaxValue throws OverflowException.
			if (value.GetType().IsPrimitive)
			{
				return new JSONValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			IDictionary dictionary = value as IDictionary;
			// Dictionaries are enumerable too, so this test has to come first; each key is written
			// as its invariant text, so the int key 5 becomes "5".
			if (dictionary != null)
			{
				JSONObject obj = new JSONObject();
				foreach (DictionaryEntry entry in dictionary)
				{
					obj.Set(Convert.ToString(entry.Key, CultureInfo.InvariantCulture), ToNode(entry.Value));
				}
				return obj;
			}
			IEnumerable enumerable = value as IEnumerable;
			if (enumerable != null)
			{
				JSONArray array = new JSONArray();
				foreach (object item in enumerable)
				{
					array.Add(ToNode(item));
				}
				return array;
			}
			JSONObject members = new JSONObject();
			foreach (PropertyInfo property in value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (property.GetGetMethod() != null && property.GetIndexParameters().Length == 0 && !Ignored(property, JsonIgnoreWhen.Serializing))
				{
					members.Set(property.Name, ToNode(property.GetValue(value, null)));
				}
			}
			foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!Ignored(field, JsonIgnoreWhen.Serializing))
				{
					members.Set(field.Name, ToNode(field.GetValue(value)));
				}
			}
			return members;
		}

		public static object FromNode(JSONNode node, Type type)
		{
			Type nullable = Nullable.GetUnderlyingType(type);
			// A missing or null node gives the type's default: 0 for int, and null for int? and
			// for reference types.
			if (node == null || node.IsNull)
			{
				return type.IsValueType && nullable == null ? Activator.CreateInstance(type) : null;
			}
			if (nullable != null)
			{
				type = nullable;
			}
			if (type == typeof(string))
			{
				return node.AsString();
			}
			if (type == typeof(bool))
			{
				return node.AsBoolean();
			}
			if (type.IsEnum)
			{
				// Enum.Parse takes the node's text either as a member name in any case or as a
				// number, so the numbers that ToNode writes come back as members.
				return Enum.Parse(type, node.AsString(), true);
			}
			if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
			{
				return Convert.ChangeType(node.AsDouble(), type, CultureInfo.InvariantCulture);
			}
			if (type.IsPrimitive)
			{
				// Integers are read as long, then narrowed by Convert.ChangeType, which throws
				// OverflowException when the value is out of range, e.g. 300 for a byte.
				return Convert.ChangeType(node.AsLong(), type, CultureInfo.InvariantCulture);
			}
			if (type == typeof(DateTime))
			{
				return DateTime.Parse(node.AsString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			}
			if (type.IsArray)
			{
				Type elementType = type.GetElementType();
				JSONArray items = node.AsCollection();
				Array array = Array.CreateInstance(elementType, items.Count);
				for (int i = 0; i < items.Count; i++)
				{
					array.SetValue(FromNode(items[i], elementType), i);
				}
				return array;
			}
			Type dictionaryInterface = GenericInterface(type, typeof(IDictionary<,>));
			if (dictionaryInterface != null)
			{
				Type[] args = dictionaryInterface.GetGenericArguments();
				// An interface target such as IDictionary<string, int> gets a Dictionary<,>; a
				// concrete type needs a public parameterless constructor.
				IDictionary dictionary = (IDictionary)Activator.CreateInstance(type.IsInterface ? typeof(Dictionary<,>).MakeGenericType(args) : type);
				JSONObject obj = AsObject(node);
				foreach (string key in obj.Keys)
				{
					dictionary[FromKey(key, args[0])] = FromNode(obj[key], args[1]);
				}
				return dictionary;
			}
			Type enumerableInterface = GenericInterface(type, typeof(IEnumerable<>));
			// Reached after arrays and dictionaries, which also implement IEnumerable<>; an
			// interface target gets a List<>, and a concrete type must also implement the
			// non-generic IList.
			if (enumerableInterface != null)
			{
				Type elementType = enumerableInterface.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type.IsInterface ? typeof(List<>).MakeGenericType(elementType) : type);
				foreach (JSONNode item in node.AsCollection())
				{
					list.Add(FromNode(item, elementType));
				}
				return list;
			}
			JSONObject members = AsObject(node);
			// true allows a non-public parameterless constructor; JSON keys with no matching
			// member are skipped, and members absent from the JSON keep what the constructor set.
			object result = Activator.CreateInstance(type, true);
			foreach (string key in members.Keys)
			{
				PropertyInfo property = type.GetProperty(key, BindingFlags.Public | BindingFlags.Instance);
				// GetSetMethod(true) accepts a private setter; a property with no setter at all
				// ends up skipped, since no field can share its name.
				if (property != null && property.GetSetMethod(true) != null && !Ignored(property, JsonIgnoreWhen.Deserializing))
				{
					property.SetValue(result, FromNode(members[key], property.PropertyType), null);
					continue;
				}
				FieldInfo field = type.GetField(key, BindingFlags.Public | BindingFlags.Instance);
				if (field != null && !Ignored(field, JsonIgnoreWhen.Deserializing))
				{
					field.SetValue(result, FromNode(members[key], field.FieldType));
				}
			}
			return result;
		}

		private static object FromKey(string key, Type type)
		{
			if (type == typeof(string))
			{
				return key;
			}
			if (type.IsEnum)
			{
				// JSON keys are always text, so for a Dictionary<int, ...> the key "5" is
				// converted back to 5 here, and an enum key is read by name or by number.
				return Enum.Parse(type, key, true);
			}
			return Convert.ChangeType(key, type, CultureInfo.InvariantCulture);
		}

		private static JSONObject AsObject(JSONNode node)
		{
			JSONObject obj = node as JSONObject;
			if (obj == null)
			{
				throw new InvalidCastException("JSON : not an object: " + node);
			}
			return obj;
		}

		// The type's closed form of a generic interface (the type itself when it is that interface).
		private static Type GenericInterface(Type type, Type genericInterface)
		{
			if (type.IsGenericType && type.GetGenericTypeDefinition() == genericInterface)
			{
				return type;
			}
			foreach (Type i in type.GetInterfaces())
			{
				if (i.IsGenericType && i.GetGenericTypeDefinition() == genericInterface)
				{
					return i;
				}
			}
			return null;
		}

		private static bool Ignored(MemberInfo member, JsonIgnoreWhen when)
		{
			JsonIgnoreAttribute ignore = (JsonIgnoreAttribute)Attribute.GetCustomAttribute(member, typeof(JsonIgnoreAttribute));
			// when is compared as flags: a member ignored only when serializing is still filled
			// when deserializing.
			return ignore != null && (ignore.when & when) != 0;
		}
	}
}
