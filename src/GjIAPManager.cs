using UnityEngine;
using System;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class GjIAPManager : MonoBehaviour, IStoreListener {

    public static Action<Product, bool> OnIAPurchaseProcessed;
    public static Action OnIAPurchaseInitialised;

    private static GjIAPManager sInstance;
    private IStoreController controller;
    private IExtensionProvider extensions;

    public static string IAP_PILLS_PACK_ID_APPLE = "com.ralleto.mirrorman.pills_pack";
    public static string IAP_PILLS_PACK_ID       = "com.ralleto.pills_pack";

    bool initialised = false;

    public static GjIAPManager Instance
    {
        get { return sInstance; }
    }

    public bool IsInitialised
    {
        get {return initialised;}
    }

    void Awake()
    {
        if (sInstance != null && sInstance != this)
        {
            DestroyImmediate(this);
            return;
        }

        sInstance = this;
        DontDestroyOnLoad(gameObject);

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct("Pills Pack", ProductType.Consumable, new IDs{
            {IAP_PILLS_PACK_ID, "GooglePlay"},
            {IAP_PILLS_PACK_ID, "AmazonApps"},
            {IAP_PILLS_PACK_ID_APPLE, "AppleAppStore"}
        });

        // Initialize IAP Service
        UnityPurchasing.Initialize(this, builder);
    }

    void OnDestroy()
    {
        if (sInstance == this)
        {
            sInstance = null;
        }
    }

    public Product GetProduct(string productID)
    {
        foreach (Product p in controller.products.all)
        {
            if (p.definition.id == productID)
            {
                return p;
            }
        }
        return null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;

        foreach (Product p in controller.products.all)
        {
            GjDebug.Log(p.metadata.localizedTitle);
            GjDebug.Log(p.metadata.localizedDescription);
            GjDebug.Log(p.metadata.localizedPriceString);
        }

        initialised = true;
        if (OnIAPurchaseInitialised != null)
        {
            OnIAPurchaseInitialised();
        }
        GjDebug.Log("IAP INITIALISATION SUCCES! ");
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        GjDebug.Log("IAP INITIALISATION FAILURE! " + error.ToString());
    }

    private bool IsInitialized()
    {
        return controller != null && extensions != null;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        bool success = false;

        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, "Pills Pack", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            success = true;
        }
        // Or ... an unknown product has been purchased by this user.
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        if (OnIAPurchaseProcessed != null)
        {
            OnIAPurchaseProcessed(args.purchasedProduct, success);
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        if (p == PurchaseFailureReason.PurchasingUnavailable)
        {}
    }

    public void BuyProductWithID(string productId)
    {
        // If the stores throw an unexpected exception, use try..catch to protect my logic here.
        try
        {
            // If Purchasing has been initialized ...
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = controller.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    controller.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        // Complete the unexpected exception handling ...
        catch (Exception e)
        {
            // ... by reporting any unexpected exception for later diagnosis.
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }
}
