// Stand-in for Prime31's MiniJSON helpers: JSON text to Hashtable/ArrayList and back, through System.Text.Json.
using System.Collections;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class MiniJsonExtensions
{
	static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	/// <summary>Objects become Hashtable, arrays ArrayList, integral numbers long, other numbers double. Null when the text is not a JSON object.</summary>
	public static Hashtable hashtableFromJson(string json)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return FromElement(doc.RootElement) as Hashtable;
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	public static string toJson(object obj)
	{
		return JsonSerializer.Serialize(obj, s_options);
	}

	static object FromElement(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			Hashtable table = new Hashtable();
			foreach (JsonProperty p in e.EnumerateObject())
			{
				table[p.Name] = FromElement(p.Value);
			}
			return table;
		case JsonValueKind.Array:
			ArrayList list = new ArrayList();
			foreach (JsonElement item in e.EnumerateArray())
			{
				list.Add(FromElement(item));
			}
			return list;
		case JsonValueKind.String:
			return e.GetString();
		case JsonValueKind.Number:
			long l;
			return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}
}
