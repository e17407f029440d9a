/*
 * Builds JSON text in a StringBuilder from a stream of calls. Begin/End pairs bracket a container,
 * and Item, which Key also calls, starts each member before a Value or a nested Begin. Two fields
 * are shared state: _first says the open container has no member yet, so no comma is needed, and
 * _depth sets the indentation. ToString returns the text written so far.
 */
using System;
using System.Globalization;
using System.Text;

namespace Alsanor.Foundation.Json
{
	// Writes JSON text, compact or with a line and indentation per member.
	internal class JSONWriter
	{
		private readonly StringBuilder _text = new StringBuilder();
		private readonly bool _prettyPrint;
		private readonly string _indent;
		private int _depth;
		private bool _first;

		public JSONWriter(bool prettyPrint, int indentAmount, char indentChar)
		{
			_prettyPrint = prettyPrint;
			// A negative indentAmount gives no indentation.
			_indent = new string(indentChar, Math.Max(0, indentAmount));
		}

		public void BeginObject()
		{
			Open('{');
		}

		public void EndObject()
		{
			Close('}');
		}

		public void BeginArray()
		{
			Open('[');
		}

		public void EndArray()
		{
			Close(']');
		}

		public void Key(string key)
		{
			Item();
			String(key);
			_text.Append(_prettyPrint ? ": " : ":");
		}

		// Starts the next member of the open object or array.
		public void Item()
		{
			if (!_first)
			{
				_text.Append(',');
			}
			_first = false;
			NewLine();
		}

		public void Value(object value)
		{
			if (value == null)
			{
				_text.Append("null");
			}
			else if (value is string)
			{
				String((string)value);
			}
			else if (value is bool)
			{
				_text.Append((bool)value ? "true" : "false");
			}
			else if (value is double)
			{
				double d = (double)value;
				// NaN and the infinities have no JSON form, so they throw instead of being
				// written.
				if (double.IsNaN(d) || double.IsInfinity(d))
				{
					throw new ArgumentException("JSON : cannot write " + d);
				}
				string text = d.ToString("R", CultureInfo.InvariantCulture);
				_text.Append(text);
				// "R" gives round-trip text, but a whole double such as 3 prints as "3". It
				// becomes "3.0", so ReadNumber reads it back as a double, while "1E+20" already
				// holds 'E'.
				if (text.IndexOf('.') < 0 && text.IndexOf('E') < 0)
				{
					_text.Append(".0");
				}
			}
			else
			{
				_text.Append(((long)value).ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string ToString()
		{
			return _text.ToString();
		}

		private void Open(char bracket)
		{
			_text.Append(bracket);
			_depth++;
			_first = true;
		}

		private void Close(char bracket)
		{
			// The depth drops first so that the closing bracket sits at the parent's indent. An
			// empty container gets no newline and is written as "{}".
			_depth--;
			if (!_first)
			{
				NewLine();
			}
			// The container just closed was a member of its parent, so the parent's next Item adds
			// a comma.
			_first = false;
			_text.Append(bracket);
		}

		private void NewLine()
		{
			if (_prettyPrint)
			{
				_text.Append('\n');
				for (int i = 0; i < _depth; i++)
				{
					_text.Append(_indent);
				}
			}
		}

		private void String(string value)
		{
			_text.Append('"');
			foreach (char c in value)
			{
				switch (c)
				{
				case '"': _text.Append("\\\""); break;
				case '\\': _text.Append("\\\\"); break;
				case '\b': _text.Append("\\b"); break;
				case '\f': _text.Append("\\f"); break;
				case '\n': _text.Append("\\n"); break;
				case '\r': _text.Append("\\r"); break;
				case '\t': _text.Append("\\t"); break;
				default:
					if (c < ' ')
					{
						_text.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
					}
					else
					{
						_text.Append(c);
					}
					break;
				}
			}
			_text.Append('"');
		}
	}
}
