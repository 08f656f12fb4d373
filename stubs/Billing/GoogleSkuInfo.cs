// Stand-in for the Google Play billing plug-in's GoogleSkuInfo (outside code, not rebuilt).

/// <summary>
/// One product of the Google Play catalogue: its product id and its price as the store formats it.
/// </summary>
public class GoogleSkuInfo
{
    public string productId;
    public string price;

    public override string ToString()
    {
        return "<GoogleSkuInfo> productId: " + productId + ", price: " + price;
    }
}
