/*
 * Holds callbacks under string keys so a reply that arrives later with its key reaches the right
 * callback. PushAction stores a callback and returns its key, and PopAction hands it back once and
 * removes it.
 */
using System;
using System.Collections.Generic;

namespace FacebookCross.Facebook
{
    class ActionManager
    {
        Dictionary<string, Action<RequestResult>> currentActionList = new Dictionary<string, Action<RequestResult>>();
        /// <summary>
        /// Static, so every instance draws on one shared count, and keys run "0", "1", "2" and so
        /// on.
        /// </summary>
        static uint actionCounter;
        public string PushAction(Action<RequestResult> requestResult)
        {
            if (requestResult == null)
                return string.Empty;

            var key = actionCounter.ToString();
            currentActionList.Add(key, requestResult);
            actionCounter++;
            return key;
        }

        public Action<RequestResult> PopAction(string actionStr)
        {
            if (!currentActionList.ContainsKey(actionStr))
                return null;

            var action = currentActionList[actionStr];
            currentActionList.Remove(actionStr);
            return action;
        }
    }
}
