// Stands in for the in-app purchase plugin: the store never loads its products and no purchase is ever paid.
using System;
using System.Collections.Generic;

public class IAPProduct
{
	public string formattedPrice;
}

public class IAPManager
{
	public Action<eIAP> OnPurchaseSuccess;

	public List<eIAP> purchasesRequested = new List<eIAP>();
	public List<eIAP> consumedProducts = new List<eIAP>();

	public List<IAPProduct> GetIAPProducts()
	{
		return null;
	}

	public IAPProduct GetIAPProduct(eIAP iap)
	{
		return null;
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
