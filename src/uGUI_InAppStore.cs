using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SmartLocalization;
using Soomla.Store;

/// <summary>
/// Drives the full-access purchase panel and toggles premium features once the "full_access" item
/// is owned.
/// </summary>
public class uGUI_InAppStore : MonoBehaviour {
    //Public variables and references.
    public Text tx_OpenStore, tx_PurchaseFullAccess, tx_PurchaseFullAccessInfo, tx_CloseApp, tx_Debug;
    public Button b_OpenStore, b_PurchaseFullAccess, b_CloseApp;
    public GameObject p_InAppStore;
    //Private variables and references.
    private LanguageManager langManager;

    void Awake()
    {
        // Subscribed in Awake so the handlers are in place before Soomla can raise its initialized
        // event; nothing here ever unsubscribes them.
        StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
        StoreEvents.OnMarketItemsRefreshStarted += OnMarketItemsRefreshStarted;
        StoreEvents.OnMarketItemsRefreshFinished += OnMarketItemsRefreshFinished;
        StoreEvents.OnMarketPurchase += OnMarketPurchase;
        StoreEvents.OnMarketRefund += OnMarketRefund;
    }

    //Use this for initialization.
    void Start () {
        langManager = LanguageManager.Instance;
        //Set the texts.
        tx_OpenStore.text = langManager.GetTextValue("Button.GetFullAccess");
        tx_CloseApp.text = langManager.GetTextValue("Button.QuitGame");
        tx_PurchaseFullAccess.text = langManager.GetTextValue("Button.OpenInStore");
        tx_PurchaseFullAccessInfo.text = "<b>"+langManager.GetTextValue("String.FullAccess_1")+"...</b>\n\n- "+langManager.GetTextValue("String.FullAccess_2")+"...\n- "+langManager.GetTextValue("String.FullAccess_3")+"...\n- "+langManager.GetTextValue("String.FullAccess_4")+".\n\n<b>"+langManager.GetTextValue("String.FullAccess_5")+".</b>";

        //Add listener to the open-store button.
        b_OpenStore.onClick.AddListener(() =>
        {
            // The same button opens and closes the store panel, so its label flips between the
            // get-full-access and close texts.
            if (p_InAppStore.activeInHierarchy == false)
            {
                p_InAppStore.SetActive(true);
                tx_OpenStore.text = langManager.GetTextValue("Text.Close");
            } else {
                p_InAppStore.SetActive(false);
                tx_OpenStore.text = langManager.GetTextValue("Button.GetFullAccess");
            }
        });

        //Add listener to the purchase button.
        b_PurchaseFullAccess.onClick.AddListener(() =>
        {
            StoreInventory.BuyItem("full_access");
        });
    }

    /// <summary>
    /// Ownership is checked again whenever scene 0 loads, as well as once Soomla finishes
    /// initializing.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (level == 0)
        {
            CheckPurchases();
        }
    }

    //Fires when Soomla is ready, checks to see if the purchases are valid.
    public void OnSoomlaStoreInitialized()
    {
        CheckPurchases();
    }

    //Fires when the market begins refreshing.
    public void OnMarketItemsRefreshStarted()
    {
    }

    //Fires when the market has finished refreshing.
    public void OnMarketItemsRefreshFinished(List<MarketItem> items)
    {
    }

    //Resolves purchase text and activates correct buttons once purchased or restored.
    public void OnMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        b_PurchaseFullAccess.gameObject.SetActive(false);
        b_CloseApp.gameObject.SetActive(true);
        tx_PurchaseFullAccess.text = langManager.GetTextValue("Button.QuitGame");
        tx_PurchaseFullAccessInfo.text = langManager.GetTextValue("String.PurchaseSuccess");
        // A new listener is added on every purchase event, so several purchases stack duplicate
        // Quit listeners on the same button.
        b_CloseApp.onClick.AddListener(() =>
        {
            Application.Quit();
        });
    }

    //Removes the refunded item from the inventory.
    public void OnMarketRefund(PurchasableVirtualItem pvi)
    {
        // Removes one unit from the balance, which sends the next CheckPurchases down the
        // not-owned branch.
        pvi.Take(1);
    }

    //Checks to see if the user owns the purchased item.
    void CheckPurchases()
    {
        // Any balance of 1 or more counts as owned.
        if (StoreInventory.GetItemBalance("full_access") >= 1)
        {
            b_OpenStore.gameObject.SetActive(false);
            // Needs an object named "UIController" carrying uGUI_MainMenu in the loaded scene, or
            // this line throws.
            uGUI_MainMenu myMainMenu = GameObject.Find("UIController").GetComponent<uGUI_MainMenu>();
            myMainMenu.EnableProFeatures ();
        } else {
            b_OpenStore.gameObject.SetActive(true);
        }
    }
}
