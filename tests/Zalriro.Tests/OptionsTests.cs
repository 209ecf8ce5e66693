/*
 * Checks the options screens (calibration, help, picture book, code entry, invite, credits and
 * contact) and the menu's campaign and first-commercial dialogs. Menu and ToMenu bring a new
 * player to the main menu, and Play then issues commands and returns what they print, which the
 * tests compare as text. PlayerPrefs and GameSettings' calibration offset outlast a test, so the
 * calibration test ends by returning the offset to 0.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

using static Zalriro.Tests.PlayerTests;
using static Zalriro.Tests.Support;

namespace Zalriro.Tests {
	// The options screens and the main menu's dialogs, through the player's scene table and commands.
	public class OptionsTests {
		/// <summary>
		/// These are statics shared by all tests: debug off and English make the boot go straight
		/// to the title.
		/// </summary>
		public OptionsTests() {
			Debug.isDebugBuild = false;
			Application.systemLanguage = SystemLanguage.English;
		}

		// The main menu, its first dialog closed, then the commands.
		static string Menu(params string[] commands) {
			ToMenu("options");
			return Play(commands);
		}

		[Fact]
		public void CalibrationStepsByOneAndTheTimingTestSetsItFromTheKeyPresses() {
			using (new Server("--tutorial-step", "0")) {
				// The offset starts at 0 and each arrow steps it by 1; the value is kept in
				// PlayerPrefs.
				Assert.Contains("text CalibrationText: 0\n", Menu("tap OptionsButton", "tap SettingsButton", "wait 1", "screen"));
				Assert.Contains("text CalibrationText: 1\n", Play("tap CalibrationRightButton", "screen"));
				Assert.Contains("text CalibrationText: -1\n", Play("tap CalibrationLeftButton", "tap CalibrationLeftButton", "screen"));
				Assert.Equal(-1, PlayerPrefs.GetInt("Settings_Calibration_Time"));
				// Each command runs a frame of its own: the presses come at 2.05, 4.08 and 6.12 s of the song, 0.08 s late on average.
				Play("tap CalibrationTestButton", "wait 2", "key Z", "wait 2", "key Z");
				Assert.True(GameObject.Find("CalibrationTestBGM").GetComponent<AudioSource>().isPlaying);
				// The mean lateness, (0.05 + 0.08 + 0.12) / 3 ≈ 0.083 s, shows as 8, in
				// hundredths.
				Assert.Contains("text CalibrationText: 8\n", Play("wait 2", "key Z", "wait 5", "screen"));
				// Presses about 0.13 s before the marks at 2 and 4 s give a negative offset.
				Assert.Contains("text CalibrationText: -13\n", Play("tap CalibrationTestButton", "wait 1.8", "key Z", "wait 2", "key Z", "wait 7", "screen"));
				// Back to 0: GameSettings keeps the offset in a static for the songs of other tests.
				Play(Enumerable.Repeat("tap CalibrationRightButton", 13).ToArray());
			}
		}

		[Fact]
		public void AHelpEntryOpensItsCaptionAndMessage() {
			using (new Server("--tutorial-step", "0")) {
				Assert.Contains("dialog あそびかた: 流れてくる音符にあわせて / タップしてね [OK]", Menu("tap OptionsButton", "tap HelpButton", "wait 1", "tap あそびかた", "wait 1", "screen"));
			}
		}

		[Fact]
		public void ThePictureBookTurnsItsPagesAndGoesBackFromTheLast() {
			using (new Server("--tutorial-step", "0")) {
				string first = Menu("tap OptionsButton", "tap HelpButton", "wait 1", "tap TutorialButton", "wait 1", "screen");
				Assert.Contains("text Title: 音符にあわせてタップ\n", first);
				Assert.Contains("\nbutton NextButton\nbutton CatFoodButton", first);
				// Two Next taps reach the last page, which drops Next for Back, while the middle
				// page has both Prev and Next.
				string last = Play("tap NextButton", "tap NextButton", "screen");
				Assert.Contains("text Title: またたびでねこをよぼう\n", last);
				Assert.Contains("\nbutton BackButton\nbutton PrevButton\nbutton CatFoodButton", last);
				Assert.Contains("\nbutton PrevButton\nbutton NextButton\nbutton CatFoodButton", Play("tap PrevButton", "screen"));
				Assert.Contains("button OptionsButton", Play("tap NextButton", "tap BackButton", "wait 1", "screen"));
			}
		}

		[Fact]
		public void ACatalogueCodeGivesItsGiftOnceAndAnEmptyFieldIsRefused() {
			using (new Server("--tutorial-step", "0")) {
				// The empty field is sent as a code and refused as invalid.
				Assert.Contains("dialog エラー: 無効なコードです [OK]", Menu("tap OptionsButton", "tap InputCode", "wait 1", "tap SendCodeButton", "wait 1", "screen"));
				Assert.Contains("input CodeField: ここにコードを入れてね\ndialog コードにゅうりょく: コード入力かんりょう / ギフトをチェックしてね [OK]",
					Play("tap OK", "wait 1", "type CodeField nekobeat", "tap SendCodeButton", "wait 1", "screen"));
				Assert.Contains(gv.Instance.UserGiftList, x => x.Reason == "シリアルコード" && x.Name == "きゃっとふ〜ど" && x.Count == 5);
				// The lowercase code was accepted, so the uppercase one counts as the same code
				// and is refused as used.
				Assert.Contains("dialog エラー: 既に使用されているシリアルコードです [OK]", Play("tap OK", "wait 1", "type CodeField NEKOBEAT", "tap SendCodeButton", "wait 1", "screen"));
			}
		}

		[Fact]
		public void TheLineInviteSendsTheCodeAndTheInviterSeesItsRewardAtTheNextLogin() {
			using (new Server("--tutorial-step", "0")) {
				ToMenu("inviter");
				// Kept because ToMenu for the invitee switches the device identifier.
				string inviter = SystemInfo.deviceUniqueIdentifier;
				// The message is percent-encoded in the opened URL; decoding it lets it be
				// compared as text.
				string line = Uri.UnescapeDataString(Play("tap OptionsButton", "tap LINEInviteButton", "wait 1", "tap LINEInviteButton"));
				Assert.Contains("OpenURL: http://line.me/R/msg/text/?招待コード：\nINV000001\n\niOSをお使いの方はこちら↓\n" + GameConfig.Invite_Url_IOS
					+ "\n\nAndroid端末をお使いの方はこちら↓\n" + GameConfig.Invite_Url_Android + "\n", line);
				ToMenu("invitee");
				Assert.Contains("dialog コードにゅうりょく", Play("tap OptionsButton", "tap InputCode", "wait 1", "type CodeField INV000001", "tap SendCodeButton", "wait 1", "screen"));
				// Booting as the inviter again logs that player in, where the invite reward window
				// and gift are waiting.
				SystemInfo.deviceUniqueIdentifier = inviter;
				Boot();
				Launch();
				Assert.True(GameObject.Find("InviteReward").activeInHierarchy);
				Assert.Contains(gv.Instance.UserGiftList, x => x.Reason == "招待報酬");
				Assert.Contains("button OptionsButton", Play("tap OK", "wait 1", "tap BackButton", "screen"));
			}
		}

		[Fact]
		public void CreditTransactionsAndContactOpenFromTheOptions() {
			using (new Server("--tutorial-step", "0")) {
				Assert.Contains("dialog クレジット: ねこび〜と♪ / Music : Zalriro / Program : Velrono [OK]", Menu("tap OptionsButton", "tap CreditButton", "wait 1", "screen"));
				Play("tap OK", "wait 1", "tap SCTButton");
				Assert.True(GameObject.Find("Specified_Commercial_Transaction").activeInHierarchy);
				string mail = Uri.UnescapeDataString(Play("tap BackButton", "tap ContactButton"));
				// The contact mail carries the player's id, name, device model, OS, app version
				// and language.
				Assert.Contains("OpenURL: mailto:support@mail.example?subject=ねこび〜と に関する問い合わせ&body=\n\n\n\n---------以下の内容は消去せずに送信してください---------\nID : 1\nName : Mio\nDevice : "
					+ SystemInfo.deviceModel + "\nOS : " + SystemInfo.operatingSystem + "\nVer : " + GameConfig.Version + "\nLanguage : English\n", mail);
			}
		}

		[Fact]
		public void TheReviewCampaignAfterThreePlaysThanksAYesWithAGiftAndTakesANo() {
			using (new Server("--tutorial-step", "0")) {
				// Three results uploaded before naming make the campaign dialog open on the menu.
				ToMenu("reviewer", () => { Upload(false, 0); Upload(false, 0); Upload(false, 0); });
				Assert.Contains("お手数だけどもう一度書いてみてね [Yes No]", Play("screen"));
				string yes = Play("tap Yes", "wait 2", "screen");
				// Yes opens the configured URL and sends a gift of 50.
				Assert.Contains("OpenURL: " + GameConfig.Review_Url, yes);
				Assert.Contains("dialog レビューキャンペーン: レビューを書いてくれたお礼を送ったよ / ギフトをチェックしてね [OK]", yes);
				Assert.Contains(gv.Instance.UserGiftList, x => x.Reason == "レビューキャンペーン" && x.Name == "プレミアムまたたび" && x.Count == 50);
				// A second player, on another device, declines.
				ToMenu("declines", () => { Upload(false, 0); Upload(false, 0); Upload(false, 0); });
				Assert.DoesNotContain("dialog", Play("tap No", "wait 2", "screen"));
				Assert.DoesNotContain(gv.Instance.UserGiftList, x => x.Reason == "レビューキャンペーン");
				// After No, the login response no longer asks for the popup.
				Assert.False(Support.Await(WebAPI.login("")).IsShowReviewPopup);
			}
		}

		[Fact]
		public void TheFirstCommercialIsShownOnceAndNotAgainToday() {
			using (new Server("--tutorial-step", "0")) {
				Assert.Contains("dialog ラウンドワンコラボイベント: ラウンドワンコラボイベント開催中！", ToMenu("options"));
				// Once shown, the commercial leaves a PlayerPrefs key built from today's date and
				// its number.
				Assert.True(PlayerPrefs.HasKey("IsNotDisplayCommercialToday_" + gv.Instance.Now.ToString("d") + "_1"));
				SceneCoordinator.Instance.toTitleMenu();
				// Back at the title, a new launch reaches the menu with no dialog on the same day.
				string again = Launch();
				Assert.Contains("scene MainMenu", again);
				Assert.DoesNotContain("dialog", again);
				Assert.False(PlayerPrefs.HasKey("IsDisplayCommercialAfterLogin_1"));
			}
		}
	}
}
