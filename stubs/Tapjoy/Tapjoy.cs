// Stand-in for the Tapjoy SDK (TapjoyUnity.Tapjoy, TJPlacement; not available here): a placement's
// content is requested, becomes ready and is shown on the next frame, and is dismissed the frame
// after. Nothing is earned unless a test calls Tapjoy.EarnCurrency; a request fails only when a test
// sets TJPlacement.FailNext.
using System;
using UnityEngine.Events;

namespace TapjoyUnity {
	public static class Tapjoy {
		static int balance;
		static string currencyName = "";

		public static event Action<string, int> OnEarnedCurrency;
		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure;

		public static void EarnCurrency(string name, int amount) {
			currencyName = name;
			balance += amount;
			OnEarnedCurrency?.Invoke(name, amount);
		}

		public static void GetCurrencyBalance() {
			OnGetCurrencyBalanceResponse?.Invoke(currencyName, balance);
		}

		public static void SpendCurrency(int amount) {
			balance -= amount;
		}
	}

	public class TJPlacement {
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static bool FailNext;

		public static TJPlacement CreatePlacement(string name) {
			return new TJPlacement();
		}

		public void RequestContent() {
			bool fail = FailNext;
			FailNext = false;
			Later.Soon(() => {
				if (fail) {
					OnRequestFailure?.Invoke(this, "no content");
					return;
				}
				OnRequestSuccess?.Invoke(this);
				OnContentReady?.Invoke(this);
			});
		}

		public void ShowContent() {
			OnContentShow?.Invoke(this);
			Later.Soon(() => OnContentDismiss?.Invoke(this));
		}
	}
}
