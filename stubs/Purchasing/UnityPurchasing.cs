// Stand-in for Unity IAP's purchasing service: hands the listener a controller on the next frame;
// every purchase answers unpaid unless a test sets Charge.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public static class UnityPurchasing
    {
        // Decides whether a purchase is paid; by default nothing is.
        public static Func<Product, bool> Charge = p => false;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition d in builder.m_products)
            {
                // Store metadata is made up here: the title is the id, the description is the type
                // and id, and the price string is "0", where Unity IAP fills these in from the
                // store.
                products.Add(new Product(d, new ProductMetadata(d.id, d.type + " " + d.id, "0")));
            }
            GameObject go = new GameObject("PurchasingStore");
            Object.DontDestroyOnLoad(go);
            StoreController store = go.AddComponent<StoreController>();
            store.m_listener = listener;
            store.m_products = new ProductCollection(products.ToArray());
            store.m_frame = Time.frameCount;
        }
    }

    // Answers purchases at once, in the call to InitiatePurchase.
    internal class StoreController : MonoBehaviour, IStoreController, IExtensionProvider
    {
        internal IStoreListener m_listener;
        internal ProductCollection m_products;
        internal int m_frame;
        bool m_initialized;

        public ProductCollection products
        {
            get { return m_products; }
        }

        void Update()
        {
            if (!m_initialized && Time.frameCount != m_frame)
            {
                m_initialized = true;
                m_listener.OnInitialized(this, this);
            }
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null || Array.IndexOf(m_products.all, product) < 0)
            {
                m_listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
            }
            else if (UnityPurchasing.Charge(product))
            {
                // The result of ProcessPurchase is ignored here, while Unity IAP keeps a purchase
                // answered Pending unfinished and hands it to the listener again later.
                m_listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
