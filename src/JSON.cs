using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

/// <summary>
/// A parsed JSON object: its members in fields, nested objects as JSON, arrays as List&lt;object&gt;,
/// numbers as long or double, so ToString("price") gives "4.99". Missing keys read as 0, false, "",
/// an empty JSON or an empty array, and values convert leniently ("5" reads as 5, true as 1).
/// </summary>
public class JSON
{
	public Dictionary<string, object> fields = new Dictionary<string, object>();

	public JSON()
	{
	}

	/// <summary>
	/// Text that is not a JSON object leaves fields empty instead of throwing.
	/// </summary>
	public JSON(string text)
	{
		TryFill(text);
	}

	/// <summary>
	/// False when the text is not a JSON object; json is then an empty JSON.
	/// </summary>
	public static bool TryParse(string text, out JSON json)
	{
		json = new JSON();
		return json.TryFill(text);
	}

	bool TryFill(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(text))
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object)
				{
					return false;
				}
				fields = ((JSON)FromElement(doc.RootElement)).fields;
				return true;
			}
		}
		catch (JsonException)
		{
			return false;
		}
	}

	static object FromElement(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			JSON obj = new JSON();
			foreach (JsonProperty p in e.EnumerateObject())
			{
				obj.fields[p.Name] = FromElement(p.Value);
			}
			return obj;
		case JsonValueKind.Array:
			List<object> list = new List<object>();
			foreach (JsonElement item in e.EnumerateArray())
			{
				list.Add(FromElement(item));
			}
			return list;
		case JsonValueKind.String:
			return e.GetString();
		case JsonValueKind.Number:
			long l;
			if (e.TryGetInt64(out l))
			{
				return l;
			}
			return e.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}

	object Get(string key)
	{
		object value;
		return key != null && fields.TryGetValue(key, out value) ? value : null;
	}

	/// <summary>
	/// The child object, or an empty JSON when the key is missing or holds no object.
	/// </summary>
	public JSON ToJSON(string key)
	{
		JSON child = Get(key) as JSON;
		return child != null ? child : new JSON();
	}

	public int ToInt(string key)
	{
		return ValueToInt(Get(key));
	}

	public float ToFloat(string key)
	{
		return (float)ValueToDouble(Get(key));
	}

	public bool ToBoolean(string key)
	{
		return ValueToBool(Get(key));
	}

	/// <summary>
	/// Strings as they are, numbers and bools in invariant text, objects and arrays as JSON text.
	/// </summary>
	public string ToString(string key)
	{
		return ValueToString(Get(key));
	}

	/// <summary>
	/// Each element converted to T (int, float, JSON, or an array of
	/// these such as int[] for "pos"); a missing key gives an empty array, a single value one
	/// element.
	/// </summary>
	public T[] ToArray<T>(string key)
	{
		return (T[])ValueToArray(Get(key), typeof(T));
	}

	static Array ValueToArray(object value, Type elementType)
	{
		IList list = value as IList;
		if (list == null)
		{
			list = value == null ? new object[0] : new object[] { value };
		}
		Array result = Array.CreateInstance(elementType, list.Count);
		for (int i = 0; i < list.Count; i++)
		{
			result.SetValue(ConvertTo(list[i], elementType), i);
		}
		return result;
	}

	static object ConvertTo(object value, Type type)
	{
		if (type == typeof(int)) return ValueToInt(value);
		if (type == typeof(float)) return (float)ValueToDouble(value);
		if (type == typeof(JSON))
		{
			JSON json = value as JSON;
			return json != null ? json : new JSON();
		}
		if (type.IsArray) return ValueToArray(value, type.GetElementType());
		return value;
	}

	static int ValueToInt(object value)
	{
		if (value is long)
		{
			return (int)(long)value;
		}
		return (int)ValueToDouble(value);
	}

	static double ValueToDouble(object value)
	{
		if (value is long) return (long)value;
		if (value is double) return (double)value;
		if (value is bool) return (bool)value ? 1 : 0;
		string s = value as string;
		double d;
		if (s != null && double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
		{
			return d;
		}
		if (s != null)
		{
			return ValueToBool(s) ? 1 : 0;
		}
		return 0;
	}

	static bool ValueToBool(object value)
	{
		if (value is bool) return (bool)value;
		if (value is long) return (long)value != 0;
		if (value is double) return (double)value != 0;
		string s = value as string;
		if (s == null)
		{
			return false;
		}
		s = s.Trim().ToLowerInvariant();
		double d;
		if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
		{
			return d != 0;
		}
		return s == "true";
	}

	static string ValueToString(object value)
	{
		if (value == null) return string.Empty;
		string s = value as string;
		if (s != null) return s;
		if (value is long) return ((long)value).ToString(CultureInfo.InvariantCulture);
		if (value is double) return ((double)value).ToString("R", CultureInfo.InvariantCulture);
		if (value is bool) return (bool)value ? "true" : "false";
		JSON json = value as JSON;
		if (json != null) return json.ToString();
		if (value is IList)
		{
			return Write(value);
		}
		return System.Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The object as JSON text.
	/// </summary>
	public override string ToString()
	{
		return Write(this);
	}

	static string Write(object value)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			JsonWriterOptions options = new JsonWriterOptions();
			options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
			{
				WriteValue(writer, value);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	static void WriteValue(Utf8JsonWriter writer, object value)
	{
		JSON json = value as JSON;
		IList list = value as IList;
		if (json != null)
		{
			writer.WriteStartObject();
			foreach (KeyValuePair<string, object> pair in json.fields)
			{
				writer.WritePropertyName(pair.Key);
				WriteValue(writer, pair.Value);
			}
			writer.WriteEndObject();
		}
		else if (value is string)
		{
			writer.WriteStringValue((string)value);
		}
		else if (list != null)
		{
			writer.WriteStartArray();
			foreach (object item in list)
			{
				WriteValue(writer, item);
			}
			writer.WriteEndArray();
		}
		else if (value is bool)
		{
			writer.WriteBooleanValue((bool)value);
		}
		else if (value == null)
		{
			writer.WriteNullValue();
		}
		else if (value is long)
		{
			writer.WriteNumberValue((long)value);
		}
		else
		{
			writer.WriteNumberValue(System.Convert.ToDouble(value, CultureInfo.InvariantCulture));
		}
	}
}
