/*
 * A recursive-descent parser for JSON text. Read skips a leading byte order mark, parses one value
 * and rejects anything but whitespace after it. ReadValue looks at the first non-space character
 * and hands off to the object, array, string, literal or number reader, and those call back into
 * ReadValue for nested values. All of them share the cursor _pos, and each leaves it just past
 * what it consumed.
 */
using System;
using System.Globalization;
using System.Text;

namespace Alsanor.Foundation.Json
{
	// Reads JSON text into a tree of nodes; malformed text throws a FormatException that tells where.
	internal class JSONReader
	{
		private readonly string _text;
		/// <summary>
		/// Index of the next unread character, which is also the position that Error reports.
		/// </summary>
		private int _pos;

		private JSONReader(string text)
		{
			_text = text;
		}

		public static JSONNode Read(string text)
		{
			JSONReader reader = new JSONReader(text);
			// A leading U+FEFF byte order mark is stepped over and never parsed.
			if (text.Length > 0 && text[0] == '\uFEFF')
			{
				reader._pos = 1;
			}
			JSONNode node = reader.ReadValue();
			// Trailing whitespace is allowed, but "1 x" fails: after "1" and the space the cursor
			// is at 2, which is less than 3.
			reader.SkipWhitespace();
			if (reader._pos < text.Length)
			{
				throw reader.Error("unexpected text after the end");
			}
			return node;
		}

		private JSONNode ReadValue()
		{
			SkipWhitespace();
			if (_pos >= _text.Length)
			{
				throw Error("unexpected end");
			}
			char c = _text[_pos];
			switch (c)
			{
			case '{': return ReadObject();
			case '[': return ReadArray();
			case '"': return new JSONValue(ReadString());
			case 't': ReadWord("true"); return new JSONValue(true);
			case 'f': ReadWord("false"); return new JSONValue(false);
			case 'n': ReadWord("null"); return JSONValue.Null;
			default:
				// Only '-' or a digit can start a number, so "+1" or ".5" ends in the error below.
				if (c == '-' || (c >= '0' && c <= '9'))
				{
					return ReadNumber();
				}
				throw Error("unexpected '" + c + "'");
			}
		}

		private JSONObject ReadObject()
		{
			JSONObject obj = new JSONObject();
			_pos++;
			SkipWhitespace();
			if (Peek() == '}')
			{
				_pos++;
				return obj;
			}
			while (true)
			{
				SkipWhitespace();
				if (Peek() != '"')
				{
					throw Error("expected a key in quotes");
				}
				string key = ReadString();
				SkipWhitespace();
				Expect(':');
				// Set keeps a duplicate key at its first position, and the later value wins.
				obj.Set(key, ReadValue());
				SkipWhitespace();
				// After a comma another key is required, so {"a":1,} fails at '}' with "expected a
				// key in quotes".
				if (Peek() == ',')
				{
					_pos++;
					continue;
				}
				Expect('}');
				return obj;
			}
		}

		private JSONArray ReadArray()
		{
			JSONArray array = new JSONArray();
			_pos++;
			SkipWhitespace();
			if (Peek() == ']')
			{
				_pos++;
				return array;
			}
			while (true)
			{
				array.Add(ReadValue());
				SkipWhitespace();
				if (Peek() == ',')
				{
					_pos++;
					continue;
				}
				Expect(']');
				return array;
			}
		}

		private string ReadString()
		{
			StringBuilder sb = new StringBuilder();
			// Steps over the opening quote, which the caller has already checked.
			_pos++;
			while (true)
			{
				if (_pos >= _text.Length)
				{
					throw Error("unterminated string");
				}
				char c = _text[_pos++];
				if (c == '"')
				{
					return sb.ToString();
				}
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (_pos >= _text.Length)
				{
					throw Error("unterminated string");
				}
				char e = _text[_pos++];
				switch (e)
				{
				case '"': sb.Append('"'); break;
				case '\\': sb.Append('\\'); break;
				case '/': sb.Append('/'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'u':
					int code;
					if (_pos + 4 > _text.Length || !int.TryParse(_text.Substring(_pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
					{
						throw Error("bad \\u escape");
					}
					sb.Append((char)code);
					_pos += 4;
					break;
				default:
					throw Error("bad escape '\\" + e + "'");
				}
			}
		}

		private JSONValue ReadNumber()
		{
			int start = _pos;
			bool integer = true;
			if (Peek() == '-')
			{
				_pos++;
			}
			while (_pos < _text.Length)
			{
				char c = _text[_pos];
				if (c >= '0' && c <= '9')
				{
					_pos++;
				}
				else if (c == '.' || c == 'e' || c == 'E' || c == '+' || c == '-')
				{
					// The scan takes any run of these characters without checking their order, and
					// the parse below decides whether the token is valid.
					integer = false;
					_pos++;
				}
				else
				{
					break;
				}
			}
			string token = _text.Substring(start, _pos - start);
			long l;
			// An integer too big for long, such as "9223372036854775808", fails here and is read
			// as a double.
			if (integer && long.TryParse(token, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
			{
				return new JSONValue(l);
			}
			double d;
			if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				return new JSONValue(d);
			}
			// Rewinds so that the error reports where the number began.
			_pos = start;
			throw Error("bad number '" + token + "'");
		}

		private void ReadWord(string word)
		{
			if (string.CompareOrdinal(_text, _pos, word, 0, word.Length) != 0)
			{
				// The cursor has not moved, so "trux" reports "unexpected 't'".
				throw Error("unexpected '" + _text[_pos] + "'");
			}
			_pos += word.Length;
		}

		private void Expect(char c)
		{
			if (Peek() != c)
			{
				throw Error(_pos < _text.Length ? "expected '" + c + "' but found '" + _text[_pos] + "'" : "expected '" + c + "' but the text ended");
			}
			_pos++;
		}

		private char Peek()
		{
			// At the end of the text it returns '\0', which matches no character the readers look
			// for.
			return _pos < _text.Length ? _text[_pos] : '\0';
		}

		private void SkipWhitespace()
		{
			while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
			{
				_pos++;
			}
		}

		private FormatException Error(string message)
		{
			return new FormatException("JSON : " + message + " at " + _pos);
		}
	}
}
