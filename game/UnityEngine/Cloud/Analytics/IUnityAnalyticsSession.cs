/*
 * Declares the public analytics calls: start with an app id, set the user's id, gender and birth
 * year, and send transactions and custom events, each returning an int.
 */
namespace UnityEngine.Cloud.Analytics
{
    using System.Collections.Generic;

    public interface IUnityAnalyticsSession
    {
        int StartWithAppId(string appId);
        int SetUserId(string userId);
        int SetUserGender(string userGender);
        int SetUserBirthYear(int birthYear);
        int Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature);
        int CustomEvent(string customEventName, IDictionary<string, object> eventData);
    }
}
