/*
 * Declares a store of named object values with optional immediate saving, lookups with defaults,
 * typed reads through ref parameters that report success, and list-to-array conversion.
 */
namespace UnityEngine.Cloud.Analytics
{
    using System.Collections.Generic;

    internal interface ISessionValues
    {
        void PutItem(string name, object value, bool saveImmediately = true);
        void PutItems(IDictionary<string, object> items, bool saveImmediately = true);
        object GetItem(string name);
        object GetItem(string name, object defaultValue);
        bool GetItemValue(string name, ref ISessionValues value);
        bool GetItemValue<T>(string name, ref T value);
        T[] ConvertToArray<T>(List<object> list);
    }
}
