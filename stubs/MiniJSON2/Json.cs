// Stand-in for the MiniJSON2 plug-in's Json: Serialize turns dictionaries, lists, strings, numbers,
// bools and null into JSON text (any other value is written as the string of its ToString);
// Deserialize turns JSON text back into Dictionary<string, object>, List<object>, long (whole
// numbers), double (other numbers), string, bool and null, or returns null for text that is not
// JSON. Both hand on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON2
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				using (JsonDocument aDocument = JsonDocument.Parse(json))
					return ToObject(aDocument.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			using (MemoryStream aStream = new MemoryStream())
			{
				JsonWriterOptions anOptions = new JsonWriterOptions();
				anOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
				using (Utf8JsonWriter aWriter = new Utf8JsonWriter(aStream, anOptions))
					Write(aWriter, obj);
				return Encoding.UTF8.GetString(aStream.ToArray());
			}
		}

		static object ToObject(JsonElement iElement)
		{
			switch (iElement.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> aDict = new Dictionary<string, object>();
					foreach (JsonProperty aProperty in iElement.EnumerateObject())
						aDict[aProperty.Name] = ToObject(aProperty.Value);
					return aDict;
				case JsonValueKind.Array:
					List<object> aList = new List<object>();
					foreach (JsonElement anItem in iElement.EnumerateArray())
						aList.Add(ToObject(anItem));
					return aList;
				case JsonValueKind.String:
					return iElement.GetString();
				case JsonValueKind.Number:
					long aLong;
					if (iElement.TryGetInt64(out aLong))
						return aLong;
					return iElement.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		static void Write(Utf8JsonWriter iWriter, object iValue)
		{
			if (iValue == null)
			{
				iWriter.WriteNullValue();
			}
			else if (iValue is string || iValue is char)
			{
				iWriter.WriteStringValue(iValue.ToString());
			}
			else if (iValue is bool)
			{
				iWriter.WriteBooleanValue((bool)iValue);
			}
			else if (iValue is IDictionary)
			{
				iWriter.WriteStartObject();
				foreach (DictionaryEntry anEntry in (IDictionary)iValue)
				{
					iWriter.WritePropertyName(Convert.ToString(anEntry.Key, CultureInfo.InvariantCulture));
					Write(iWriter, anEntry.Value);
				}
				iWriter.WriteEndObject();
			}
			else if (iValue is IEnumerable)
			{
				iWriter.WriteStartArray();
				foreach (object anItem in (IEnumerable)iValue)
					Write(iWriter, anItem);
				iWriter.WriteEndArray();
			}
			else if (iValue is sbyte || iValue is byte || iValue is short || iValue is ushort
			         || iValue is int || iValue is uint || iValue is long)
			{
				iWriter.WriteNumberValue(Convert.ToInt64(iValue, CultureInfo.InvariantCulture));
			}
			else if (iValue is ulong)
			{
				iWriter.WriteNumberValue((ulong)iValue);
			}
			else if (iValue is decimal)
			{
				iWriter.WriteNumberValue((decimal)iValue);
			}
			else if (iValue is float || iValue is double)
			{
				// JSON has no NaN or infinity; they are written as null.
				double aDouble = Convert.ToDouble(iValue, CultureInfo.InvariantCulture);
				if (double.IsNaN(aDouble) || double.IsInfinity(aDouble))
					iWriter.WriteNullValue();
				else if (iValue is float)
					iWriter.WriteNumberValue((float)iValue);
				else
					iWriter.WriteNumberValue(aDouble);
			}
			else
			{
				// Enums, dates and any other value: the string of its ToString.
				iWriter.WriteStringValue(iValue.ToString());
			}
		}
	}
}
