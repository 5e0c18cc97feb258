// Stand-ins (not the real services) for Facebook sign-in and sharing, Unity IAP billing, which
// answers unpaid, and Unity Analytics, which records its events; and TextMeshPro's text component.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface IShareResult : IResult { }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public string TokenString { get; internal set; }
    }

    /// <summary>The host says whether a share is cancelled and which token a login gives.</summary>
    public static class FB
    {
        public static bool CancelShares;
        /// <summary>The token the next login gives; null: the player cancels it.</summary>
        public static string LoginToken;

        class Result : IShareResult, ILoginResult
        {
            public string Error { get; set; }
            public bool Cancelled { get; set; }
            public AccessToken AccessToken { get; set; }
        }

        public static void ShareLink(Uri contentURL, FacebookDelegate<IShareResult> callback = null)
        {
            callback?.Invoke(new Result { Cancelled = CancelShares });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            callback?.Invoke(new Result { Cancelled = LoginToken == null, AccessToken = LoginToken == null ? null : new AccessToken { TokenString = LoginToken } });
        }

        public static void Reset()
        {
            CancelShares = false;
            LoginToken = null;
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> products = new List<string>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(id); return this; }
    }

    /// <summary>
    /// Billing stand-in: every purchase is declined (unpaid), unless a test's own call to
    /// CompletePurchase makes it go through.
    /// </summary>
    public static class UnityPurchasing
    {
        static IStoreListener listener;
        static List<string> products = new List<string>();

        class Store : IStoreController, IExtensionProvider
        {
            public void InitiatePurchase(string productId) { listener.OnPurchaseFailed(ProductOf(productId), PurchaseFailureReason.PaymentDeclined); }
        }

        public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
        {
            listener = storeListener;
            products = builder.products;
            var store = new Store();
            storeListener.OnInitialized(store, store);
        }

        static Product ProductOf(string id) { return new Product { definition = new ProductDefinition { id = id } }; }

        /// <summary>For a test only: the store reports the product as paid.</summary>
        public static PurchaseProcessingResult CompletePurchase(string productId)
        {
            if (!products.Contains(productId)) throw new ArgumentException("unknown product " + productId);
            return listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = ProductOf(productId) });
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    /// <summary>Records each custom event.</summary>
    public static class Analytics
    {
        public static readonly List<(string Name, IDictionary<string, object> Data)> Events = new List<(string, IDictionary<string, object>)>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Events.Add((customEventName, eventData));
            return AnalyticsResult.Ok;
        }
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.MonoBehaviour { }
}
