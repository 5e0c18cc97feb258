/*
 * Keeps one instance across scenes, registers every IAPProducts value as a consumable product at
 * Start, and passes purchases to the store once Unity IAP has initialised. A completed purchase is
 * matched back to its pack, credits that pack's gems through GamesparksManager and shows a popup;
 * a failed one shows an error popup.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Persistent seller of the gem packs through Unity IAP; a paid pack adds its gems.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager Instance;

    private IStoreController storeController;

    private void Awake()
    {
        // A copy that comes with a later scene destroys itself, so the first instance and its
        // store connection remain.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (IAPProducts product in System.Enum.GetValues(typeof(IAPProducts)))
        {
            builder.AddProduct(ProductID(product), ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Store ids are the pack names in lower case, e.g. "gems50".
    /// </summary>
    private static string ProductID(IAPProducts product)
    {
        return product.ToString().ToLower();
    }

    public void BuyProduct(IAPProducts product)
    {
        // storeController stays null until OnInitialized runs, so a purchase asked for before
        // initialisation, or after it failed, only shows the error popup.
        if (storeController == null)
        {
            PopupSystem.Instance.ShowPopup(PopupTypes.Error, "PurchaseFailed");
            return;
        }
        storeController.InitiatePurchase(ProductID(product));
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IAP Initialize Failed " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        foreach (IAPProducts product in System.Enum.GetValues(typeof(IAPProducts)))
        {
            if (ProductID(product) == e.purchasedProduct.definition.id)
            {
                // Any pack other than Gems50 and Gems200 credits 500 gems.
                GamesparksManager.Instance.SetGems(product == IAPProducts.Gems50 ? 50 : product == IAPProducts.Gems200 ? 200 : 500);
                PopupSystem.Instance.ShowPopup(PopupTypes.EarnedGem, "GemsPurchased");
            }
        }
        // Complete is returned even when no pack id matches, so the store treats the purchase as
        // finished and does not deliver it again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase Failed " + failureReason);
        PopupSystem.Instance.ShowPopup(PopupTypes.Error, "PurchaseFailed");
    }
}
