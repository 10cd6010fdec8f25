// Stand-in for the Unity IAP plug-in (UnityEngine.Purchasing): no store here, every purchase answers unpaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id;
        public ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition;
        public Product(string id) { definition = new ProductDefinition(id); }
    }

    /// <summary>
    /// Only PaymentDeclined exists in this stub. Unity's enum also has reasons such as
    /// UserCancelled and ProductUnavailable, which nothing here can report.
    /// </summary>
    public enum PurchaseFailureReason
    {
        PaymentDeclined = 5
    }

    public class IAPButton : MonoBehaviour
    {
        public class OnPurchaseCompletedEvent
        {
            private readonly List<Action<Product>> listeners = new List<Action<Product>>();
            public void AddListener(Action<Product> call) { listeners.Add(call); }
            public void Invoke(Product product) { foreach (var l in listeners.ToArray()) l(product); }
        }

        public class OnPurchaseFailedEvent
        {
            private readonly List<Action<Product, PurchaseFailureReason>> listeners = new List<Action<Product, PurchaseFailureReason>>();
            public void AddListener(Action<Product, PurchaseFailureReason> call) { listeners.Add(call); }
            public void Invoke(Product product, PurchaseFailureReason reason) { foreach (var l in listeners.ToArray()) l(product, reason); }
        }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        public static event Action<string> OnRestoreItem;

        // The player's click: there is no store, so the purchase is always declined.
        public void PurchaseProduct()
        {
            Console.Out.WriteLine("[iap] purchase " + productId + " -> unpaid");
            onPurchaseFailed.Invoke(new Product(productId), PurchaseFailureReason.PaymentDeclined);
        }

        // For tests only (internal, seen by the test assembly alone): the only ways to get a paid answer.
        internal void CompletePurchase()
        {
            Console.Out.WriteLine("[iap] purchase " + productId + " -> paid");
            onPurchaseComplete.Invoke(new Product(productId));
        }

        internal static void Restore(string productId)
        {
            Console.Out.WriteLine("[iap] restore " + productId);
            OnRestoreItem?.Invoke(productId);
        }
    }
}
