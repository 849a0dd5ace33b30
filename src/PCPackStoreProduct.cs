/*
 * Describes a store pack that grants premium currency and carries an image path and a list of USD
 * prices. The prices line up by index with the base product's ProductPurchasing entries. Load
 * reads these keys from a definition dictionary before passing it on to StoreProduct.Load, and
 * Save writes the same keys over the base dictionary.
 */
using MelriLor.Store;

using System.Collections.Generic;

using UnityEngine;


public class PCPackStoreProduct : StoreProduct
{
	[SerializeField]
	private List<float> m_productUSDPrices = new List<float>();

	[SerializeField]
	private int m_premiumCurrency;
	public int PremiumCurrency
	{
		get { return m_premiumCurrency; }
		private set { m_premiumCurrency = value; }
	}

	[SerializeField]
	private ResourcesObject m_image;
	public ResourcesObject Image
	{
		get { return m_image; }
		private set { m_image = value; }
	}

	public List<float> USDPrices
	{
		get { return m_productUSDPrices; }
		private set { m_productUSDPrices = value; }
	}

	public float USDPrice
	{
		get
		{
			for (int i = 0; i < USDPrices.Count && i < ProductPurchasing.Count; ++i)
			{
				// Matches by reference, not by equality. For example, if PurchaseInformation is
				// ProductPurchasing[1] and USDPrices is [0.99, 1.99], the result is 1.99. No
				// match, or a match past the end of the shorter list, gives 0.
				if ((object)PurchaseInformation == (object)ProductPurchasing[i])
				{
					return USDPrices[i];
				}
			}
			return 0.0f;
		}
	}

	public override bool Load(IDictionary<string, object> definition)
	{
		if (definition.ContainsKey("premiumCurrency"))
		{
			// Unboxes as long before narrowing to int, so the stored value must be a boxed long; a
			// boxed int or double makes this cast throw.
			PremiumCurrency = (int)(long)definition["premiumCurrency"];
		}

		if (Image == null)
		{
			Image = new ResourcesObject();
		}
		if (definition.ContainsKey("image"))
		{
			Image.ResourcePath = definition["image"] as string;
		}

		if (definition.ContainsKey("usdPrices"))
		{
			USDPrices = GetUSDPrices(definition["usdPrices"]);
		}
		// GetUSDPrices returns null for anything that isn't a List<object>, so this keeps USDPrice
		// and Save working on a list.
		if (USDPrices == null)
		{
			USDPrices = new List<float>();
		}

		return base.Load(definition);
	}

	public override Dictionary<string, object> Save()
	{
		Dictionary<string, object> saved = base.Save();
		saved["premiumCurrency"] = PremiumCurrency;

		saved["image"] = Image.ResourcePath;
		saved["usdPrices"] = USDPrices;

		return saved;
	}

	private List<float> GetUSDPrices(object usdPrices)
	{
		var generic_list = usdPrices as List<object>;
		if (generic_list != null)
		{
			// Each element must be a boxed number, such as a double or a long.
			return generic_list.ConvertAll<float>(delegate(object x) { return System.Convert.ToSingle(x); });
		}
		return null;
	}
}
