// Stand-in for the store billing plug-in's StorePurchase: a purchase the store charged, with its
// order id and the developer payload the game passed to purchaseProduct.
public class StorePurchase
{
	public string productId { get; private set; }
	public string orderId { get; private set; }
	public string developerPayload { get; private set; }

	public StorePurchase(string productId, string orderId, string developerPayload)
	{
		this.productId = productId;
		this.orderId = orderId;
		this.developerPayload = developerPayload;
	}
}
