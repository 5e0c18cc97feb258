/// <summary>
/// A coin pack sold for gems.
/// </summary>
public class ShopItem
{
    public string Name;
    public int Amount;
    public int PriceInGems;
}
