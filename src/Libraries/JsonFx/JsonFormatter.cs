using System;
using System.Text;
using System.Linq;

namespace LitJson
{
	// Generates formated JSON based on the existing source
	// At the moment, it does not acount the opening
	// and closing characters ([, ], {, }, ") while trying to detect the right usage
	// so it won't work with unformated JSON that has the special chars in the wrong order
	// (ie subitem in both string and sub-objects in array)

	public class JsonFormatter
	{
		const string INDENT_STRING = " ";

		public static string FormatJson(string str)
		{
			var indent = 0;
			var quoted = false;
			var sb = new StringBuilder();
			for (var i = 0; i < str.Length; i++)
			{
				var ch = str[i];
				switch (ch)
				{
				case '{':
				case '[':
					sb.Append(ch);
					if (!quoted)
					{
						sb.AppendLine();
						indent += 1;
						LinqExtensions.ForEach(System.Linq.Enumerable.Range(0, indent), item => sb.Append(INDENT_STRING));
					}
					break;
				case '}':
				case ']':
					// Outside strings a closer goes on its own line, one level shallower than its
					// contents.
					if (!quoted)
					{
						sb.AppendLine();
						indent -= 1;
						LinqExtensions.ForEach(System.Linq.Enumerable.Range(0, indent), item => sb.Append(INDENT_STRING));
					}
						sb.Append(ch);
					break;
				case '"':
					sb.Append(ch);
					bool escaped = false;
					var index = i;
					// Count the backslashes right before the quote. An odd run means the quote is
					// escaped, so \\" still closes the string.
					while (index > 0 && str[--index] == '\\')
						escaped = !escaped;
					if (!escaped)
						quoted = !quoted;
					break;
				case ',':
					sb.Append(ch);
					if (!quoted)
					{
						sb.AppendLine();
						LinqExtensions.ForEach(System.Linq.Enumerable.Range(0, indent), item => sb.Append(INDENT_STRING));
					}
					break;
				case ':':
					sb.Append(ch);
					// Only structural colons get a trailing space; colons inside string values
					// stay untouched.
					if (!quoted)
						sb.Append(" ");
					break;
				default:
					sb.Append(ch);
					break;
				}
			}
			return sb.ToString();
		}

	}
}
