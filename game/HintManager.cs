/*
 * Keeps one persistent HintManager and charges hints in the "Hint coin" currency through
 * Unibiller. SharedInstance finds an instance in the scene or creates one on a new GameObject, and
 * Awake destroys any later duplicate object. BuyHint reports through exactly one of its two
 * callbacks.
 */
using UnityEngine;

public class HintManager : MonoBehaviour
{
    public static string HintCurrencyName = "Hint coin";

    private static HintManager _instance;

    public static HintManager SharedInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(HintManager)) as HintManager;
                if (_instance == null)
                {
                    GameObject go = new GameObject("_HintManager");
                    _instance = go.AddComponent<HintManager>();
                    DontDestroyOnLoad(go);
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance != null)
        {
            // A second copy on another object is destroyed at once, so the first instance stays.
            if (_instance.gameObject != gameObject)
                DestroyImmediate(gameObject);
        }
        else
        {
            _instance = this;
            gameObject.name = "_HintManager";
            DontDestroyOnLoad(gameObject);
        }
    }

    public void BuyHint(int hintCost,
        System.Action<BuyHintResult> onCompleted, System.Action<BuyHintResult> onError)
    {
        // The balance is cast to int; when it is below the cost, no debit is attempted, and a
        // failed debit is reported as the same not-enough-credit error.
        int currentToken = (int)Unibiller.GetCurrencyBalance(HintCurrencyName);
        if (currentToken < hintCost)
        {
            onError(BuyHintResult.ErrorNotEnoughCredit);
            return;
        }

        if (!Unibiller.DebitBalance(HintCurrencyName, hintCost))
        {
            onError(BuyHintResult.ErrorNotEnoughCredit);
            return;
        }

        onCompleted(BuyHintResult.Success);
    }
}
