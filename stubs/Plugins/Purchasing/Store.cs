// Stand-in for Unity IAP's store: ConfigurationBuilder, StandardPurchasingModule, UnityPurchasing and the store itself.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule instance;

        public static StandardPurchasingModule Instance()
        {
            if (instance == null) instance = new StandardPurchasingModule();
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        // The stand-in store is Google Play, so a product's store id is its Google Play id when given.
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = storeIDs != null ? storeIDs.For(GooglePlay.Name, id) : id;
            products.RemoveAll(p => p.definition.id == id);
            products.Add(new Product(new ProductDefinition(id, storeId)));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Like the real store, the answer comes later (on the next frame), not during this call.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreStandIn store = new StoreStandIn(listener, new ProductCollection(new List<Product>(builder.products)));
            LeanTween.delayedCall(0f, () => listener.OnInitialized(store, store));
        }
    }

    // The app store on this device: every purchase fails as unpaid (PaymentDeclined), except that a
    // test may call AllowNextPurchase, after which exactly one purchase is paid and goes to ProcessPurchase.
    public class StoreStandIn : IStoreController, IExtensionProvider
    {
        static bool allowNext;
        static int transactions;

        readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        internal StoreStandIn(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public static void AllowNextPurchase()
        {
            allowNext = true;
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null)
            {
                Debug.LogError("InitiatePurchase: unknown product");
                return;
            }
            bool paid = allowNext;
            allowNext = false;
            LeanTween.delayedCall(0f, () =>
            {
                if (!paid)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                transactions++;
                product.receipt = "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"standin." + transactions
                    + "\",\"Payload\":\"" + product.definition.storeSpecificId + "\"}";
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }
    }
}
