/*
 * Takes reply strings from the page script, which sends them to this object using the GameObject
 * and method names that Facebook passes with each ExternalCall, and hands them to the Facebook
 * singleton. DontDestroyOnLoad keeps the object alive across scene loads.
 */
using UnityEngine;
using System;

namespace FacebookCross.Facebook
{
    public class FacebookHelperMonobehaviour : MonoBehaviour
    {
        public void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Sated Index 0 =ResultType
        /// 1   = callBackActionKey (to access result by name!)
        /// 2   = Text or base64 bytes
        /// </summary>
        /// <param name="result"></param>
        internal void CallResponseComplete(string result)
        {
            // Example: "1|3|aGk=" gives type 1 (Success), key "3" and payload "aGk=". A payload
            // that contains '|' splits into more parts and is treated as malformed.
            var contentsArray = result.Split('|');
            if (contentsArray.Length != 3)
            {
                // The empty key matches no stored callback, so this error reaches no caller.
                Facebook.CurrentInstance.CallResponseComplete(Facebook.ResultType.Error, "Call Back Function Error", string.Empty);
                return;
            }
            Facebook.CurrentInstance.CallResponseComplete(Convert.ToInt16(contentsArray[0]), contentsArray[2], contentsArray[1]);
        }

        /// <summary>
        /// Sated Index 0 =ResultType
        /// 1   = callBackActionKey
        /// 2   = Result or Error Parameter
        /// </summary>
        /// <param name="result"></param>
        internal void CallResponseLoginComplete(string result)
        {
            var contentsArray = result.Split('|');
            if (contentsArray.Length != 3)
            {
                Facebook.CurrentInstance.CallResponseLoginComplete((int)Facebook.ResultType.Error, "Call Back Function Error", string.Empty);
                return;
            }
            Facebook.CurrentInstance.CallResponseLoginComplete(Convert.ToInt16(contentsArray[0]), contentsArray[2], contentsArray[1]);
        }
    }
}
