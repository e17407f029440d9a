using System;
using System.Collections.Generic;

namespace Alsanor.Utils
{
	public static class DictionaryExtensions
	{
		/// <summary>
		/// Lets a value be built only when the key is missing.
		/// </summary>
		delegate T CreateValue<T>();

		/// <summary>
		/// Runs createValue only when the key is absent. An existing value, even null, is returned
		/// unchanged.
		/// </summary>
		static TValue EnsureValue<TKey,TValue>(this IDictionary<TKey, TValue> dict, TKey key, CreateValue<TValue> createValue)
		{
			if (!dict.ContainsKey(key))
			{
				dict[key] = createValue();
			}
			return dict[key];
		}

		/* Make sure the given key is associated with a value.
		 * The created value is a new instance of TValue. */
		public static TValue EnsureValue <TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key) where TValue: new()
		{
			return EnsureValue(dict, key, delegate() { return new TValue(); } );
		}

		/* Make sure the given key is associated with a value.
		 * The value is created via the type's constructor. */
		public static TValue EnsureValue <TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, Type type)
		{
			// Type needs a parameterless constructor and must be assignable to TValue, or creation
			// or the cast throws.
			return EnsureValue(dict, key, delegate { return (TValue)Activator.CreateInstance(type); } );
		}

		/* Make sure the given key is associated with a value.
		 * The value to store is the value given (never copied). */
		public static TValue EnsureValue <TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue value)
		{
			return EnsureValue(dict, key, delegate { return value; } );
		}

		/* Return a random key of the dict.
		 * The time of this operation is O(count of entries). */
		public static TKey RandomKey <TKey, TValue>(this IDictionary<TKey, TValue> dict)
		{
			// Copies every key on each call.
			List<TKey> list = new List<TKey>(dict.Keys);
			return list.Random();
		}
		
		/* Return a random value of the dict.
		 * The time of this operation is O(count of entries). */
		public static TValue RandomValue<TKey, TValue>(this IDictionary<TKey, TValue> dict)
		{
			TKey rndKey = dict.RandomKey();
			return dict[rndKey];
		}
	}
}
