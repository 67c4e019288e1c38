/*
 * Declares named storage of byte, string and string-array items, with existence checks and
 * deletion, that can be nested into sub-stores.
 */
namespace UnityEngine.Cloud.Analytics
{
    internal interface IFileStore
    {
        void PutItem(string name, byte[] value);
        void PutItem(string name, string[] value);
        void PutItem(string name, string value);
        byte[] GetItem(string name);
        string[] GetStringItems(string name);
        string GetStringItem(string name);
        void DeleteItem(string name);
        void DeleteSubStore(string name);
        void DeleteAll();
        void Delete();
        bool HasItem(string name);
        bool HasSubStore(string name);
        /// <summary>
        /// Sub-stores are made here from a sub-path and are checked or removed by name through
        /// HasSubStore and DeleteSubStore.
        /// </summary>
        IFileStore CreateSubFileStore(string subPath);
        string[] GetSubStorePath();
        string GetCachePath();
        string GetStoreName();
    }
}
