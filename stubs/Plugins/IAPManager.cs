// Stands in for the in-app purchase plugin: the store never loads its products and no purchase is ever paid.
using System;
using System.Collections.Generic;

public class IAPProduct
{
	public eIAP id;
	public string formattedPrice;
}

public class IAPManager
{
	public Action<eIAP> OnPurchaseSuccess;

	public List<IAPProduct> products = null;
	public List<eIAP> purchasesRequested = new List<eIAP>();
	public List<eIAP> consumedProducts = new List<eIAP>();

	public List<IAPProduct> GetIAPProducts()
	{
		return products;
	}

	public IAPProduct GetIAPProduct(eIAP iap)
	{
		if (products == null)
			return null;
		return products.Find(p => p.id == iap);
	}

	public void PurchaseProduct(eIAP iap)
	{
		purchasesRequested.Add(iap);
	}

	public void ConsumeProduct(eIAP iap)
	{
		consumedProducts.Add(iap);
	}
}
