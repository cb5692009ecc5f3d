// Stand-in for the MiniJson helper: Encode and Decode, with the JSON work handed to System.Text.Json.
// Decode gives ArrayList, Hashtable, double for every number, string, bool or null, and null for
// empty or broken text.
using System.Collections;
using System.Text.Json;

public static class MiniJson
{
	public static string Encode(object json)
	{
		return JsonSerializer.Serialize(json);
	}

	public static object Decode(string json)
	{
		if (string.IsNullOrEmpty(json)) {
			return null;
		}
		try {
			using (JsonDocument document = JsonDocument.Parse(json)) {
				return Convert(document.RootElement);
			}
		}
		catch (JsonException) {
			return null;
		}
	}

	static object Convert(JsonElement element)
	{
		switch (element.ValueKind) {
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject()) {
					table[property.Name] = Convert(property.Value);
				}
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray()) {
					list.Add(Convert(item));
				}
				return list;
			case JsonValueKind.Number:
				return element.GetDouble();
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
}
