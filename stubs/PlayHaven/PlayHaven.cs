// Stand-in for the PlayHaven ads plug-in (PlayHavenManager, Purchase, PurchaseResolution): no content is ever shown and no purchase is ever offered (outside code, not rebuilt).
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
        int lastRequestId;

        // Raised when the service offers a purchase; this stand-in never offers one.
        public event PurchasePresentedHandler OnPurchasePresented { add { } remove { } }

        public int OpenNotification()
        {
            Debug.Log("PlayHavenManager.OpenNotification: no content");
            return ++lastRequestId;
        }

        public int ProductPurchaseTrackingRequest(Purchase purchase, PurchaseResolution resolution)
        {
            Debug.Log("PlayHavenManager.ProductPurchaseTrackingRequest " + purchase.productIdentifier + " " + resolution);
            return ++lastRequestId;
        }
    }
}
