/*
 * Wraps Unity IAP as a store listener: it registers every coin-shop item and the five-moves-back
 * item as consumables, starts initialization when the last connection test passed, and handles the
 * store callbacks. After OnInitialized stores the controller and extension provider, BuyProductID
 * starts purchases and raises inProcess. ProcessPurchase, OnPurchaseFailed or the WaitTimeout
 * coroutine clears that flag. ProcessPurchase validates the receipt locally and, for each receipt
 * entry, updates the end-game view, the coin shop, the purchase total, the leaderboard and
 * statistics. The store handles are static, so every instance shares them and they outlive a
 * single component.
 */
using UnityEngine;
using UnityEngine.Purchasing;

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;

public class UnityIAPManager : MonoBehaviour, IStoreListener
{
    private static UnityIAPManager _instance;
    public static UnityIAPManager Instance {  get { return _instance; } }


    /// <summary>
    /// Set just before InitiatePurchase and cleared by ProcessPurchase, OnPurchaseFailed or
    /// WaitTimeout.
    /// </summary>
    public static bool inProcess;

    /// <summary>
    /// Gates only messages sent through Log; direct Debug.Log calls ignore it.
    /// </summary>
    public static bool enableLog = true;

    private static IStoreController StoreController;
    private static IExtensionProvider StoreExtensionProvider;

    private void Awake()
    {
        // Points the static accessor at the first UnityIAPManager on this GameObject.
        _instance = GetComponent<UnityIAPManager>();
    }

    private void Start()
    {
        // Because the controller is static, a later instance finds it already set and skips a
        // second initialization.
        if (StoreController == null)
        {
            InitializePurchasing();
        }
    }


    public void InitializePurchasing()
    {
        // Initialization is skipped when the last connection test failed or both store handles are
        // already present.
        if (!ConnectionTest.lastResult || IsInitialized())
        {
            return;
        }

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());


        foreach (ShopItem o in GameCore.uiManager.coinsShopView.shopItems)
            builder.AddProduct(o.id, ProductType.Consumable);

        // The five-moves-back item is also registered as a consumable, so it appears in the
        // controller's product list.
        builder.AddProduct(GameCore.uiManager.endGameView.fiveMovesBackID, ProductType.Consumable);

        // Initialization runs asynchronously and ends in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        // Both handles are set only in OnInitialized, so this stays false until that callback has
        // run.
        return StoreController != null && StoreExtensionProvider != null;
    }

    public void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                Product product = StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Log("Purchasing product asychronously: " + product.definition.id);
                    // The flag is raised before InitiatePurchase, so UI checking it sees a
                    // purchase in progress even if the store answers at once.
                    inProcess = true;
                    StoreController.InitiatePurchase(product);
                }
                else
                {
                    Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            // Exceptions are logged and not rethrown, so a failed call leaves inProcess as it was.
            Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Log("RestorePurchases started ...");

            var apple = StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback's result only reports whether the restore request finished; restored
            // items come back through ProcessPurchase.
            apple.RestoreTransactions((result) => {
                Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            // Uses Debug.Log directly, so this message prints even when enableLog is false.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // ******* UnityIAPManager INTERFACE MANAGEMENT ******* //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        StoreExtensionProvider = extensions;

        // Prices are refreshed from the store's localized metadata as soon as the catalog is
        // available.
        GameCore.uiManager.coinsShopView.UpdatePrices(StoreController.products);
        Product p = StoreController.products.WithID(GameCore.uiManager.endGameView.fiveMovesBackID);
        if (p != null)
        {
            // The five-moves-back price is set only when the store returns that product.
            GameCore.uiManager.endGameView.fiveMovesBackPrice = p.metadata.localizedPriceString;
        }
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Cleared before validation, so the flag drops even when the receipt is rejected.
        inProcess = false;

        // A consumable product has been purchased by this user.
        CrossPlatformValidator validator;
        validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
            AppleTangle.Data(), Application.bundleIdentifier);

        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            Log("Receipt is valid. Contents:");
            // One receipt can hold several entries; an Apple receipt with two catalog products
            // runs this body twice and raises purchaseTotal by 2.
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Log("productID: " + productReceipt.productID + ", date: " + productReceipt.purchaseDate +
                    ", transactionID = " + productReceipt.transactionID);

                if (GameCore.uiManager.IsEndView)
                {
                    if (productReceipt.productID == GameCore.uiManager.endGameView.fiveMovesBackID)
                    {
                        // The field is saved only for the five-moves-back entry, and only while
                        // the end view is open.
                        Grid.Instance.SaveField();
                    }
                    GameCore.uiManager.endGameView.UpdateAll();                    
                }


                GameCore.uiManager.coinsShopView.CheckBuyItems(productReceipt);
                
                Product gameProduct = StoreController.products.WithID(productReceipt.productID);
                // Totals, leaderboard and statistics are updated only for product IDs found in
                // this app's catalog.
                if (gameProduct != null)
                {
                    ProgressManager.save.purchaseTotal++;
                    PlayFabManager.UpdateLeaderBoard("Total Purchase", ProgressManager.save.purchaseTotal);

                    Statistic.Instance.SendPurchase(gameProduct.metadata.localizedPrice, gameProduct.metadata.isoCurrencyCode, productReceipt.productID, args.purchasedProduct.receipt, null);
                }
            }

            GameCore.uiManager.coinsShopView.UpdatePrices(StoreController.products);
        }
        catch (IAPSecurityException e)
        {
            Log("Invalid receipt, not unlocking content: " + e.Message);
            // Complete is returned whether or not validation passes, so the store does not deliver
            // the transaction again.
            return PurchaseProcessingResult.Complete;
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        inProcess = false;
        Debug.Log("OnPurchaseFailed: FAIL. Product: " + product.definition.storeSpecificId + ", PurchaseFailureReason: " + failureReason.ToString());
    }

    public static IEnumerator WaitTimeout()
    {
        // After 4 seconds the flag is cleared whatever the store has reported; this must be
        // started as a coroutine.
        yield return new WaitForSeconds(4f);
        inProcess = false;
        UpdatePrices();
    }

    public static void UpdatePrices()
    {
        // Only the view that is currently shown is refreshed: the shop takes precedence over the
        // end view.
        if (GameCore.uiManager.IsShop) { GameCore.uiManager.coinsShopView.UpdatePrices(StoreController.products); }
        else if (GameCore.uiManager.IsEndView) { GameCore.uiManager.endGameView.UpdateAll(); }
    }

    private void Log(string _text)
    {
        if (enableLog)
        {
            Debug.Log("UnityIAPManager: " + _text);
        }
    }
}
