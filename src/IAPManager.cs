using System;
using System.Collections.Generic;
using Services;

public class IAPProduct
{
	public eIAP id;
	public string formattedPrice;
}

/// <summary>
/// In-app purchases through the store: product prices, buying, restoring, and granting what was paid.
/// </summary>
public class IAPManager
{
	// Null until the store has answered.
	List<IAPProduct> products;

	public IAPManager()
	{
		List<string> ids = new List<string>();
		foreach (eIAP p in Enum.GetValues(typeof(eIAP)))
			ids.Add(p.ToString());
		Store.RequestProducts(ids, OnProducts);
	}

	void OnProducts(Dictionary<string, string> prices)
	{
		List<IAPProduct> list = new List<IAPProduct>();
		foreach (KeyValuePair<string, string> kv in prices)
			list.Add(new IAPProduct { id = (eIAP)Enum.Parse(typeof(eIAP), kv.Key), formattedPrice = kv.Value });
		products = list;
	}

	public List<IAPProduct> GetIAPProducts()
	{
		return products;
	}

	public IAPProduct GetIAPProduct(eIAP id)
	{
		return products == null ? null : products.Find(p => p.id == id);
	}

	/// <summary>
	/// Grants the product once the store reports it paid; a refusal changes nothing.
	/// </summary>
	public void PurchaseProduct(eIAP id)
	{
		Store.Purchase(id.ToString(), ok =>
		{
			if (!ok)
				return;
			Grant(id);
			Dictionary<string, string> pars = new Dictionary<string, string>();
			pars.Add("Product", id.ToString());
			PluginManager.analytics.TrackEvent(eEvent.IAPBought, pars);
			Saved();
		});
	}

	/// <summary>
	/// Grants the one-time (_NC) products the store says are owned.
	/// </summary>
	public void RestorePurchase()
	{
		Store.Restore(ids =>
		{
			eIAP p;
			foreach (string id in ids)
			{
				if (id.EndsWith("_NC") && Enum.TryParse(id, out p))
					Grant(p);
			}
			Saved();
		});
	}

	void Grant(eIAP id)
	{
		switch (id)
		{
			case eIAP.NoAds_NC: User.HasNoAdsIAP = true; break;
			case eIAP.DoubleCash_NC: User.HasDoubleCashIAP = true; break;
			case eIAP.Premium_NC: User.HasPremiumIAP = true; break;
			// IapPackN_C is the shop's pack slot N + 1 (slot 0 is the video pack).
			default: User.EarnCash(ShopGUI.iapPackValues[id - eIAP.IapPack0_C + 1]); break;
		}
	}

	void Saved()
	{
		User.SaveData();

		// An open shop shows the new state at once.
		if (GUI2D.Instance == null)
			return;
		ShopGUI shop = GUI2D.Instance.guis[(int)GUI2D.eID.shop] as ShopGUI;
		if (shop != null && shop.gameObject.activeSelf)
			shop.RefreshGUI();
	}
}
