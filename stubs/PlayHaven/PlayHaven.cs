// Stand-in for the PlayHaven ads plug-in (PlayHavenManager, Purchase, PurchaseResolution): no content is ever shown and no purchase is ever offered (outside code, not rebuilt).
using System.Collections.Generic;
using UnityEngine;

namespace PlayHaven
{
    public enum PurchaseResolution { Success, UserCancelled, Error }

    public class Purchase
    {
        public string productIdentifier;
        public string receipt;
        public int quantity;
        public string orderId;
        public string store;
    }

    public delegate void PurchasePresentedHandler(int requestId, Purchase purchase);

    public class PlayHavenManager : MonoBehaviour
    {
        public bool OptOutStatus;
        // Purchases reported through ProductPurchaseTrackingRequest, with their resolution.
        public readonly List<KeyValuePair<Purchase, PurchaseResolution>> trackedPurchases = new List<KeyValuePair<Purchase, PurchaseResolution>>();
        int lastRequestId;

        // Raised when the service offers a purchase; this stand-in never offers one.
        PurchasePresentedHandler purchasePresented;
        public event PurchasePresentedHandler OnPurchasePresented { add { purchasePresented += value; } remove { purchasePresented -= value; } }

        public int OpenNotification()
        {
            Debug.Log("PlayHavenManager.OpenNotification: no content");
            return ++lastRequestId;
        }

        public int ProductPurchaseTrackingRequest(Purchase purchase, PurchaseResolution resolution)
        {
            trackedPurchases.Add(new KeyValuePair<Purchase, PurchaseResolution>(purchase, resolution));
            Debug.Log("PlayHavenManager.ProductPurchaseTrackingRequest " + purchase.productIdentifier + " " + resolution);
            return ++lastRequestId;
        }
    }
}
