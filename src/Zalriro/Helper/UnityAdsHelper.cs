/*
 * Initializes Unity Ads and shows plain or rewarded video ads. Both show methods first pass
 * canShowAd, which needs isReady for the zone and no ad already on screen, and return false
 * without showing otherwise. Rewarded results go to the caller's callback, or to a handler that
 * only logs when none is given.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Zalriro.Helper {
	public partial class UnityAdsHelper {
		public const string REWARDED_VIDEO_ZONE = "rewardedVideo";

		public static void initialize (string gameID) {
			Debug.Log ("[初期化] gameID:" + gameID);

			// The second argument is the test-mode flag, passed as false.
			Advertisement.Initialize (gameID, false);
		}

		// 動画広告が表示できれば true
		public static bool showSimpleAd () {
			if (!canShowAd ()) {
				return false;
			}

			Advertisement.Show();

			// true only means Show was called; the ad's outcome is not known yet.
			return true;
		}

		// リワード広告が表示できれば true
		public static bool showRewardedAd (Action<ShowResult> adCallbackhandler) {
			if (!canShowAd (REWARDED_VIDEO_ZONE)) {
				return false;
			}

			var options = new ShowOptions ();
			// With a null callback the logging handler is used, so a rewarded result is never left
			// without a handler.
			if (adCallbackhandler != null) {
				options.resultCallback = adCallbackhandler;
			} else {
				options.resultCallback = defaultAdCallbackhandler;
			}

			Advertisement.Show(REWARDED_VIDEO_ZONE, options);

			return true;
		}

		/// <summary>
		/// showSimpleAd calls this without a zone, so isReady receives null in that case.
		/// </summary>
		static bool canShowAd (string zone = null) {
			// 初期化されていないときは表示できず false を返す
			var isInit = isReady(zone);

			if (!isInit) {
				Debug.Log ("初期化していない");
				return false;
			}

			// 広告が表示中も表示できず false を返す
			if (Advertisement.isShowing) {
				Debug.Log ("既に表示している");
				return false;
			}

			return true;
		}

		static void defaultAdCallbackhandler (ShowResult result) {

			switch (result) {
			case ShowResult.Finished:
				Debug.Log ("Unity Adsの表示は最後まで広告を見てもらえました。");
				break;
			case ShowResult.Skipped:
				Debug.Log ("Unity Adsの表示はスキップされました。");
				break;
			case ShowResult.Failed:
				Debug.Log ("Unity Adsの表示に問題がありました。");
				break;
			}
		}
	}
}
