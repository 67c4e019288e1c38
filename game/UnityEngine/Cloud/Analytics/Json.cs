/*
 * Converts between JSON text and plain values in two mirrored steps. Deserialize parses the text
 * and walks the node tree with the recursive ToPlain. Serialize builds a node tree with the
 * recursive ToNode and writes it out. A round trip can change number types: any integer written
 * out comes back as long.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine.Cloud.Analytics
{
    /// <summary>
    /// Reads JSON into plain shapes (an object as a string-keyed dictionary, an array as a list,
    /// strings, bools, whole numbers as long, other numbers as double, null) and writes those
    /// shapes back as JSON text, through System.Text.Json.
    /// </summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            // A bare "null" parses to no node, so the result is null; text that is not JSON makes
            // Parse throw.
            return ToPlain(JsonNode.Parse(json));
        }

        static object ToPlain(JsonNode node)
        {
            if (node == null)
            {
                return null;
            }
            var obj = node as JsonObject;
            if (obj != null)
            {
                var dict = new Dictionary<string, object>();
                foreach (var pair in obj)
                {
                    dict[pair.Key] = ToPlain(pair.Value);
                }
                return dict;
            }
            var array = node as JsonArray;
            if (array != null)
            {
                var list = new List<object>();
                foreach (var item in array)
                {
                    list.Add(ToPlain(item));
                }
                return list;
            }
            // The leaf values that Parse produces are backed by a JsonElement, which this reads to
            // find the value's kind.
            var element = node.GetValue<JsonElement>();
            switch (element.ValueKind)
            {
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                case JsonValueKind.Number:
                    long whole;
                    string raw = element.GetRawText();
                    // Checking the raw text keeps "2.0" and "1e3" as double. For example, "12"
                    // gives long 12, and a whole number too big for long fails TryGetInt64 and
                    // falls back to double.
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && element.TryGetInt64(out whole))
                    {
                        return whole;
                    }
                    return element.GetDouble();
                // This covers the JSON null kind.
                default:
                    return null;
            }
        }

        public static string Serialize(object obj)
        {
            // ToNode returns null only for a null input, which is written as the text "null".
            return ToNode(obj) == null ? "null" : ToNode(obj).ToJsonString();
        }

        static JsonNode ToNode(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            var dict = obj as IDictionary;
            if (dict != null)
            {
                var node = new JsonObject();
                foreach (DictionaryEntry entry in dict)
                {
                    // Keys become strings, so two keys with the same text, such as 1 and "1",
                    // leave only the later value.
                    node[entry.Key.ToString()] = ToNode(entry.Value);
                }
                return node;
            }
            // A string is tested before IEnumerable; otherwise it would be written as an array of
            // its characters.
            if (obj is string)
            {
                return JsonValue.Create((string)obj);
            }
            var list = obj as IEnumerable;
            if (list != null)
            {
                var node = new JsonArray();
                foreach (var item in list)
                {
                    node.Add(ToNode(item));
                }
                return node;
            }
            if (obj is bool)
            {
                return JsonValue.Create((bool)obj);
            }
            if (obj is double || obj is float || obj is decimal)
            {
                return JsonValue.Create(Convert.ToDouble(obj));
            }
            // Other convertible values, such as ints, enums and chars, are written as whole
            // numbers, for example an enum as its numeric value.
            if (obj is IConvertible)
            {
                return JsonValue.Create(Convert.ToInt64(obj));
            }
            // Anything else is written as its ToString text.
            return JsonValue.Create(obj.ToString());
        }
    }
}
