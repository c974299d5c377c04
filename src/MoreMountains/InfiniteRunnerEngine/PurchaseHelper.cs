using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class PurchaseHelper : MonoBehaviour
    {
        public GameObject purchaser;

        public void PurchaseDeal()
        {
            // Needs a SetupCoinPurchase on this object and a Purchaser on purchaser; storeName is
            // the product ID sent.
            purchaser.GetComponent<Purchaser>().BuyProductID(GetComponent<SetupCoinPurchase>().coinItem.storeName);
        }
    }
}
