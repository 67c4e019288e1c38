/*
 * Static hooks for settings storage. WriteSettings and ReadSettings pass the caller's dictionary
 * to whichever delegate is assigned, and do nothing when none is. ReadSettings returns nothing, so
 * its handler can deliver values only by filling the passed dictionary.
 */
using System;
using System.Collections.Generic;

using System.IO.IsolatedStorage;

namespace BradaVik
{
    public class ApplicationHelper
    {
        public static string StartScene { get; set; }
        public static string StartSceneParams { get; set; }

        public static System.Action<Dictionary<string, object>> OnWriteSettings;
        
        public static System.Action<Dictionary<string, object>> OnReadSettings;

        public static void WriteSettings(Dictionary<string, object> values)
        {
            if (OnWriteSettings != null)
            {
                OnWriteSettings.Invoke(values);
            }
        }

        public static void ReadSettings(Dictionary<string, object> values)
        {
            if (OnReadSettings != null)
            {
                OnReadSettings.Invoke(values);
            }
        }
    }
}
