using UnityEngine;
using UnityEngine.Purchasing;

public class UnityIAP : MonoBehaviour, IStoreListener
{
    private static UnityIAP instance;
    public static UnityIAP Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UnityIAP();
            }

            return instance;
        }
    }

    public static string PRODUCT_10kc = "com.example.linepuzzlemonster.10kc";
    public static string PRODUCT_20kc = "com.example.linepuzzlemonster.20kc";
    public static string PRODUCT_50kc = "com.example.linepuzzlemonster.50kc";
    public static string PRODUCT_RMADS = "com.example.linepuzzlemonster.removeads";

    private IStoreController m_StoreController;
    private IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Awake assigns the scene object, so Instance returns it from then on.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(PRODUCT_10kc, ProductType.Consumable);
        builder.AddProduct(PRODUCT_20kc, ProductType.Consumable);
        builder.AddProduct(PRODUCT_50kc, ProductType.Consumable);
        // Remove-ads is non-consumable so the store can restore it; the coin packs can be bought
        // repeatedly.
        builder.AddProduct(PRODUCT_RMADS, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void Buy(string productId)
    {
        // Before OnInitialized runs the controller is null, and the purchase request is silently
        // dropped.
        if (m_StoreController != null)
        {
            m_StoreController.InitiatePurchase(m_StoreController.products.WithID(productId));
        }
    }

    public void RestorePurchases()
    {
        if (m_StoreExtensionProvider != null)
        {
            // Restore goes through the Apple extension, and its result callback is ignored.
            m_StoreExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions((bool result) => { });
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        print("IAP init failed: " + error);
    }

    /// <summary>
    /// Coin packs add to the saved balance, and remove-ads sets the ads pref to 0 and hides the
    /// banner. Every id, even an unmatched one, returns Complete, so the store treats the purchase
    /// as finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string id = args.purchasedProduct.definition.id;
        int coin = 0;
        if (id == PRODUCT_10kc)
        {
            coin = 10000;
        }
        else if (id == PRODUCT_20kc)
        {
            coin = 20000;
        }
        else if (id == PRODUCT_50kc)
        {
            coin = 50000;
        }
        else if (id == PRODUCT_RMADS)
        {
            PlayerPrefs.SetInt(GameLoad._ADS, 0);
            PopupCtr.instance.offBoxBuyAds();
            if (NetworkCtr.bannerView != null)
            {
                NetworkCtr.bannerView.Hide();
            }
        }

        // Only coin packs get here, because remove-ads leaves coin at 0.
        if (coin > 0)
        {
            PlayerPrefs.SetInt(GameLoad._COIN, PlayerPrefs.GetInt(GameLoad._COIN) + coin);
            GamePlay.instance.setTx(4);
            PopupCtr.instance.setTextCoin();
            PopupCtr.instance.callNotifyPn("You receive " + coin + " coin!");
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        PopupCtr.instance.callNotifyPn("Purchase failed!");
    }
}
