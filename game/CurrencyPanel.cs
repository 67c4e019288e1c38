/*
 * Shows the balance of currencyName. The store is loaded into the scene in Awake, and from Start
 * the balance is polled once a second until destroyed or until reading it throws.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CurrencyPanel : MonoBehaviour
{
    public string currencyName;
    public ShadowedText Text;
    bool alive = true;

    /// <summary>
    /// Starts at -1 so the first poll writes the text even for a zero balance. Later polls write
    /// only when the balance changes.
    /// </summary>
    int _prevBalance = -1;

    void Awake()
    {
        IAPManager.LoadIntoScene();
    }

    void Start()
    {
        StartCoroutine(UpdateCountCoro());
    }

    void OnDestroy()
    {
        alive = false;
    }

    IEnumerator UpdateCountCoro()
    {
        alive = true;
        while (alive)
        {
            try
            {
                UpdateCount();
            }
            catch (Exception)
            {
                alive = false;
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    public void UpdateCount()
    {
        int balance = (int)Unibiller.GetCurrencyBalance(currencyName);
        if (_prevBalance != balance)
        {
            _prevBalance = balance;
            if (Text != null)
            {
                Text.Text = string.Format("{0}", balance);
            }
        }
    }
}
