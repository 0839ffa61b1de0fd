// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing stand-in; purchases are declined unless a test approved one.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules passed in are ignored.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            // The product type is dropped; only the id is kept.
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Answers at once: the store knows every configured product.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // OnInitializeFailed is never called here, whereas Unity IAP answers later and can
            // report a failure.
            Store store = new Store(listener, new ProductCollection(builder.products));
            listener.OnInitialized(store, store);
        }
    }

    // Host-facing: Billing.Approve() lets the next purchase through (tests only).
    public static class Billing
    {
        internal static bool approved;

        static Billing()
        {
            Host.Resetting += () => approved = false;
        }

        public static void Approve()
        {
            approved = true;
        }
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        internal Store(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            if (Billing.approved)
            {
                Billing.approved = false;
                Debug.Log("Billing: purchase of '" + product.definition.id + "' approved");
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                Debug.Log("Billing: purchase of '" + product.definition.id + "' declined (unpaid)");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T ? (T)(object)this : default(T);
        }

        // Nothing was bought before: restores nothing.
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(true);
        }
    }
}
