// Stand-in for the store billing plug-in's StoreProduct: one product of the store's list, with the
// price formatted in the player's currency.
public class StoreProduct
{
	public string productId { get; private set; }
	public string price { get; private set; }

	public StoreProduct(string productId, string price)
	{
		this.productId = productId;
		this.price = price;
	}
}
