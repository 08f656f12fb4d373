// Stand-in for the Google Play billing plug-in's GooglePurchase (outside code, not rebuilt).

/// <summary>
/// A paid purchase as the billing service reports it.
/// </summary>
public class GooglePurchase
{
    public string productId;
    public string orderId;
}
