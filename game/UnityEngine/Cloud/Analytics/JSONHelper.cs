/*
 * Compares two JSON texts by structure and reports the first difference it finds as a text
 * message. CompareJSON parses both strings with Json.Deserialize, then CompareJSONObjects walks
 * the two parsed trees recursively. Dictionaries are compared by key set and then by the value
 * under each key, and lists by length and then by position. Bools, strings, longs and doubles are
 * compared by type and then by value. An empty string means no difference was found; any mismatch
 * is formatted by FormMsg, which also writes it to the console.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Cloud.Analytics
{
    public static class JSONHelper
    {
        /// <summary>
        /// Builds the union of both dictionaries' key sets, casting every key to string, so a
        /// non-string key throws; CompareJSONObjects uses it to catch equal-size dictionaries with
        /// differing keys.
        /// </summary>
        private static ICollection GetKeysFromDictionaries(IDictionary dict1, IDictionary dict2)
        {
            var keys = new Dictionary<string, bool>();
            foreach (var key in dict1.Keys)
            {
                keys.Add((string)key, true);
            }
            foreach (var key in dict2.Keys)
            {
                if (!keys.ContainsKey((string)key))
                {
                    keys.Add((string)key, true);
                }
            }
            return keys.Keys;
        }

        /// <summary>
        /// Wraps any parse exception in an InvalidJSONException carrying the same message, and also
        /// throws one when either parse yields null, so the comparison only ever sees parsed
        /// values.
        /// </summary>
        public static string CompareJSON(string json1, string json2)
        {
            object eventObj1;
            object eventObj2;

            try
            {
                eventObj1 = Json.Deserialize(json1);
                eventObj2 = Json.Deserialize(json2);
            }
            catch (Exception e)
            {
                throw new InvalidJSONException(e.Message);
            }

            if (eventObj1 == null || eventObj2 == null)
            {
                throw new InvalidJSONException();
            }

            return CompareJSONObjects(eventObj1, eventObj2);
        }

        /// <summary>
        /// Returns string.Empty when the trees match, otherwise the message for the first
        /// difference, stopping there. The branch is picked by obj1's type; when obj1 is null or of
        /// any other type, nothing is compared and the result is empty whatever obj2 holds.
        /// </summary>
        public static string CompareJSONObjects(object obj1, object obj2)
        {
            if (obj1 is IDictionary)
            {
                if (!(obj2 is IDictionary))
                {
                    return FormMsg("TYPE_MISMATCH_DICTIONARY", Json.Serialize(obj1), obj2);
                }
                var dict1 = obj1 as IDictionary;
                var dict2 = obj2 as IDictionary;

                if (dict1.Keys.Count != dict2.Keys.Count)
                {
                    return FormMsg("DICTIONARY_KEY_MISMATCH", Json.Serialize(dict1), Json.Serialize(dict2));
                }

                var allKeys = GetKeysFromDictionaries(dict1, dict2);

                // Equal counts are not enough: {a,b} against {a,c} both have 2 keys, but the union
                // has 3, so this reports a key mismatch.
                if (allKeys.Count != dict1.Keys.Count)
                {
                    return FormMsg("DICTIONARY_KEY_MISMATCH", Json.Serialize(dict1), Json.Serialize(dict2));
                }

                foreach (var key in dict1.Keys)
                {
                    if (!dict2.Contains(key))
                    {
                        return FormMsg("DICTIONARY_KEY_MISMATCH", Json.Serialize(dict1), Json.Serialize(dict2));
                    }
                    string msg = CompareJSONObjects(dict1[key], dict2[key]);
                    if (msg.Length > 0)
                    {
                        return msg;
                    }
                }
            }
            else if (obj1 is IList)
            {
                if (!(obj2 is IList))
                {
                    return FormMsg("TYPE_MISMATCH_LIST", Json.Serialize(obj1), obj2);
                }
                var list1 = obj1 as IList;
                var list2 = obj2 as IList;
                if (list1.Count != list2.Count)
                {
                    return FormMsg("LIST_MISMATCH", Json.Serialize(list1), Json.Serialize(list2));
                }
                // Lists are order-sensitive: [1,2] against [2,1] fails at index 0.
                for (int i = 0; i < list1.Count; i++)
                {
                    string msg = CompareJSONObjects(list1[i], list2[i]);
                    if (msg.Length > 0)
                    {
                        return msg;
                    }
                }
            }
            else if (obj1 is bool)
            {
                if (!(obj2 is bool))
                {
                    return FormMsg("TYPE_MISMATCH_BOOL", obj1, obj2);
                }
                if (!obj1.Equals(obj2))
                {
                    return FormMsg("BOOL_MISMATCH", obj1, obj2);
                }
            }
            else if (obj1 is string)
            {
                if (!(obj2 is string))
                {
                    return FormMsg("TYPE_MISMATCH_STRING", obj1, obj2);
                }
                if (!obj1.Equals(obj2))
                {
                    return FormMsg("STRING_MISMATCH", obj1, obj2);
                }
            }
            else if (obj1 is long)
            {
                // A long against a double is a type mismatch even when the values are equal, e.g.
                // 1 against 1.0 gives TYPE_MISMATCH_LONG.
                if (!(obj2 is long))
                {
                    return FormMsg("TYPE_MISMATCH_LONG", obj1, obj2);
                }
                if ((long)obj1 != (long)obj2)
                {
                    return FormMsg("LONG_MISMATCH", obj1, obj2);
                }
            }
            else if (obj1 is double)
            {
                if (!(obj2 is double))
                {
                    return FormMsg("TYPE_MISMATCH_DOUBLE", obj1, obj2);
                }
                if ((double)obj1 != (double)obj2)
                {
                    return FormMsg("DOUBLE_MISMATCH", obj1, obj2);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The message always begins with a newline, so it is never empty, and callers treat Length
        /// &gt; 0 as a mismatch. In the type-mismatch cases obj2 arrives unserialized, so it is
        /// printed through its ToString.
        /// </summary>
        private static string FormMsg(string title, object obj1, object obj2)
        {
            var msg = new StringBuilder();
            msg.Append(Environment.NewLine);
            msg.Append(title);
            msg.Append(": ");
            msg.Append(Environment.NewLine);
            msg.Append("L: ");
            msg.Append(obj1);
            msg.Append(", ");
            msg.Append(Environment.NewLine);
            msg.Append("R: ");
            msg.Append(obj2);
            msg.Append(Environment.NewLine);
            Console.WriteLine(msg.ToString());
            return msg.ToString();
        }
    }
}
