// Stand-in for the Tapjoy Unity SDK's Tapjoy (TapjoyUnity; the SDK and its servers are not available here).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TapjoyUnity
{
	// Tapjoy never connects here: no connect, currency or earned-currency event is ever raised. Calls
	// are recorded in sent.
	public static class Tapjoy
	{
		public static readonly List<string> sent = new List<string>();

		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;
		public static event Action<string, int> OnAwardCurrencyResponse;
		public static event Action<string> OnAwardCurrencyResponseFailure;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<string> OnSpendCurrencyResponseFailure;
		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure;
		public static event Action<string, int> OnEarnedCurrency;

		public static bool IsConnected { get { return false; } }

		public static void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId)
		{
			// Tapjoy passes campaignId on with the purchase; here it is not even recorded.
			Record("TrackPurchase " + productId + " " + currencyCode + " " + productPrice);
		}

		public static void SetUserLevel(int userLevel)
		{
			Record("SetUserLevel " + userLevel);
		}

		public static void ShowDefaultEarnedCurrencyAlert()
		{
			Record("ShowDefaultEarnedCurrencyAlert");
		}

		internal static void Record(string call)
		{
			sent.Add(call);
			Debug.Log("Tapjoy." + call + " (Tapjoy stand-in)");
		}
	}
}
