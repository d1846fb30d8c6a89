/// <summary>
/// A store product as the store describes it, in the player's currency.
/// </summary>
public class ProdInfo
{
    public string productID;
    public string localCurrencyCode;
    public string localDescription;
    public decimal localPrice;
    public string localPriceString;
    public string localTitle;
}
