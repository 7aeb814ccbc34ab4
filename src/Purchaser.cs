using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Registers eight products with Unity IAP, caches their localized prices, and forwards purchases
/// and receipt states to the Buyer component on the same GameObject.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    public ScreenController screen;

    /// <summary>
    /// Static, so a later Purchaser instance reuses the existing connection; Start only initializes
    /// while the controller is still null.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// Generic ids, used by AddProduct, WithID, GetPrice and ProcessPurchase. The Google Play ids
    /// below equal them, and the App Store ids add a "train." prefix, so renaming one here means
    /// updating its store ids too.
    /// </summary>
    public static string money_50kID = "money_50k";
    public static string money_250kID = "money_250k";
    public static string money_1000kID = "money_1000k_new2";

    public static string train_wagonID = "train_wagon";
    public static string train_engineID = "train_engine_new";
    public static string train_stopID = "train_stop_new2";
    public static string train_brakeID = "train_brake";

    public static string no_adsID = "no_ads";

    public static string money_50kIDGooglePlayConsumable = "money_50k";
    public static string money_250kIDGooglePlayConsumable = "money_250k";
    public static string money_1000kIDGooglePlayConsumable = "money_1000k_new2";

    private static string money_50kIDAppStoreConsumable = "train.money_50k";
    private static string money_250kIDAppStoreConsumable = "train.money_250k";
    private static string money_1000kIDAppStoreConsumable = "train.money_1000k_new2";

    private static string train_wagonIDGooglePlayNonConsumable = "train_wagon";
    private static string train_engineIDGooglePlayNonConsumable = "train_engine_new";
    private static string train_stopIDGooglePlayNonConsumable = "train_stop_new2";

    private static string train_wagonIDAppStoreNonConsumable = "train.train_wagon";
    private static string train_engineIDAppStoreNonConsumable = "train.train_engine_new";
    private static string train_stopIDAppStoreNonConsumable = "train.train_stop_new2";

    private static string train_brakeIDGooglePlayNonConsumable = "train_brake";
    private static string no_adsIDGooglePlayNonConsumable = "no_ads";

    private static string train_brakeIDAppStoreNonConsumable = "train.train_brake";
    private static string no_adsIDAppStoreNonConsumable = "train.no_ads";

    /// <summary>
    /// Null until OnInitialized runs; keyed by generic product id.
    /// </summary>
    private Dictionary<string, string> prices;

    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Every product must be added to the builder before Initialize, since only configured products
    /// appear in controller.products. The result arrives asynchronously, so IsInitialized stays
    /// false for a while after this returns.
    /// </summary>
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(money_50kID, ProductType.Consumable, new IDs() {
			{ money_50kIDGooglePlayConsumable, GooglePlay.Name },
            { money_50kIDAppStoreConsumable, AppleAppStore.Name },
		});

        builder.AddProduct(money_250kID, ProductType.Consumable, new IDs() {
			{ money_250kIDGooglePlayConsumable, GooglePlay.Name },
            { money_250kIDAppStoreConsumable, AppleAppStore.Name },
		});

        builder.AddProduct(money_1000kID, ProductType.Consumable, new IDs() {
			{ money_1000kIDGooglePlayConsumable, GooglePlay.Name },
            { money_1000kIDAppStoreConsumable, AppleAppStore.Name },
		});

        builder.AddProduct(train_wagonID, ProductType.NonConsumable, new IDs() {
			{ train_wagonIDGooglePlayNonConsumable, GooglePlay.Name },
            { train_wagonIDAppStoreNonConsumable, AppleAppStore.Name },
        });

        builder.AddProduct(train_engineID, ProductType.NonConsumable, new IDs() {
			{ train_engineIDGooglePlayNonConsumable, GooglePlay.Name },
            { train_engineIDAppStoreNonConsumable, AppleAppStore.Name },
		});

        builder.AddProduct(train_stopID, ProductType.NonConsumable, new IDs() {
			{ train_stopIDGooglePlayNonConsumable, GooglePlay.Name },
            { train_stopIDAppStoreNonConsumable, AppleAppStore.Name },
		});

        builder.AddProduct(train_brakeID, ProductType.NonConsumable, new IDs() {
			{ train_brakeIDGooglePlayNonConsumable, GooglePlay.Name },
            { train_brakeIDAppStoreNonConsumable, AppleAppStore.Name },
		});

        builder.AddProduct(no_adsID, ProductType.NonConsumable, new IDs() {
			{ no_adsIDGooglePlayNonConsumable, GooglePlay.Name },
            { no_adsIDAppStoreNonConsumable, AppleAppStore.Name },
		});

		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
		// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Returns "Unavailable" before a successful initialize, after a failed one, or for an unknown
    /// key. Keys are generic ids such as "money_50k", not store-specific ids.
    /// </summary>
    public string GetPrice(string key)
    {
        if (prices != null && prices.ContainsKey(key)) {
            return prices[key];
        }
        return "Unavailable";
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    /// <summary>
    /// Enum values without a case do nothing and log nothing.
    /// </summary>
    public void BuyProduct(Enums.BuyProduct product)
    {
        switch (product) {
            case Enums.BuyProduct.NoAds:
                BuyProductID(no_adsID);
                break;
            case Enums.BuyProduct.TrainEngine:
                BuyProductID(train_engineID);
                break;
            case Enums.BuyProduct.TrainStop:
                BuyProductID(train_stopID);
                break;
            case Enums.BuyProduct.TrainBrake:
                BuyProductID(train_brakeID);
                break;
            case Enums.BuyProduct.TrainWagon:
                BuyProductID(train_wagonID);
                break;
            case Enums.BuyProduct.Money50K:
                BuyProductID(money_50kID);
                break;
            case Enums.BuyProduct.Money250K:
                BuyProductID(money_250kID);
                break;
            case Enums.BuyProduct.Money1000K:
                BuyProductID(money_1000kID);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Any exception from the lookup or the purchase start is only logged. The outcome arrives
    /// later in ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        try {
            if (IsInitialized()) {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);

                } else {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            } else {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        } catch (Exception e) {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // Restoring needs the extension provider, which is only set once OnInitialized has run.
        if (!IsInitialized()) {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer) {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });

        } else {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // Rebuilt on every successful initialize. Removing before adding stops Dictionary.Add from
        // throwing on a repeated id; the last entry wins.
        this.prices = new Dictionary<string, string>();
        foreach (var product in controller.products.all) {
            Debug.Log("Init " + product.definition.id + ": " + product.metadata.localizedPriceString);
            
            if (prices.ContainsKey(product.definition.id)) {
                prices.Remove(product.definition.id);
            }
            prices.Add(product.definition.id, product.metadata.localizedPriceString);
        }


        // Runs after prices is filled, so any GetPrice call made from it returns store values
        // instead of "Unavailable".
        screen.setPrices();

        // Each non-consumable's receipt state is pushed to Buyer on every initialize, both true
        // and false, so the local state follows what the store reports.
        if (controller.products.WithID(no_adsID).hasReceipt) {
            Debug.Log("Hide removed ADs = " + controller.products.WithID(no_adsID).receipt);
            GetComponent<Buyer>().InitAd(true);

        } else {
            GetComponent<Buyer>().InitAd(false);
        }


        // Same receipt check as no_ads, applied to each train item in turn.
        if (controller.products.WithID(train_wagonID).hasReceipt) {
            Debug.Log("Buy train wagon = " + controller.products.WithID(train_wagonID).receipt);
            GetComponent<Buyer>().InitPrefs(Enums.BuyProduct.TrainWagon, true);

        } else {
            GetComponent<Buyer>().InitPrefs(Enums.BuyProduct.TrainWagon, false);
        }

        if (controller.products.WithID(train_engineID).hasReceipt) {
            Debug.Log("Buy train engine = " + controller.products.WithID(train_engineID).receipt);
            GetComponent<Buyer>().InitPrefs(Enums.BuyProduct.TrainEngine, true);

        } else {
            GetComponent<Buyer>().InitPrefs(Enums.BuyProduct.TrainEngine, false);

        }

        if (controller.products.WithID(train_stopID).hasReceipt) {
            Debug.Log("Buy train stop = " + controller.products.WithID(train_stopID).receipt);
            GetComponent<Buyer>().InitPrefs(Enums.BuyProduct.TrainStop, true);

        } else {
            GetComponent<Buyer>().InitPrefs(Enums.BuyProduct.TrainStop, false);
        }

        if (controller.products.WithID(train_brakeID).hasReceipt) {
            Debug.Log("Buy train brake = " + controller.products.WithID(train_brakeID).receipt);
            GetComponent<Buyer>().InitPrefs(Enums.BuyProduct.TrainBrake, true);

        } else {
            GetComponent<Buyer>().InitPrefs(Enums.BuyProduct.TrainBrake, false);
        }
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        // On failure only the ad state is set up; the InitPrefs calls from OnInitialized are
        // skipped and prices stays null.
        GetComponent<Buyer>().InitAd(false, true);
    }


    /// <summary>
    /// Matches on the generic id with ordinal comparison. Complete is returned for every product,
    /// including unrecognized ones, so the store treats each purchase as finished and will not
    /// deliver it again. Any grant must therefore be done inside the Buyer call before this
    /// returns.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, money_50kID, StringComparison.Ordinal)) {
            // Consumables are granted again each time this runs for them.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The consumable item has been successfully purchased, grant the money to the player.

            GetComponent<Buyer>().BuyPurchase(Enums.BuyProduct.Money50K);

        } else if (String.Equals(args.purchasedProduct.definition.id, money_250kID, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            GetComponent<Buyer>().BuyPurchase(Enums.BuyProduct.Money250K);

        } else if (String.Equals(args.purchasedProduct.definition.id, money_1000kID, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            GetComponent<Buyer>().BuyPurchase(Enums.BuyProduct.Money1000K);

        // Or ... a non-consumable item has been purchased, or any other action you wish to provide for a successful purchase.
        } else if (String.Equals(args.purchasedProduct.definition.id, train_engineID, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The non-consumable item has been successfully purchased, grant this item to the player.

            GetComponent<Buyer>().BuyPurchase(Enums.BuyProduct.TrainEngine);
            

        } else if (String.Equals(args.purchasedProduct.definition.id, train_stopID, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The non-consumable item has been successfully purchased, grant this item to the player.

            GetComponent<Buyer>().BuyPurchase(Enums.BuyProduct.TrainStop);
           

        } else if (String.Equals(args.purchasedProduct.definition.id, train_brakeID, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The non-consumable item has been successfully purchased, grant this item to the player.

            GetComponent<Buyer>().BuyPurchase(Enums.BuyProduct.TrainBrake);
           
        } else if (String.Equals(args.purchasedProduct.definition.id, train_wagonID, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The non-consumable item has been successfully purchased, grant this item to the player.

            GetComponent<Buyer>().BuyPurchase(Enums.BuyProduct.TrainWagon);

        } else if (String.Equals(args.purchasedProduct.definition.id, no_adsID, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The non-consumable item has been successfully purchased, grant this item to the player.
            
            GetComponent<Buyer>().InitAd(true);

            // Logs an analytics event whose Target is the enum name "NoAds".
            Amplitude amplitude = Amplitude.Instance;
            Dictionary<string, object> props = new Dictionary<string, object>();
            props.Add("Target", Enums.BuyProduct.NoAds.ToString());

            amplitude.logEvent("GOOGLEPLAY_BUY.Completed", props);

        } else
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'",
                args.purchasedProduct.definition.id));

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, and 
        // when that save is delayed.
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Only logs, using the store-specific id rather than the generic one; nothing is reported to
    /// Buyer or the player.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
