/*
 * Wraps the Unibiller purchasing API behind one persistent IAPManager. The first SharedInstance
 * access finds or creates the component, subscribes it to Unibiller's ready, restore, cancel, fail
 * and completion events, and starts Unibiller if needed, while the static State tracks
 * initialisation. Purchase checks readiness and prior ownership before starting a purchase. The
 * outcome handlers and the not-ready path store a closure in MessageBoxProc instead of showing
 * dialogs, and Update runs that closure on the next frame and clears it. The currency methods pass
 * straight through to Unibiller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IAPManager : MonoBehaviour
{
    private static IAPManager _instance = null;

    public List<IAPButton> IAPButtons = new List<IAPButton>();
    public bool clearLocalTransaction = false;
    public bool basicThankyouNote = false;
    private string basicThanksFormat = "Thank you for your purchase!";
    /// <summary>
    /// Product ids whose completed purchase turns ads off.
    /// </summary>
    public List<string> HideAdBannerWhenBought = new List<string>();

    /// <summary>
    /// Static, so every instance shares it; Initialize sets it to Initializing, and it becomes
    /// Initialized at once if Unibiller is already up, otherwise it is settled by onBillerReady.
    /// </summary>
    public static IAPManagerState State { get; private set;}

    public static IAPManager SharedInstance
    {
        get
        {
            if (_instance == null)
            {
                // Only the first access runs Initialize; later calls return the cached instance.
                _instance = FindOrCreateInstance();
            }
            return _instance;
        }
    }

    private static IAPManager FindOrCreateInstance()
    {
        // One found in the scene (where its inspector settings live) is initialised and kept like
        // a new one.
        IAPManager instance = FindObjectOfType<IAPManager>();
        if (instance == null)
        {
            GameObject obj = new GameObject("_IAPManager");
            instance = obj.AddComponent<IAPManager>();
        }
        instance.Initialize();
        DontDestroyOnLoad(instance.gameObject);
        return instance;
    }

    /// <summary>
    /// Set by Purchase before a purchase starts; onPurchased disables ads and queues thanks only
    /// once this is true, so completions before any purchase this session are only sent as
    /// analytics events.
    /// </summary>
    public bool PurchaseInitiatedOnce
    {
        get;
        set;
    }

    public class CurrencyNames
    {
        public const string HintCoin = "Hint coin";
        public const string BoughtCoin = "Bought coin";
        public const string Star = "Star";
    }

    /// <summary>
    /// Reading SharedInstance creates the manager as a side effect; the result is true unless that
    /// returns null.
    /// </summary>
    public static bool LoadIntoScene()
    {
        if (SharedInstance == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Coroutine form of LoadIntoScene: it yields one frame, or two when SharedInstance is null.
    /// </summary>
    public static IEnumerator LoadIntoSceneCoro()
    {
        if (SharedInstance == null)
        {
            yield return null;
        }

        yield return null;
    }

    void Initialize()
    {
        State = IAPManagerState.Initializing;

        // Without the inventory asset the object is deactivated, but the subscriptions and
        // Unibiller start below still run.
        if (Resources.Load("unibillInventory.json") == null)
        {
            Debug.LogError("You must define your purchasable inventory within the inventory editor!");
            gameObject.SetActive(false);
        }

        // Register to the Unibill events
        Unibiller.onBillerReady += onBillerReady;
        Unibiller.onTransactionsRestored += onTransactionsRestored;
        Unibiller.onPurchaseCancelled += onCancelled;
        Unibiller.onPurchaseFailed += onFailed;
        Unibiller.onPurchaseComplete += onPurchased;

        // When Unibiller is already up, State is set to Initialized directly; otherwise it stays
        // Initializing until onBillerReady sets it.
        if (Unibiller.Initialised == false)
        {
            // Initialize the Unibill system
            Unibiller.Initialise();
        }
        else
        {
            State = IAPManagerState.Initialized;
        }
    }

    public static bool IsInitialized
    {
        get
        {
            return State == IAPManagerState.Initialized;
        }
    }

    private void onBillerReady(UnibillState state)
    {
        // Success with errors still counts as initialised; only a critical error sets
        // InitializeFailed, and in both error cases any listed Unibiller errors are logged.
        switch (state)
        {
            case UnibillState.SUCCESS:
                Debug.Log("Unibill initialized successfully.");
                State = IAPManagerState.Initialized;
                break;
            case UnibillState.SUCCESS_WITH_ERRORS:
                Debug.Log("Unibil initialization success with error : " + state);
                State = IAPManagerState.Initialized;
                if (Unibiller.Errors != null && Unibiller.Errors.Length > 0)
                {
                    foreach (UnibillError er in Unibiller.Errors)
                    {
                        Debug.LogError("Error:" + er);
                    }
                }
                break;
            case UnibillState.CRITICAL_ERROR:
                Debug.Log("Unibil initialization failed : " + state);
                State = IAPManagerState.InitializeFailed;
                if (Unibiller.Errors != null && Unibiller.Errors.Length > 0)
                {
                    foreach (UnibillError er in Unibiller.Errors)
                    {
                        Debug.LogError("Error:" + er);
                    }
                }
                break;
        }
    }

    private void onTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
    }

    /// <summary>
    /// Dialog queued for Update to run and clear on the next frame; a later assignment before then
    /// replaces an earlier one.
    /// </summary>
    public System.Action MessageBoxProc = null;

    void onPurchased(PurchasableItem item)
    {
        GA.API.Design.NewEvent(name+"-PurchaseSucceeded-" + item.Id);
        if (PurchaseInitiatedOnce)
        {
            if (HideAdBannerWhenBought != null && item != null && HideAdBannerWhenBought.Contains(item.Id))
            {
                SettingsManager.IsAdsEnabled = false;
            }

            MessageBoxProc = () =>
            {
                try
                {
                    string thankyouSubtext;
                    string thankyouMessage = string.Empty;
                    // The basic note uses one fixed line; otherwise the item's description is
                    // shown in quotes as the message.
                    if (basicThankyouNote)
                        thankyouSubtext = basicThanksFormat;
                    else
                    {
                        thankyouSubtext = "You've purchased";
                        thankyouMessage = "\"" + item.description + "\"";
                    }

                    MessageBoxManager.ShowMessageBox("Thank you!!!",
                    thankyouSubtext, thankyouMessage, string.Empty,
                    CFHMessageBoxButtons.Close, null);
                }
                catch (Exception ex)
                {
                    // Errors while showing the dialog are sent through GA.API.Error rather than
                    // thrown out of Update.
                    GA.API.Error.NewEvent(GA_Error.SeverityType.error, ex.Message);
                }
            };
        }
    }

    void onCancelled(PurchasableItem item)
    {
        Debug.Log("Purchase cancelled: " + item.Id);
    }

    void onFailed(PurchasableItem item)
    {
        GA.API.Design.NewEvent(name + "-PurchaseFailed-" + item.Id);

        MessageBoxProc = () =>
        {
            Debug.Log("Purchase failed: " + item.Id);
            try
            {
                MessageBoxManager.ShowMessageBox("Thanks you...",
                "...for trying to buy '" + item.description.ToLower() + "'",
                "Transaction did not complete.", "Please try again later.", CFHMessageBoxButtons.Close, null);
            }
            catch (Exception ex)
            {
                GA.API.Error.NewEvent(GA_Error.SeverityType.error, ex.Message);
            }
        };
    }

    public void Purchase(string productId)
    {
        if (Unibiller.Initialised)
        {
            PurchasableItem item = Unibiller.GetPurchasableItemById(productId);
            if (item != null)
            {
                int purchaseCount = Unibiller.GetPurchaseCount(productId);
                // A non-consumable already bought gets a notice and no new purchase; consumables
                // can be bought again.
                if (item.PurchaseType == PurchaseType.NonConsumable &&
                    purchaseCount > 0)
                {
                    MessageBoxManager.ShowMessageBox("Already purchased this item", "You've already purchase this item.", string.Empty, string.Empty, CFHMessageBoxButtons.Close, null);
                }
                else
                {
                    PurchaseInitiatedOnce = true;
                    Unibiller.initiatePurchase(item);
                }
            }
            else
            {
                Debug.LogError("IAPManager: Can't find specified productId:" + productId);
            }
        }
        else
        {
            // A purchase attempted while Unibiller is not initialised is recorded with its product
            // id and answered with the generic error dialog.
            GA.API.Design.NewEvent(name+"-BuyAttemptFailed-Biller-Not-Initialized:"+productId);
            ShowCommonErrorMessage();
        }
    }

    private void ShowCommonErrorMessage()
    {
        MessageBoxProc = () =>
            {
                try
                {
                    MessageBoxManager.ShowMessageBox("Opps...", "Thanks for trying to support us.",
                        "But something went wrong (no internet connection?)",
                        "Please try again later.", CFHMessageBoxButtons.Close, null);
                }
                catch (Exception ex)
                {
                    GA.API.Error.NewEvent(GA_Error.SeverityType.error, ex.Message);
                }
            };
    }

    public int GetCurrencyBalance(string name)
    {
        // The balance is truncated to int.
        return (int)Unibiller.GetCurrencyBalance(name);
    }

    public void CreditBalance(string name, int amount)
    {
        Unibiller.CreditBalance(name, amount);
    }

    public void DebitBalance(string name, int amount)
    {
        // The result of the debit is not used here.
        Unibiller.DebitBalance(name, amount);
    }

    void Update()
    {
        if (MessageBoxProc != null)
        {
            // The closure runs before the field is cleared, so a closure that assigns
            // MessageBoxProc has its assignment overwritten with null.
            MessageBoxProc();
            MessageBoxProc = null;
        }
    }
}
