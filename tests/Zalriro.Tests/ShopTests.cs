/*
 * Exercises the main menu's shops, gift box, ticket offerwall and stamina gauge end to end. Each
 * test starts a Server process with its options and reaches the menu with ToMenu. It then drives
 * taps and waits through Play and asserts on the text dump Play returns and on game state. Count
 * turns that dump into a number of matching rows, so a test can check how many list entries a
 * screen shows. Disposing the Server at the end of each using block kills its process.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

using static Zalriro.Tests.PlayerTests;
using static Zalriro.Tests.Support;

namespace Zalriro.Tests {
	// The shops, the gift box, the ticket draw and the stamina gauge of the main menu, through the player.
	public class ShopTests {
		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts as a non-debug build
		/// with an English system language.
		/// </summary>
		public ShopTests() {
			Debug.isDebugBuild = false;
			Application.systemLanguage = SystemLanguage.English;
		}

		/// <summary>
		/// The line is a regular expression, not literal text, anchored to a whole line by
		/// Multiline. So "button Receive" never matches "button AllReceive", while "button
		/// (Receive|AllReceive)" counts both.
		/// </summary>
		static int Count(string screen, string line) { return Regex.Matches(screen, "^" + line + "$", RegexOptions.Multiline).Count; }

		[Fact]
		public void BuyingABaitSpendsTheRowsPriceAndTooLittleFoodShowsTheServersError() {
			using (new Server("--tutorial-step", "0")) {
				ToMenu("shop-test");
				string shop = Play("tap ShopSelectButton", "tap ItemShopButton", "wait 1", "screen");
				Assert.Equal(4, Count(shop, "button ItemShopNode"));
				Assert.Contains("text NameText: プレミアムまたたび\ntext CatchText: ねこが出てくる数がウルトラアップ！\ntext CountText: 10個セット\ntext PriceText: 3個\n", shop);
				// Food goes from 5 to 2: the row's price of 3 is taken, and the bait count becomes
				// the row's set size of 10.
				string bought = Play("tap プレミアムまたたび", "tap Yes", "wait 1", "screen");
				Assert.Contains("text CatFood: 2個", bought);
				Assert.Contains("dialog あいてむ交換: <color=yellow>きゃっとふ〜ど3個</color> / を / <color=yellow>プレミアムまたたび</color> / に交換したよ", bought);
				Assert.Equal(10, gv.Instance.UserBaites[gv.BaitType.Purchase]);
				// With only 2 food left, the next purchase is refused and the dialog shows the
				// server's message.
				Assert.Contains("dialog エラー: きゃっとふ～どが不足しています [OK]", Play("tap OK", "wait 1", "tap スゴイねこじゃらし", "tap Yes", "wait 1", "screen"));
			}
		}

		[Fact]
		public void TheFoodShopFailsUnpaidAndAddsTheFoodThatAPaidPurchaseBrings() {
			using (new Server("--tutorial-step", "0")) {
				ToMenu("shop-test");
				// Without StandInStore.PayNext the store purchase fails, so food stays at 5 and
				// LimitCatFood at 0.
				Assert.Contains("text CatFood: 5個\ntext LimitCatFood: 0個\ndialog エラー: 購入に失敗しました。 [OK]",
					Play("tap CatFoodButton", "tap Food1Button", "wait 0.1", "screen"));
				// PayNext lets the following purchase succeed, and food goes from 5 to 10.
				StandInStore.PayNext = true;
				string paid = Play("tap OK", "wait 1", "tap Food2Button", "wait 0.1", "screen");
				Assert.Contains("text CatFood: 10個", paid);
				Assert.Contains("dialog 確認: きゃっとふ〜どを購入しました。 /  / 5こ -> 10こ [OK]", paid);
			}
		}

		[Fact]
		public void TheTicketShowsTheOfferwallAndDrawsOneItemPerEarnedTicket() {
			// With --exam the ticket button only shows the not-ready dialog and no offerwall
			// placement is made.
			using (new Server("--tutorial-step", "0", "--exam")) {
				ToMenu("shop-test");
				Assert.Contains("dialog 確認: 準備中です！ [OK]", Play("tap PickUpTikect", "wait 1", "screen"));
				Assert.Null(MenuController.Instance.OfferwallPlacement);
			}
			using (new Server("--tutorial-step", "0")) {
				ToMenu("shop-test");
				int shown = 0, balance = -1;
				// The handler is removed right after the tap, so shown counts only this one tap's
				// content and must be exactly 1.
				Action<TJPlacement> count = _ => shown++;
				TJPlacement.OnContentShow += count;
				Assert.DoesNotContain("loading", Play("tap PickUpTikect", "tap Yes", "wait 1", "screen"));
				TJPlacement.OnContentShow -= count;
				Assert.Equal(1, shown);
				// FailNext makes the next placement fail; the free-food button must still clear
				// its loading overlay.
				TJPlacement.FailNext = true;
				Assert.DoesNotContain("loading", Play("tap CatFoodButton", "tap FoodFreeButton", "tap Yes", "wait 1", "screen"));
				// Earning 3 tickets shows no dialog within 1.5 seconds but shows one after another
				// second. The tickets become gifts whose counts sum to 3, and the currency balance
				// read back is 0.
				Tapjoy.EarnCurrency("ticket", 3);
				Assert.DoesNotContain("dialog", Play("wait 1.5", "screen"));
				Assert.Contains("dialog ひろってきたもの: <color=red><size=40>ねこびチケット3枚ゲット!!</size></color>", Play("wait 1", "screen"));
				Assert.Equal(3, gv.Instance.UserGiftList.Sum(x => x.Count));
				Action<string, int> read = (_, b) => balance = b;
				Tapjoy.OnGetCurrencyBalanceResponse += read;
				Tapjoy.GetCurrencyBalance();
				Tapjoy.OnGetCurrencyBalanceResponse -= read;
				Assert.Equal(0, balance);
			}
		}

		[Fact]
		public void TheGiftBoxReceivesOneOrAllRebuildsItsListAndReportsExpiredGifts() {
			using (new Server("--tutorial-step", "0")) {
				ToMenu("shop-test");
				// Opened empty first, the box takes all once gifts come.
				Play("tap GiftButton", "wait 1", "tap BackButton");
				// Two codes give two gift rows, one of them a single cat with the serial-code
				// reason.
				Codes("NEWCAT", "NEKOBEAT");
				string box = Play("tap GiftButton", "wait 1", "screen");
				Assert.True(GameObject.Find("AllReceive").GetComponent<Button>().interactable);
				Assert.Contains("text Name: ねこ×1\ntext Reason: シリアルコード\n", box);
				Assert.Equal(2, Count(box, "button Receive"));
				// Receiving one row leaves one Receive button and adds cat CT0010001 with a count
				// of 1.
				string one = Play("tap Receive", "tap Yes", "wait 1", "screen");
				Assert.Contains("dialog ギフトうけとり: ギフトをうけとったよ。", one);
				Assert.Equal(1, Count(Play("tap OK", "wait 1", "screen"), "button Receive"));
				Assert.Equal(1, gv.Instance.UserCats["CT0010001"]);
				// A gift that comes while the box is closed shows when it opens, and a second login does not double the list.
				Play("tap BackButton");
				Codes("EVENTFOOD");
				Assert.Equal(2, Count(Play("tap GiftButton", "wait 1", "screen"), "button Receive"));
				SceneCoordinator.Instance.toTitleMenu();
				Launch();
				Assert.Equal(2, Count(Play("tap GiftButton", "wait 1", "screen"), "button Receive"));
				// Receiving all brings food to 10 and LimitCatFood to 3 and leaves no receive
				// buttons.
				string all = Play("tap AllReceive", "tap Yes", "wait 1", "screen");
				Assert.Contains("text CatFood: 10個\ntext LimitCatFood: 3個\n", all);
				Assert.Equal(0, Count(Play("tap OK", "wait 1", "screen"), "button (Receive|AllReceive)"));
				// Gifts from the gacha draw are left for 31 days of server clock, so receiving all
				// takes nothing, food stays at 10 and the expired-gift message shows.
				gv.Instance.drawGacha(Support.Await(WebAPI.drawGacha(2)));
				Later(31);
				string expired = Play("tap BackButton", "tap GiftButton", "wait 1", "tap AllReceive", "tap Yes", "wait 1", "screen");
				Assert.Contains("text CatFood: 10個", expired);
				Assert.Contains("dialog ギフトうけとり: 期限切れのギフトがうけとれなかったよ。", expired);
			}
		}

		[Fact]
		public void TheStaminaGaugeShowsThePointsAndTheTimeToTheNext() {
			using (new Server("--tutorial-step", "0")) {
				ToMenu("shop-test");
				// Stamina spent while the full gauge stays on the menu starts its countdown again.
				gv.Instance.challengeMission(Support.Await(WebAPI.challengeMission("MC0010001", 0, 0, 0, "ST0010001")));
				Assert.Matches("text TermTime: [0-9]{2}:[0-9]{2}\n", Play("wait 1", "screen"));
				// The server writes whole seconds: a login after the challenge anchors gv.Now at or past its LastRecoverTime.
				SceneCoordinator.Instance.toTitleMenu();
				Launch();
				// After a new login the countdown must read 04:50 to 05:00, which pins the
				// recovery interval near five minutes. Fifteen gauge images are not black.
				Assert.Matches("text TermTime: 0(4:5[0-9]|5:00)\n", Play("wait 1", "screen"));
				Assert.Equal(15, GameObject.Find("StaminaGauge").GetComponentsInChildren<Image>().Count(x => x.color != Color.black));
			}
		}
	}
}
