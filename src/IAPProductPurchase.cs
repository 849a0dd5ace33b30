/*
 * Buys the pack set on the sibling IAPProductPopulator's StoreProduct, which RequireComponent
 * keeps present, by passing it to MCTStoreManager.StartPurchase.
 */
using UnityEngine;

[RequireComponent(typeof(IAPProductPopulator))]
public class IAPProductPurchase : MonoBehaviour
{
    public void Purchase()
    {
        IAPProductPopulator productPopulator = GetComponent<IAPProductPopulator>();       
        PCPackStoreProduct storeProduct = productPopulator.StoreProduct.LoadAs<PCPackStoreProduct>(true);

        PersistentObjectComponent<MCTStoreManager>.Instance.StartPurchase(storeProduct);
    }

}
