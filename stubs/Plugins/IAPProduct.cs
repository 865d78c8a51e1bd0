// Stand-in for the store plug-in's product data.
public class IAPProduct
{
	public string productId, price;
}
