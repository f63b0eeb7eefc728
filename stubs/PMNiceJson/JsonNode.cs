// Stand-in for the PMNiceJson library: a JSON tree with its own parser, key/index access, conversions and printing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace PMNiceJson
{
    public class JsonNode
    {
        enum Kind { Null, Bool, Number, String, Array, Object }

        Kind kind;
        string text;
        bool flag;
        List<JsonNode> items;
        Dictionary<string, JsonNode> fields;

        public static JsonNode ParseJsonString(string json)
        {
            int i = 0;
            var node = Parse(json, ref i);
            SkipSpace(json, ref i);
            if (i < json.Length) throw Error(json, i);
            return node;
        }

        public bool ContainsKey(string key) { return kind == Kind.Object && fields.ContainsKey(key); }

        public JsonNode this[string key]
        {
            get
            {
                if (!ContainsKey(key)) throw new KeyNotFoundException("JSON key not found: " + key);
                return fields[key];
            }
        }

        public JsonNode this[int index]
        {
            get
            {
                if (kind != Kind.Array) throw new InvalidOperationException("JSON node is not an array");
                return items[index];
            }
        }

        double Number()
        {
            if (kind == Kind.Number || kind == Kind.String) return double.Parse(text, CultureInfo.InvariantCulture);
            if (kind == Kind.Bool) return flag ? 1 : 0;
            throw new InvalidCastException("JSON node is not a number");
        }

        long Integer()
        {
            long l;
            return (kind == Kind.Number || kind == Kind.String) && long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : checked((long)Number());
        }

        public static explicit operator int(JsonNode n) { return checked((int)n.Integer()); }
        public static explicit operator long(JsonNode n) { return n.Integer(); }
        public static explicit operator float(JsonNode n) { return (float)n.Number(); }
        public static explicit operator double(JsonNode n) { return n.Number(); }
        public static explicit operator bool(JsonNode n)
        {
            if (n.kind != Kind.Bool) throw new InvalidCastException("JSON node is not a bool");
            return n.flag;
        }
        public static explicit operator string(JsonNode n) { return n.kind == Kind.Null ? null : n.kind == Kind.String || n.kind == Kind.Number ? n.text : n.ToJsonString(); }

        public string ToJsonString()
        {
            var sb = new StringBuilder();
            Write(sb, null, 0);
            return sb.ToString();
        }

        public string ToJsonPrettyPrintString()
        {
            var sb = new StringBuilder();
            Write(sb, "  ", 0);
            return sb.ToString();
        }

        public override string ToString() { return ToJsonString(); }

        void Write(StringBuilder sb, string indent, int depth)
        {
            switch (kind)
            {
                case Kind.Null: sb.Append("null"); break;
                case Kind.Bool: sb.Append(flag ? "true" : "false"); break;
                case Kind.Number: sb.Append(text); break;
                case Kind.String: Quote(sb, text); break;
                default:
                    bool isObject = kind == Kind.Object;
                    sb.Append(isObject ? '{' : '[');
                    int n = 0;
                    foreach (var key in isObject ? fields.Keys : (IEnumerable<string>)new string[items.Count])
                    {
                        if (n > 0) sb.Append(',');
                        Indent(sb, indent, depth + 1);
                        if (isObject)
                        {
                            Quote(sb, key);
                            sb.Append(indent == null ? ":" : ": ");
                        }
                        (isObject ? fields[key] : items[n]).Write(sb, indent, depth + 1);
                        n++;
                    }
                    if (n > 0) Indent(sb, indent, depth);
                    sb.Append(isObject ? '}' : ']');
                    break;
            }
        }

        static void Indent(StringBuilder sb, string indent, int depth)
        {
            if (indent == null) return;
            sb.Append('\n');
            for (int i = 0; i < depth; i++) sb.Append(indent);
        }

        static void Quote(StringBuilder sb, string s)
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
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        static FormatException Error(string s, int i) { return new FormatException("Invalid JSON at position " + i); }

        static void SkipSpace(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
        }

        static JsonNode Parse(string s, ref int i)
        {
            SkipSpace(s, ref i);
            if (i >= s.Length) throw Error(s, i);
            char c = s[i];
            if (c == '{')
            {
                var node = new JsonNode { kind = Kind.Object, fields = new Dictionary<string, JsonNode>() };
                i++;
                SkipSpace(s, ref i);
                if (i < s.Length && s[i] == '}') { i++; return node; }
                while (true)
                {
                    SkipSpace(s, ref i);
                    if (i >= s.Length || s[i] != '"') throw Error(s, i);
                    string key = ParseString(s, ref i);
                    SkipSpace(s, ref i);
                    if (i >= s.Length || s[i] != ':') throw Error(s, i);
                    i++;
                    node.fields[key] = Parse(s, ref i);
                    SkipSpace(s, ref i);
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    if (i < s.Length && s[i] == '}') { i++; return node; }
                    throw Error(s, i);
                }
            }
            if (c == '[')
            {
                var node = new JsonNode { kind = Kind.Array, items = new List<JsonNode>() };
                i++;
                SkipSpace(s, ref i);
                if (i < s.Length && s[i] == ']') { i++; return node; }
                while (true)
                {
                    node.items.Add(Parse(s, ref i));
                    SkipSpace(s, ref i);
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    if (i < s.Length && s[i] == ']') { i++; return node; }
                    throw Error(s, i);
                }
            }
            if (c == '"') return new JsonNode { kind = Kind.String, text = ParseString(s, ref i) };
            if (Word(s, ref i, "true")) return new JsonNode { kind = Kind.Bool, flag = true };
            if (Word(s, ref i, "false")) return new JsonNode { kind = Kind.Bool };
            if (Word(s, ref i, "null")) return new JsonNode();
            int start = i;
            if (i < s.Length && s[i] == '-') i++;
            while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.' || s[i] == 'e' || s[i] == 'E' || s[i] == '+' || s[i] == '-')) i++;
            string num = s.Substring(start, i - start);
            double d;
            if (num.Length == 0 || !char.IsDigit(num[num.Length - 1]) || !double.TryParse(num, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) throw Error(s, start);
            return new JsonNode { kind = Kind.Number, text = num };
        }

        static bool Word(string s, ref int i, string word)
        {
            if (string.CompareOrdinal(s, i, word, 0, word.Length) != 0) return false;
            i += word.Length;
            return true;
        }

        static string ParseString(string s, ref int i)
        {
            var sb = new StringBuilder();
            i++;
            while (i < s.Length)
            {
                char c = s[i++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (i >= s.Length) break;
                char e = s[i++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (i + 4 > s.Length) throw Error(s, i);
                        sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
                        i += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            throw Error(s, i);
        }
    }
}
