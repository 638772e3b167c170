// Stands in for the SimpleJSON plug-in (JSONNode): only what the scripts read, over System.Text.Json.
// As SimpleJSON does for reading, a missing key or index gives an empty node (Value "", AsInt 0,
// Count 0) instead of throwing, and numbers and bools read as the text they were written with.
using System;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		static readonly JSONNode missing = new JSONNode();

		readonly JsonElement element;
		readonly bool present;

		JSONNode()
		{
		}

		JSONNode(JsonElement element)
		{
			this.element = element;
			present = true;
		}

		JsonValueKind Kind { get { return present ? element.ValueKind : JsonValueKind.Undefined; } }

		// Blank text gives null, as SimpleJSON does; malformed JSON throws.
		public static JSONNode Parse(string aJSON)
		{
			if (aJSON == null || aJSON.Trim().Length == 0)
				return null;
			try {
				using (JsonDocument doc = JsonDocument.Parse(aJSON))
					return new JSONNode(doc.RootElement.Clone());
			} catch (JsonException e) {
				throw new Exception("JSON Parse: " + e.Message, e);
			}
		}

		public JSONNode this[string aKey]
		{
			get
			{
				JsonElement v;
				if (Kind == JsonValueKind.Object && aKey != null && element.TryGetProperty(aKey, out v))
					return new JSONNode(v);
				return missing;
			}
		}

		// An array's element, or an object's value in the order written.
		public JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex < 0 || aIndex >= Count)
					return missing;
				if (Kind == JsonValueKind.Array)
					return new JSONNode(element[aIndex]);
				int i = 0;
				foreach (JsonProperty p in element.EnumerateObject())
					if (i++ == aIndex)
						return new JSONNode(p.Value);
				return missing;
			}
		}

		public string Value
		{
			get
			{
				switch (Kind) {
				case JsonValueKind.String: return element.GetString();
				case JsonValueKind.Number: return element.GetRawText();
				case JsonValueKind.True: return "true";
				case JsonValueKind.False: return "false";
				case JsonValueKind.Null: return "null";
				default: return "";
				}
			}
		}

		public int AsInt
		{
			get
			{
				int v;
				return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
			}
		}

		public int Count
		{
			get
			{
				switch (Kind) {
				case JsonValueKind.Array: return element.GetArrayLength();
				case JsonValueKind.Object:
					int n = 0;
					foreach (JsonProperty p in element.EnumerateObject())
						n++;
					return n;
				default: return 0;
				}
			}
		}
	}
}
