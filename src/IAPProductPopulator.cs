/*
 * Fills one store pack tile from a PCPackStoreProduct: coin amount, icon, price, and either a sale
 * discount or a bonus percentage measured against BaseProduct. Awake subscribes Refresh to the
 * store and LTE change events and OnDestroy removes both, while Start and OnEnable also call
 * Refresh, so the tile redraws whenever it appears or the store changes. Refresh uses the
 * localised store prices when both purchase records carry Pricing, and otherwise falls back to the
 * USD price fields.
 */
using System.IO;
using Data;
using MelriLor.Store;
using UnityEngine;
using UnityEngine.UI;

public class IAPProductImageLibrary : ScriptableObject
{
    public ImageLibrary StoreIcons;
    public ImageLibrary StoreBanners;
}

public class IAPProductPopulator : MonoBehaviour
{
    /// <summary>
    /// Its StoreIcons entries are keyed by the product image file name without folder or extension,
    /// as GetIcon builds it.
    /// </summary>
    public IAPProductImageLibrary ImageLibrary;
    public ResourcesObject StoreProduct;
    public ResourcesObject BaseProduct;

    public Text RewardText;
    public Image ProductImage;

    [Header("Bonus Parameters")]
    public GameObject BonusPercentageContainer;
    public Text BonusPercentageText;

    [Header("NonSale Parameters")]
    public GameObject NonSalesContainer;
    public Text NonSalePriceText;

    [Header("Sale Parameters")]
    public GameObject SalesContainer;
    public Text SaleDiscountedPriceText;
    public Text SaleRegularPriceText;

    [Header("Discount Parameters")]
    public GameObject DiscountPercentageContainer;
    public Text DiscountPercentageText;

    private void Awake()
    {
        // The events are reached through the type, so each subscription must be removed in
        // OnDestroy or the event keeps this component referenced after it is destroyed.
        StoreManager.StoreUpdated += Refresh;
        LTEManager.OnLTEMessagesChanged += Refresh;
    }

    private void OnDestroy()
    {
        StoreManager.StoreUpdated -= Refresh;
        LTEManager.OnLTEMessagesChanged -= Refresh;
    }

    private void Start()
    {
        Refresh();
    }

    private void OnEnable()
    {
        // On first activation Unity calls OnEnable before Start, so Refresh runs twice then; later
        // re-enables run it once.
        Refresh();
    }

    public void Refresh()
    {
        if (StoreProduct == null)
        {
            return;
        }

        PCPackStoreProduct packProduct = StoreProduct.LoadAs<PCPackStoreProduct>(true);
        if (packProduct != null)
        {
            RewardText.text = packProduct.PremiumCurrency.ToString("N0");
            ProductImage.sprite = GetIcon(packProduct);

            StringTableData stringTables = Database.Instance.GetData<StringTableData>();
            SalesContainer.SetActive(packProduct.OnSale);
            DiscountPercentageContainer.SetActive(packProduct.OnSale);
            NonSalesContainer.SetActive(!packProduct.OnSale);

            // Check if libraries are available
            if (packProduct.DefaultPurchaseInformation.Pricing != null &&
                packProduct.PurchaseInformation.Pricing != null)
            {
                if (packProduct.OnSale)
                {
                    SaleDiscountedPriceText.text = packProduct.PurchaseInformation.Pricing.GetLocalisedPrice();
                    SaleRegularPriceText.text = packProduct.DefaultPurchaseInformation.Pricing.GetLocalisedPrice();
                    int nDiscount = CalculateDiscount(packProduct);
                    DiscountPercentageText.text = stringTables.TranslateWithParameter("ID_STORE_SALE_DISCOUNT", nDiscount);
                }
                else
                {
                    NonSalePriceText.text = packProduct.DefaultPurchaseInformation.Pricing.GetLocalisedPrice();
                }

                // Calcualte Bonus and setting it as needed
                PCPackStoreProduct baseProduct = BaseProduct.LoadAs<PCPackStoreProduct>(true);
                int nBonus = CalculateBonus(packProduct, baseProduct);
                // The bonus badge is hidden while on sale so the discount badge is the only
                // percentage shown, and also when the pack is BaseProduct itself, where
                // CalculateBonus returns 0.
                if (nBonus == 0 || packProduct.OnSale == true)
                {
                    BonusPercentageContainer.SetActive(false);
                }
                else
                {
                    BonusPercentageContainer.SetActive(true);
                    BonusPercentageText.text = stringTables.TranslateWithParameter("ID_STORE_CURRENCY_BONUS", nBonus);
                }
            }
            else
            {
                // Libraries are not available, forvibe calcualte using usd prices;
                PCPackStoreProduct baseProduct = BaseProduct.LoadAs<PCPackStoreProduct>(true);
                // Without store Pricing, USDPrices[0] acts as the regular price and USDPrice as
                // the current one; the "C" format uses the current culture's currency symbol.
                if (packProduct.OnSale)
                {
                    BonusPercentageContainer.SetActive(false);
                    float fDefaultPrice = packProduct.USDPrices[0];
                    float fDiscountedPrice = packProduct.USDPrice;
                    SaleDiscountedPriceText.text = fDiscountedPrice.ToString("C");
                    SaleRegularPriceText.text = fDefaultPrice.ToString("C");
                    float discount = (fDefaultPrice - fDiscountedPrice) / fDefaultPrice;
                    // Example: regular 4.99 and sale 2.99 give 2.00 / 4.99 ≈ 0.4008, shown as 40.
                    int nDiscount = Mathf.RoundToInt(discount * 100);
                    DiscountPercentageText.text = stringTables.TranslateWithParameter("ID_STORE_SALE_DISCOUNT", nDiscount);
                }
                else
                {
                    BonusPercentageContainer.SetActive(packProduct != baseProduct && !packProduct.OnSale);
                    BonusPercentageText.text = stringTables.TranslateWithParameter("ID_STORE_CURRENCY_BONUS", Mathf.RoundToInt(packProduct.PremiumCurrency / (float)baseProduct.PremiumCurrency) * 100);
                    NonSalePriceText.text = packProduct.USDPrice.ToString("C");
                }
            }
        }
    }

