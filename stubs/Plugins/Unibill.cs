// Stand-in for the Unibill billing library and the store behind it (a billing service cannot be had
// here). Every purchase is answered unpaid, unless a test's own call sets ApprovePurchasesForTest.
// The virtual currencies are real: balances and purchase counts are kept in PlayerPrefs, and an
// approved purchase credits what the inventory (Resources "unibillInventory.json") maps to it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

public enum PurchaseType { Consumable, NonConsumable, Subscription }
public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }
public enum UnibillError { UNIBILLER_MISSING_CONFIG, UNIBILLER_CURRENCY_NOT_FOUND }

public class PurchasableItem
{
    public string Id { get; internal set; }
    public string name { get; internal set; }
    public string description { get; internal set; }
    public PurchaseType PurchaseType { get; internal set; }
    internal string currency;
    internal decimal amount;
}

public static class Unibiller
{
    static List<PurchasableItem> items = new List<PurchasableItem>();
    static List<string> currencies = new List<string>();
    static List<UnibillError> errors = new List<UnibillError>();

    public static event Action<UnibillState> onBillerReady;
    public static event Action<bool> onTransactionsRestored;
    public static event Action<PurchasableItem> onPurchaseCancelled;
    public static event Action<PurchasableItem> onPurchaseFailed;
    public static event Action<PurchasableItem> onPurchaseComplete;

    /// <summary>Only a test's own call sets this; the store stand-in otherwise answers every purchase unpaid.</summary>
    public static bool ApprovePurchasesForTest;

    public static bool Initialised { get; private set; }
    public static UnibillError[] Errors { get { return errors.ToArray(); } }

    public static void Initialise()
    {
        errors.Clear();
        var asset = Resources.Load("unibillInventory.json") as TextAsset;
        if (asset == null)
        {
            errors.Add(UnibillError.UNIBILLER_MISSING_CONFIG);
            if (onBillerReady != null) onBillerReady(UnibillState.CRITICAL_ERROR);
            return;
        }
        var json = JObject.Parse(asset.text);
        currencies = json["currencies"].Select(c => (string)c).ToList();
        items = json["purchasableItems"].Select(i => new PurchasableItem
        {
            Id = (string)i["id"],
            name = (string)i["name"],
            description = (string)i["description"],
            PurchaseType = (PurchaseType)Enum.Parse(typeof(PurchaseType), (string)i["purchaseType"]),
            currency = (string)i["currency"],
            amount = i["amount"] != null ? (decimal)i["amount"] : 0m,
        }).ToList();
        foreach (var item in items.Where(i => i.currency != null && !currencies.Contains(i.currency)))
            errors.Add(UnibillError.UNIBILLER_CURRENCY_NOT_FOUND);
        Initialised = true;
        if (onBillerReady != null) onBillerReady(errors.Count == 0 ? UnibillState.SUCCESS : UnibillState.SUCCESS_WITH_ERRORS);
    }

    public static PurchasableItem GetPurchasableItemById(string id) { return items.FirstOrDefault(i => i.Id == id); }
    public static int GetPurchaseCount(string id) { return PlayerPrefs.GetInt("unibill.purchases." + id, 0); }

    public static void initiatePurchase(PurchasableItem item)
    {
        if (item == null) return;
        // Whether the purchase is paid or not, the answer is raised before initiatePurchase
        // returns. The real Unibill raises it later, once the platform's store has answered.
        if (!ApprovePurchasesForTest)
        {
            Engine.Output("[billing] " + item.Id + ": not paid");
            if (onPurchaseFailed != null) onPurchaseFailed(item);
            return;
        }
        PlayerPrefs.SetInt("unibill.purchases." + item.Id, GetPurchaseCount(item.Id) + 1);
        if (item.currency != null) CreditBalance(item.currency, item.amount);
        PlayerPrefs.Save();
        Engine.Output("[billing] " + item.Id + ": paid");
        if (onPurchaseComplete != null) onPurchaseComplete(item);
    }

    /// <summary>Forgets the purchases of non-consumables, so they can be bought again.</summary>
    public static void clearTransactions()
    {
        foreach (var item in items) PlayerPrefs.DeleteKey("unibill.purchases." + item.Id);
        PlayerPrefs.Save();
    }

    static string BalanceKey(string currency) { return "unibill.balance." + currency; }
    public static decimal GetCurrencyBalance(string currency)
    {
        decimal d;
        return decimal.TryParse(PlayerPrefs.GetString(BalanceKey(currency), "0"), NumberStyles.Number, CultureInfo.InvariantCulture, out d) ? d : 0m;
    }
    public static void CreditBalance(string currency, decimal amount)
    {
        PlayerPrefs.SetString(BalanceKey(currency), (GetCurrencyBalance(currency) + amount).ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }
    /// <summary>False, and nothing debited, when the balance is short.</summary>
    public static bool DebitBalance(string currency, decimal amount)
    {
        var balance = GetCurrencyBalance(currency);
        if (balance < amount) return false;
        PlayerPrefs.SetString(BalanceKey(currency), (balance - amount).ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
        return true;
    }
}
