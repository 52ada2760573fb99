// Stand-in for the Prime31 in-app billing plugin: no products, and every purchase answers unpaid unless a test sets IAP.TestAnswerPaid.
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
		// Only a test sets this; the game never does.
		public static bool TestAnswerPaid;

		public static void init(string androidPublicKey)
		{
			Debug.Log("IAP.init (billing stand-in)");
		}

		public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
		{
			completionHandler(new List<IAPProduct>());
		}

		// Paid data is what the shop splits: package name, product id, token, tab-separated.
		public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
		{
			if (TestAnswerPaid)
				completionHandler(true, "test\t" + productId + "\ttest");
			else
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
