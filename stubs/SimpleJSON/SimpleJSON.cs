// Stands in for SimpleJSON (JSON, JSONNode, JSONArray), parsing through System.Text.Json. As in SimpleJSON, ToString of a
// string node keeps its quotes, and a missing key gives a node that equals null and reads as 0.
using System.Globalization;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) { return JSONNode.Wrap(JsonNode.Parse(aJSON)); }
    }

    public class JSONNode
    {
        internal JsonNode node;

        internal static JSONNode Wrap(JsonNode node)
        {
            return node is JsonArray ? new JSONArray { node = node } : new JSONNode { node = node };
        }

        public JSONNode this[string aKey]
        {
            // Each read wraps the value in a new JSONNode, so two reads of the same key are never
            // equal under ==. SimpleJSON hands back the stored node each time.
            get { return Wrap(node is JsonObject o && o.TryGetPropertyValue(aKey, out var v) ? v : null); }
        }

        public JSONNode this[int aIndex]
        {
            get { return Wrap(node is JsonArray a && aIndex >= 0 && aIndex < a.Count ? a[aIndex] : null); }
        }

        string Value
        {
            get
            {
                if (node is JsonValue v && v.TryGetValue(out string s)) return s;
                return node == null ? "" : node.ToJsonString();
            }
        }

        public int AsInt
        {
            get { int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i); return i; }
        }

        public JSONArray AsArray { get { return this as JSONArray; } }

        public override string ToString()
        {
            if (!(node is JsonValue v && v.TryGetValue(out string s))) return Value;
            return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r")
                .Replace("\t", "\\t").Replace("\b", "\\b").Replace("\f", "\\f") + "\"";
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null) return a is null || a.node == null;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj) { return this == obj; }

        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class JSONArray : JSONNode
    {
        public int Count { get { return ((JsonArray)node).Count; } }
    }
}
