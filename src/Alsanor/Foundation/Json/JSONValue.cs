/*
 * Wraps one scalar as a boxed object. The As* converters coerce between kinds: numbers convert
 * between long and double, and strings are trimmed and parsed with the invariant culture. Any
 * other kind falls to the base JSONNode conversion. Write passes the raw value to
 * JSONWriter.Value, which chooses the JSON form by its runtime type.
 */
using System;
using System.Globalization;

namespace Alsanor.Foundation.Json
{
	/// <summary>A JSON string, number (long or double), true/false or null.</summary>
	internal class JSONValue : JSONNode
	{
		/// <summary>
		/// A shared null instance, used by the reader and by JSONObject.Set.
		/// </summary>
		internal static readonly JSONValue Null = new JSONValue(null);

		// string, long, double, bool or null
		private readonly object _value;

		internal JSONValue(object value)
		{
			_value = value;
		}

		internal override bool IsNull
		{
			get { return _value == null; }
		}

		// A string as it is, a number or boolean as its JSON text, null as null.
		public override string AsString()
		{
			if (_value == null)
			{
				return null;
			}
			string text = _value as string;
			return text ?? ToString();
		}

		internal override long AsLong()
		{
			if (_value is long)
			{
				return (long)_value;
			}
			if (_value is double)
			{
				// The checked cast throws OverflowException outside the long range and truncates
				// toward zero, so 2.9 gives 2 and -2.9 gives -2.
				return checked((long)(double)_value);
			}
			string text = _value as string;
			if (text != null)
			{
				long l;
				// The string "42" gives 42, while "4.5" fails here and then gives 4 through the
				// double path.
				if (long.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
				{
					return l;
				}
				double d;
				if (double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				{
					return checked((long)d);
				}
				throw new FormatException("JSON : not a number: \"" + text + "\"");
			}
			return base.AsLong();
		}

		internal override double AsDouble()
		{
			if (_value is long)
			{
				return (long)_value;
			}
			if (_value is double)
			{
				return (double)_value;
			}
			string text = _value as string;
			if (text != null)
			{
				double d;
				if (double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				{
					return d;
				}
				throw new FormatException("JSON : not a number: \"" + text + "\"");
			}
			return base.AsDouble();
		}

		internal override bool AsBoolean()
		{
			if (_value is bool)
			{
				return (bool)_value;
			}
			if (_value is long)
			{
				// A nonzero long is true. A double is not handled here and goes to the base
				// conversion.
				return (long)_value != 0;
			}
			string text = _value as string;
			bool b;
			if (text != null && bool.TryParse(text.Trim(), out b))
			{
				return b;
			}
			return base.AsBoolean();
		}

		internal override void Write(JSONWriter writer)
		{
			writer.Value(_value);
		}
	}
}
