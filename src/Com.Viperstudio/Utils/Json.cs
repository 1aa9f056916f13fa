/*
 * Converts between JSON text and plain .NET values by recursive descent. Deserialize peeks one
 * character to choose a reader (object, array, string, or a bare word for literals and numbers).
 * Each reader consumes only its own text and recurses through ReadValue for nested values.
 * Serialize walks the value graph the other way, choosing the JSON form by runtime type and
 * appending to one shared StringBuilder. All members are static and keep no state between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Com.Viperstudio.Utils
{
	public static class Json
	{
		#region Public Methods

		// Objects become Dictionary<string, object>, arrays List<object>, numbers long or double.
		public static object Deserialize (TextReader reader)
		{
			object value = ReadValue (reader);
			SkipWhitespace (reader);
			// Trailing non-whitespace, as in "1 2", is a FormatException rather than being
			// ignored.
			if (reader.Peek () != -1)
			{
				throw new FormatException ("Json: unexpected text after the value");
			}
			return value;
		}

		public static string Serialize (object obj)
		{
			var builder = new StringBuilder ();
			WriteValue (builder, obj);
			return builder.ToString ();
		}

		#endregion

		#region Reading

		private static object ReadValue (TextReader reader)
		{
			SkipWhitespace (reader);
			int c = reader.Peek ();
			switch (c)
			{
			case '{':
				return ReadObject (reader);
			case '[':
				return ReadArray (reader);
			case '"':
				return ReadString (reader);
			case -1:
				throw new FormatException ("Json: unexpected end");
			}
			// Anything else is read up to a delimiter; an empty word (input such as "," or "]")
			// falls through to the bad-value error.
			string word = ReadWord (reader);
			switch (word)
			{
			case "true":
				return true;
			case "false":
				return false;
			case "null":
				return null;
			}
			long integer;
			// Integers are tried first so "12" stays a long; "1.5e3" fails here and becomes the
			// double 1500, as does an integer beyond long's range such as 9223372036854775808.
			if (long.TryParse (word, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out integer))
			{
				return integer;
			}
			double number;
			if (double.TryParse (word, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				return number;
			}
			throw new FormatException ("Json: bad value '" + word + "'");
		}

		private static Dictionary<string, object> ReadObject (TextReader reader)
		{
			var result = new Dictionary<string, object> ();
			reader.Read ();
			SkipWhitespace (reader);
			if (reader.Peek () == '}')
			{
				reader.Read ();
				return result;
			}
			while (true)
			{
				SkipWhitespace (reader);
				if (reader.Peek () != '"')
				{
					throw new FormatException ("Json: expected a key");
				}
				string key = ReadString (reader);
				Expect (reader, ':');
				// A repeated key keeps its last value, since assignment overwrites.
				result[key] = ReadValue (reader);
				SkipWhitespace (reader);
				// The SkipWhitespace above is needed because Separator reads the very next
				// character.
				if (Separator (reader, '}'))
				{
					return result;
				}
			}
		}

		private static List<object> ReadArray (TextReader reader)
		{
			var result = new List<object> ();
			reader.Read ();
			SkipWhitespace (reader);
			if (reader.Peek () == ']')
			{
				reader.Read ();
				return result;
			}
			while (true)
			{
				// An empty slot as in "[1,,2]", or a trailing comma as in "[1,]", reaches
				// ReadValue at a delimiter and fails there as an empty word.
				result.Add (ReadValue (reader));
				SkipWhitespace (reader);
				if (Separator (reader, ']'))
				{
					return result;
				}
			}
		}

		private static string ReadString (TextReader reader)
		{
			var builder = new StringBuilder ();
			reader.Read ();
			while (true)
			{
				int c = reader.Read ();
				if (c == -1)
				{
					throw new FormatException ("Json: unterminated string");
				}
				if (c == '"')
				{
					return builder.ToString ();
				}
				if (c != '\\')
				{
					builder.Append ((char)c);
					continue;
				}
				c = reader.Read ();
				switch (c)
				{
				case 'b': builder.Append ('\b'); break;
				case 'f': builder.Append ('\f'); break;
				case 'n': builder.Append ('\n'); break;
				case 'r': builder.Append ('\r'); break;
				case 't': builder.Append ('\t'); break;
				case 'u':
					var hex = new char[4];
					if (reader.Read (hex, 0, 4) != 4)
					{
						throw new FormatException ("Json: bad escape");
					}
					builder.Append ((char)int.Parse (new string (hex), NumberStyles.HexNumber));
					break;
				case -1:
					throw new FormatException ("Json: unterminated string");
				// Other escaped characters, including \" \\ and \/, are kept as written.
				default: builder.Append ((char)c); break;
				}
			}
		}

		private static string ReadWord (TextReader reader)
		{
			var builder = new StringBuilder ();
			// Stops before a delimiter without consuming it, so the caller's Separator or Expect
			// still sees it.
			while (reader.Peek () != -1 && ",:]} \t\r\n".IndexOf ((char)reader.Peek ()) < 0)
			{
				builder.Append ((char)reader.Read ());
			}
			return builder.ToString ();
		}

		private static void SkipWhitespace (TextReader reader)
		{
			while (reader.Peek () != -1 && char.IsWhiteSpace ((char)reader.Peek ()))
			{
				reader.Read ();
			}
		}

		private static void Expect (TextReader reader, char expected)
		{
			SkipWhitespace (reader);
			if (reader.Read () != expected)
			{
				throw new FormatException ("Json: expected '" + expected + "'");
			}
		}

		// Reads ',' (more to come) or the closing bracket (true).
		private static bool Separator (TextReader reader, char closing)
		{
			int c = reader.Read ();
			if (c == closing)
			{
				return true;
			}
			if (c != ',')
			{
				throw new FormatException ("Json: expected ',' or '" + closing + "'");
			}
			return false;
		}

		#endregion

		#region Writing

		private static void WriteValue (StringBuilder builder, object value)
		{
			if (value == null)
			{
				builder.Append ("null");
			}
			else if (value is string)
			{
				// Strings are tested before IEnumerable, which string also implements, so they are
				// quoted rather than written as character arrays.
				WriteString (builder, (string)value);
			}
			else if (value is bool)
			{
				builder.Append ((bool)value ? "true" : "false");
			}
			else if (value is IDictionary)
			{
				// Dictionaries are tested before IEnumerable too; keys go through ToString and are
				// quoted, so an int key 3 becomes "3".
				var dictionary = (IDictionary)value;
				builder.Append ('{');
				bool first = true;
				foreach (DictionaryEntry entry in dictionary)
				{
					if (!first)
					{
						builder.Append (',');
					}
					first = false;
					WriteString (builder, entry.Key.ToString ());
					builder.Append (':');
					WriteValue (builder, entry.Value);
				}
				builder.Append ('}');
			}
			else if (value is IEnumerable)
			{
				builder.Append ('[');
				bool first = true;
				foreach (object item in (IEnumerable)value)
				{
					if (!first)
					{
						builder.Append (',');
					}
					first = false;
					WriteValue (builder, item);
				}
				builder.Append (']');
			}
			else
			{
				// Numbers and any other type fall back to invariant-culture text, so 1.5 is
				// written as 1.5 even under a culture with a decimal comma; such values are
				// written unquoted.
				builder.Append (Convert.ToString (value, CultureInfo.InvariantCulture));
			}
		}

		private static void WriteString (StringBuilder builder, string text)
		{
			builder.Append ('"');
			foreach (char c in text)
			{
				switch (c)
				{
				case '"': builder.Append ("\\\""); break;
				case '\\': builder.Append ("\\\\"); break;
				case '\n': builder.Append ("\\n"); break;
				case '\r': builder.Append ("\\r"); break;
				case '\t': builder.Append ("\\t"); break;
				default:
					if (c < ' ')
					{
						builder.Append ("\\u").Append (((int)c).ToString ("x4"));
					}
					else
					{
						builder.Append (c);
					}
					break;
				}
			}
			builder.Append ('"');
		}

		#endregion
	}
}
