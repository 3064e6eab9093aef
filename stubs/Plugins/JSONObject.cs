// Stand-in for the JSONObject plugin: parses a JSON text (by System.Text.Json) into objects the game reads with
// GetField and str / n / b.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	public string str;
	public float n;
	public bool b;
	readonly Dictionary<string, JSONObject> fields = new Dictionary<string, JSONObject>();

	// Text that isn't JSON gives an empty object, so every field read misses.
	public JSONObject(string text)
	{
		try { using (JsonDocument doc = JsonDocument.Parse(text ?? "")) Read(doc.RootElement); }
		catch (JsonException) { }
	}

	JSONObject(JsonElement e) { Read(e); }

	void Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.String: str = e.GetString(); break;
			case JsonValueKind.Number: n = (float)e.GetDouble(); break;
			case JsonValueKind.True: b = true; break;
			case JsonValueKind.Object:
				foreach (JsonProperty p in e.EnumerateObject()) fields[p.Name] = new JSONObject(p.Value);
				break;
		}
	}

	// The named field of an object, or null when there is none.
	public JSONObject GetField(string name)
	{
		JSONObject o;
		return fields.TryGetValue(name, out o) ? o : null;
	}
}