    private Sprite GetIcon(PCPackStoreProduct product)
    {
        // Example: an image path of "Icons/pack_large.png" gives the key "pack_large"; an empty
        // name yields no sprite.
        string normalImage = Path.GetFileNameWithoutExtension(product.Image.ResourcePath);
        if (!string.IsNullOrEmpty(normalImage))
        {
            return ImageLibrary.StoreIcons[normalImage];
        }

        return null;
    }

    /// <summary>
    /// Returns the percentage of extra coins this pack gives over BaseProduct's coins-per-price
    /// rate, or 0 when there is no base product or the two are the same.
    /// </summary>
    private int CalculateBonus(PCPackStoreProduct product, PCPackStoreProduct baseProduct)
    {
        // Check that baseProduct isn't the one we are calculating the bonus on
        if (baseProduct == null || product == baseProduct)
        {
            return 0;
        }

        // Calculate the price per coint of the base currency pack
        decimal baseCost = baseProduct.PurchaseInformation.Pricing.GetPrice();
        int baseCoinQuantity = baseProduct.PremiumCurrency;

        // A zero base price leaves no rate to compare against, so no bonus is reported.
        if (baseCost == 0)
        {
            return 0;
        }

        //calculate how much this pack with the same amount of coins would cost
        decimal realPrice = product.PurchaseInformation.Pricing.GetPrice();
        // fairPrice holds a coin count: how many coins this pack's price would buy at the base
        // pack's rate. Example: base 100 coins for 1.00 and this pack 550 coins for 5.00 give 5 ×
        // 100 = 500, so the bonus is (550 − 500) / 500 = 0.1, returned as 10.
        decimal fairPrice = (realPrice / baseCost) * baseCoinQuantity;

        //the actual calculation
        decimal coinQuantity = product.PremiumCurrency;
        decimal bonus = (coinQuantity - fairPrice) / fairPrice;

        return Mathf.RoundToInt((float)bonus * 100);
    }


    private int CalculateDiscount(PCPackStoreProduct product)
    {
        decimal discountedPrice = product.PurchaseInformation.Pricing.GetPrice();
        decimal defaultPrice = product.DefaultPurchaseInformation.Pricing.GetPrice();
        // Example: default price 10.00 and sale price 7.50 give 2.50 / 10.00 = 0.25, returned as
        // 25.
        decimal discount = (defaultPrice - discountedPrice) / defaultPrice;

        return Mathf.RoundToInt((float)discount * 100);
    }

}
