// Stand-in for the Amazon in-app purchasing plug-in's ProductData (outside code, not rebuilt).
namespace com.amazon.device.iap.cpt
{
    /// <summary>
    /// One product of the Amazon catalogue: its SKU and its price as the store formats it.
    /// </summary>
    public class ProductData
    {
        public string Sku { get; set; }
        public string Price { get; set; }
    }
}
