// Stand-in for the store plug-in's record of an owned Google Play item.
public class GooglePurchase
{
	public string productId;
}
