/// <summary>
/// The gem packs sold through in-app purchase.
/// </summary>
public enum IAPProducts
{
    Gems50,
    Gems200,
    Gems500
}
