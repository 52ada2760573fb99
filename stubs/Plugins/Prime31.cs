// Stand-in for the Prime31 in-app billing plugin: no products, and every purchase answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class IAPProduct
	{
		public string productId;
		public string title;
		public string price;
	}

	public static class IAP
	{
		public static void init(string androidPublicKey)
		{
			Debug.Log("IAP.init (billing stand-in)");
		}

		public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
		{
			// Answers at once, empty; the real plugin answers later with store products.
			completionHandler(new List<IAPProduct>());
		}

		public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
		{
			completionHandler(false, "billing unavailable");
		}
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(obj);
		}
	}
}
