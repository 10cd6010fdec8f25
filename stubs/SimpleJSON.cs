// Stand-in for SimpleJSON (MIT library, not in any registry): own small JSON tree; parsing is done by System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        // A missing key or index reads as JSON null: its AsInt is 0 and its string cast is null.
        public virtual JSONNode this[int index] { get { return JSONNull.Instance; } }
        /// <summary>
        /// These indexers only read. SimpleJSON's also have setters, and a missing key there gives
        /// a placeholder that adds itself to the tree when assigned.
        /// </summary>
        public virtual JSONNode this[string key] { get { return JSONNull.Instance; } }
        public virtual int Count { get { return 0; } }
        public virtual void Add(JSONNode item) { Add(null, item); }
        public virtual void Add(string key, JSONNode item) { }
        public virtual string Value { get { return ""; } }

        public double AsDouble { get { return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0.0; } }
        public int AsInt { get { return (int)AsDouble; } }

        public abstract void WriteTo(StringBuilder sb);
        public override string ToString() { var sb = new StringBuilder(); WriteTo(sb); return sb.ToString(); }

        public static implicit operator JSONNode(string s) { return s == null ? (JSONNode)JSONNull.Instance : new JSONString(s); }
        public static implicit operator JSONNode(int n) { return new JSONNumber(n); }
        public static implicit operator string(JSONNode d) { return d == null || d is JSONNull ? null : d.Value; }

        // Returns null for empty or invalid text.
        public static JSONNode Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            // System.Text.Json is stricter than SimpleJSON's own parser. That parser accepts some
            // loose text, such as unquoted keys, and throws an exception on text it cannot read,
            // where this stub returns null.
            try { using (var doc = JsonDocument.Parse(json)) return From(doc.RootElement); }
            catch (JsonException) { return null; }
        }

        private static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Array:
                    var arr = new JSONArray();
                    foreach (var item in e.EnumerateArray()) arr.Add(From(item));
                    return arr;
                case JsonValueKind.Object:
                    var obj = new JSONObject();
                    foreach (var p in e.EnumerateObject()) obj.Add(p.Name, From(p.Value));
                    return obj;
                case JsonValueKind.String: return new JSONString(e.GetString());
                case JsonValueKind.Number: return new JSONNumber(e.GetDouble());
                case JsonValueKind.True: return new JSONBool(true);
                case JsonValueKind.False: return new JSONBool(false);
                default: return JSONNull.Instance;
            }
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();
        public override JSONNode this[int index] { get { return index >= 0 && index < items.Count ? items[index] : JSONNull.Instance; } }
        public override int Count { get { return items.Count; } }
        public override void Add(string key, JSONNode item) { items.Add(item ?? JSONNull.Instance); }

        public override void WriteTo(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++) { if (i > 0) sb.Append(','); items[i].WriteTo(sb); }
            sb.Append(']');
        }
    }

    public class JSONObject : JSONNode
    {
        private readonly List<string> keys = new List<string>();
        private readonly Dictionary<string, JSONNode> values = new Dictionary<string, JSONNode>();
        public override JSONNode this[string key] { get { return key != null && values.TryGetValue(key, out var v) ? v : JSONNull.Instance; } }
        public override JSONNode this[int index] { get { return index >= 0 && index < keys.Count ? values[keys[index]] : JSONNull.Instance; } }
        public override int Count { get { return keys.Count; } }

        // An existing key is replaced in place; a null key gets a fresh unique name.
        public override void Add(string key, JSONNode item)
        {
            key = key ?? Guid.NewGuid().ToString();
            if (!values.ContainsKey(key)) keys.Add(key);
            values[key] = item ?? JSONNull.Instance;
        }

        public override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < keys.Count; i++)
            {
                if (i > 0) sb.Append(',');
                WriteString(sb, keys[i]);
                sb.Append(':');
                values[keys[i]].WriteTo(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONString : JSONNode
    {
        private readonly string data;
        public JSONString(string s) { data = s ?? ""; }
        public override string Value { get { return data; } }
        public override void WriteTo(StringBuilder sb) { WriteString(sb, data); }
    }

    public class JSONNumber : JSONNode
    {
        private readonly double data;
        public JSONNumber(double n) { data = n; }
        public override string Value { get { return data.ToString("R", CultureInfo.InvariantCulture); } }
        public override void WriteTo(StringBuilder sb) { sb.Append(Value); }
    }

    public class JSONBool : JSONNode
    {
        private readonly bool data;
        public JSONBool(bool b) { data = b; }
        public override string Value { get { return data ? "true" : "false"; } }
        public override void WriteTo(StringBuilder sb) { sb.Append(Value); }
    }

    public class JSONNull : JSONNode
    {
        public static readonly JSONNull Instance = new JSONNull();
        public override string Value { get { return "null"; } }
        public override void WriteTo(StringBuilder sb) { sb.Append("null"); }
    }
}
