/*
 * Connects the game to Unity IAP. On Awake, every product from the default catalog is registered,
 * using per-store IDs where they are given, and store initialization starts with this script as
 * the listener. PurchaseProduct remembers the popup, starts the purchase and turns on the server's
 * loading state; ProcessPurchase or OnPurchaseFailed turns it off later. A successful purchase
 * goes to PlayerInformation with its transaction ID, receipt, product ID, title and the remembered
 * popup, and is then reported to the store as complete. Failures during initialization or purchase
 * are shown through ErrorPopupController.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

public class GearShopScript : MonoBehaviour, IStoreListener
{
    private IStoreController storeController;
    private IAppleExtensions m_AppleExtensions;
    /// <summary>
    /// True only on Android when the purchasing module targets Google Play.
    /// </summary>
    private bool m_IsGooglePlayStoreSelected;

    /// <summary>
    /// Holds the popup from the latest PurchaseProduct call; a second purchase started before the
    /// first completes replaces it.
    /// </summary>
    private GameObject currentPopup;

    public void Awake()
    {
        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);
        m_IsGooglePlayStoreSelected = Application.platform == RuntimePlatform.Android && module.appStore == AppStore.GooglePlay;

        var gearCatalog = ProductCatalog.LoadDefaultCatalog();
        foreach (var product in gearCatalog.allValidProducts)
        {
            // Products with store-specific IDs are added with that ID map, while the others use
            // their catalog ID on every store.
            if (product.allStoreIDs.Count > 0)
            {
                var ids = new IDs();
                foreach (var storeID in product.allStoreIDs)
                {
                    ids.Add(storeID.id, storeID.store);
                }
                builder.AddProduct(product.id, product.type, ids);
            }
            else
            {
                builder.AddProduct(product.id, product.type);
            }
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();

    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Only these two reasons show a popup; other reasons show nothing.
        switch (error)
        {
            case InitializationFailureReason.PurchasingUnavailable:
                // Ask the user if billing is disabled in device settings.
                Singleton<ErrorPopupController>.Instance.SpawnErrorPopup("Billing disabled! Check phone settings to enable.");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                // Developer configuration error; check product metadata.
                Singleton<ErrorPopupController>.Instance.SpawnErrorPopup("No products available for purchase!");
                break;
        }
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Singleton<ErrorPopupController>.Instance.SpawnErrorPopup("Failed to purchase " + i.metadata.localizedTitle);
        Singleton<Server>.Instance.TurnOffLoading();
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (!string.IsNullOrEmpty(e.purchasedProduct.definition.id))
        {
            Singleton<PlayerInformation>.Instance.Purchase(e.purchasedProduct.transactionID, e.purchasedProduct.receipt, e.purchasedProduct.definition.id, e.purchasedProduct.metadata.localizedTitle, currentPopup);
        }
        Singleton<Server>.Instance.TurnOffLoading();

        // Complete is returned in both branches, so the store treats this purchase as finished.
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// storeController is null until OnInitialized runs, so a purchase can only start after
    /// initialization succeeds.
    /// </summary>
    public void PurchaseProduct(string productID, GameObject purchasePopup)
    {
        currentPopup = purchasePopup;
        storeController.InitiatePurchase(productID);
        Singleton<Server>.Instance.TurnOnLoading();
    }

    /// <summary>
    /// This has the same precondition as PurchaseProduct; WithID gives null for an unknown product
    /// ID.
    /// </summary>
    public Product GetProductByID(string productID)
    {
        return storeController.products.WithID(productID);
    }
}
