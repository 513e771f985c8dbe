// A small replacement for the JSONObject plug-in: only the members the game's scripts call, with
// the parsing handed on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public class JSONObject
{
    readonly JsonElement element;

    public JSONObject(string text)
    {
        using (JsonDocument document = JsonDocument.Parse(text)) element = document.RootElement.Clone();
    }

    JSONObject(JsonElement element) { this.element = element; }

    /// <summary>The items of an array, or the values of an object.</summary>
    public List<JSONObject> list => element.ValueKind == JsonValueKind.Array
        ? element.EnumerateArray().Select(e => new JSONObject(e)).ToList()
        : element.ValueKind == JsonValueKind.Object ? element.EnumerateObject().Select(p => new JSONObject(p.Value)).ToList() : new List<JSONObject>();

    public string str => element.ValueKind == JsonValueKind.String ? element.GetString() : null;

    public long i => element.ValueKind == JsonValueKind.Number ? (element.TryGetInt64(out long n) ? n : (long)element.GetDouble()) : 0;

    /// <summary>The named field of an object, or null when there is none.</summary>
    public JSONObject GetField(string name) =>
        element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out JsonElement value) ? new JSONObject(value) : null;
}
