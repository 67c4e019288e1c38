/*
 * Shows the hint currency balance, but only after delayLoadTime seconds. Update counts that delay
 * down, then once loads the store into the scene and starts a poll that refreshes the text every
 * second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CoinPanel : MonoBehaviour
{
    public ShadowedText Text;
    private bool isLoaded = false;
    public float delayLoadTime = 1.0f;
    bool alive = true;

    void Awake()
    {
    }

    void Start()
    {
        // The text stays blank until the first poll.
        Text.Text = string.Empty;      
    }

    void Update()
    {
        delayLoadTime -= Time.deltaTime;
        if (delayLoadTime <= 0 && !isLoaded )
        {
            isLoaded = true;
            StartCoroutine(IAPManager.LoadIntoSceneCoro());
            StartCoroutine(UpdateCountCoro());
        }

    }

    void OnDestroy()
    {
        alive = false;
    }

    IEnumerator UpdateCountCoro()
    {
        alive = true;
        while(alive)
        {
            try
            {
                UpdateCount();
            }
            catch (Exception)
            {
                // Any failure reading the balance ends the poll for good, as does OnDestroy
                // clearing alive.
                alive = false;
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    void UpdateCount()
    {
        int balance = (int)Unibiller.GetCurrencyBalance(HintManager.HintCurrencyName);
        if (Text != null)
        {
            Text.Text = string.Format("{0}", balance);
        }
    }
}
