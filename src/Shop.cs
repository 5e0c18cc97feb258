/*
 * Sells coin bundles for gems and gem packs through IAPManager: Start binds each button to one
 * purchase, coin bundles are checked against the player's gem balance before both balances change,
 * and gem buttons pass their product straight to IAPManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{

    [SerializeField] private Button coins5000_BTN;
    [SerializeField] private Button coins25000_BTN;
    [SerializeField] private Button coins100000_BTN;

    [SerializeField] private Button gems50_BTN;
    [SerializeField] private Button gems200_BTN;
    [SerializeField] private Button gems500_BTN;

    /// <summary>
    /// Fixed bundles; for example 25,000 coins cost 100 gems, 4 gems per 1,000 coins against 5 for
    /// the smallest bundle.
    /// </summary>
    ShopItem coins5000Item = new ShopItem
    {
        Name = "5,000 Coins",
        Amount = 5000,
        PriceInGems = 25
    };

    ShopItem coins25000Item = new ShopItem
    {
        Name = "25,000 Coins",
        Amount = 25000,
        PriceInGems = 100
    };

    ShopItem coins100000Item = new ShopItem
    {
        Name = "100,000 Coins",
        Amount = 100000,
        PriceInGems = 350
    };

    private void Start()
    {
        coins5000_BTN.onClick.AddListener(() => BuyCoins(coins5000Item));
        coins25000_BTN.onClick.AddListener(() => BuyCoins(coins25000Item));
        coins100000_BTN.onClick.AddListener(() => BuyCoins(coins100000Item));

        gems50_BTN.onClick.AddListener(() => BuyGems(IAPProducts.Gems50));
        gems200_BTN.onClick.AddListener(() => BuyGems(IAPProducts.Gems200));
        gems500_BTN.onClick.AddListener(() => BuyGems(IAPProducts.Gems500));
    }

    public void BuyGems(IAPProducts product)
    {
        IAPManager.Instance.BuyProduct(product);
    }

    public void BuyCoins(ShopItem shopItem)
    {
        string message = "";
        // A balance equal to the price is enough: with 25 gems the 5,000-coin bundle goes through,
        // SetGems gets -25 and SetCoins 5000; with 24 an error popup shows and nothing changes.
        if (GamesparksManager.Instance.GemsNumber >= shopItem.PriceInGems)
        {
            GamesparksManager.Instance.SetGems(-shopItem.PriceInGems);
            GamesparksManager.Instance.SetCoins(shopItem.Amount);

            // Any language other than en gets the Arabic text.
            message = PlayerPrefsController.Language == "en" ? "You Successully Bought " + shopItem.Name : "تم الشراء بنجاح";
            PopupSystem.Instance.ShowPopup(PopupTypes.Info, message, true);
        }
        else
        {
            message = PlayerPrefsController.Language == "en" ? "You don't have enough gems to buy " + shopItem.Name : "ليس لديك جواهر تكفي للشراء";
            PopupSystem.Instance.ShowPopup(PopupTypes.Error, message, true);
        }
    }
}
