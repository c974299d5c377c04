using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class PurchaseHelper : MonoBehaviour
    {
        public GameObject purchaser;

        public void PurchaseDeal()
        {
            // Needs a SetupCoinPurchase on this object and a GearShopScript on purchaser; storeName is
            // the product ID sent.
            purchaser.GetComponent<GearShopScript>().PurchaseProduct(GetComponent<SetupCoinPurchase>().coinItem.storeName, null);
        }
    }
}
