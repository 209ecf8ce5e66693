/*
 * Checks the event ranking, the event banner and details, the menu after the event and an event
 * song's result. Rivals posts scores under other device identifiers and then restores the player's
 * device and session. ToMenu runs it once logged in, so the rankings already hold the rivals.
 * Period builds the expected event period from today, and Later with Boot and Launch brings the
 * player to the menu after the event. Screens are compared as the text Play returns, and
 * GameTests' helpers drive the song.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Velrono.Unity.Utils;
using Xunit;

using static Zalriro.Tests.GameTests;
using static Zalriro.Tests.PlayerTests;
using static Zalriro.Tests.Support;
using Object = UnityEngine.Object;

namespace Zalriro.Tests {
	// The ranking and the event's screens, through the player's scene table and commands.
	public class RankingTests {
		public RankingTests() {
			Debug.isDebugBuild = false;
			Application.systemLanguage = SystemLanguage.English;
		}

		// Other players, each named and with one score on the event's song.
		static void Rivals(params int[] scores) {
			// Saved first, since each rival login replaces both.
			string device = SystemInfo.deviceUniqueIdentifier, session = gv.Instance.SessionId;
			for (int i = 0; i < scores.Length; i++) {
				SystemInfo.deviceUniqueIdentifier = "rival" + i;
				// A login from a new device identifier gives that rival its own session, under
				// which its name and score are posted.
				gv.Instance.SessionId = Support.Await(WebAPI.login("")).SessionId;
				Support.Await(WebAPI.editUserName("Rival" + i));
				Upload(true, scores[i]);
			}
			SystemInfo.deviceUniqueIdentifier = device;
			gv.Instance.SessionId = session;
		}

		static string Period() {
			// The period runs from midnight yesterday to midnight 14 days on; MM and dd pad the
			// month and day to two digits.
			DateTime start = DateTime.Today.AddDays(-1), end = DateTime.Today.AddDays(14);
			return $"text EventLimit: <color=lime>期間:</color>{start:MM}月{start:dd}日 00:00 〜 {end:MM}月{end:dd}日 00:00\n";
		}

		static string Banner(string path) { return GameObject.Find(path).GetComponent<Image>().sprite.name; }

		[Fact]
		public void TheRankingListsTheTopTenOrThePlayersRowsByTotalOrHighScore() {
			using (new Server("--tutorial-step", "0")) {
				ToMenu("ranking-test", () => {
					// Eleven rivals scoring 1,000 to 11,000 in steps of 1,000.
					Rivals(Enumerable.Range(1, 11).Select(x => x * 1000).ToArray());
					// The player's 4,500 ranks 8th, because seven rivals, 5,000 to 11,000, score
					// higher.
					Upload(true, 4500);
					// With the event play these make three plays, which brings the campaign
					// dialog.
					Upload(false, 300);
					Upload(false, 200);
				});
				// Three plays bring the review campaign's dialog first.
				string top = Play("tap No", "wait 1", "tap EventBannerButton", "wait 1", "tap EventRankings", "wait 1", "screen");
				Assert.Contains("text Crown1: 金のかんむり\ntext NameText: Rival10\ntext RankText: 1位\ntext ScoreText: 11,000てん\ntext Crown2: 銀のかんむり\ntext NameText: Rival9\n", top);
				Assert.Contains("text NameText: Mio\ntext RankText: 8位\ntext ScoreText: 4,500てん\n", top);
				Assert.Contains("text RankText: 10位\n", top);
				Assert.DoesNotContain("11位", top);
				// Only the player's row plays the MyRanking state.
				var marked = Object.FindObjectsOfType(typeof(Animator)).Cast<Animator>().Where(a => a.GetCurrentAnimatorStateInfo(0).IsName("MyRanking"));
				Assert.Equal(new[] { "8位" }, marked.Select(a => a.transform.parent.Find("RankText").GetComponent<Text>().text));
				var scroll = GameObject.Find("RankingScroll").GetComponent<ScrollRect>();
				// In ScrollRect's normalized position 1 is the top of the list; the player's view
				// below ends at 0, the bottom.
				Assert.Equal(1f, scroll.verticalNormalizedPosition);
				string mine = Play("tap MyButton", "wait 1", "screen");
				// Rival0's 1,000 is 12th, the last of twelve entries, and the list around the
				// player leaves out 2nd.
				Assert.Contains("text NameText: Rival0\ntext RankText: 12位\ntext ScoreText: 1,000てん\n", mine);
				Assert.DoesNotContain("RankText: 2位\n", mine);
				Assert.Equal(0f, scroll.verticalNormalizedPosition);
				string url = GameConfig.Game_Server_Url;
				// Nothing listens on port 1 of the loopback address, so each list button gives a
				// communication error until the URL is restored.
				GameConfig.Game_Server_Url = "http://127.0.0.1:1/api";
				Assert.Contains("dialog エラー: 通信エラー [OK]", Play("tap Top10Button", "wait 1", "screen"));
				Assert.Contains("dialog エラー: 通信エラー [OK]", Play("tap OK", "wait 1", "tap MyButton", "wait 1", "screen"));
				GameConfig.Game_Server_Url = url;
				Assert.Contains("text RankText: 1位\n", Play("tap OK", "wait 1", "tap Top10Button", "wait 1", "screen"));
				Assert.Contains("text RankText: 12位\n", Play("tap MyButton", "wait 1", "screen"));
				// The song's ranking puts the player's best non-event play, 300, first.
				Assert.Contains("text Crown1: 金のかんむり\ntext NameText: Mio\ntext RankText: 1位\ntext ScoreText: 300てん\n",
					Play("tap BackButton", "tap BackButton", "wait 1", "tap MusicSelectButton", "wait 1", "tap RankingButton", "wait 1", "screen"));
			}
		}

		[Fact]
		public void TheBannerOpensTheEventsDetailsAndTheirButtons() {
			using (new Server("--tutorial-step", "0")) {
				// One rival at 5,000 above the player's 3,000 puts the player 2nd.
				ToMenu("ranking-test", () => { Rivals(5000); Upload(true, 3000); });
				Assert.Equal("EventBanner/Start", Banner("MainMenu/EventBanner"));
				string details = Play("tap EventBannerButton", "wait 1", "screen");
				Assert.Contains(Period(), details);
				Assert.Contains("text EventScore: <color=lime>現在のイベントスコア:</color> / <color=yellow><size=40>3000</size></color>てん\ntext NowRanking: <color=lime>現在の順位:</color> / <size=40>2位</size>\n", details);
				// These details have no next reward line.
				Assert.DoesNotContain("NextReward", details);
				// Second, the player stands in the band of ranks 2 to 10 alone.
				Assert.Contains("text Name: ねこ\ntext Level: 1位\ntext Complete: 達成\ntext Name: きゃっとふ〜ど\ntext Level: 2位〜10位\n", Play("tap RewardDetails", "wait 1", "screen"));
				Assert.Contains("text CatName: みけねこ\n", Play("tap BackButton", "wait 1", "tap RewardPickup", "wait 1", "screen"));
				Assert.Contains("button ShopButton", Play("tap BackButton", "wait 1", "tap HowToPlay", "wait 1", "screen"));
				Assert.Contains("button ItemShopNode", Play("tap ShopButton", "wait 1", "screen"));
				string select = Play("tap BackButton", "wait 1", "tap BackButton", "wait 1", "tap ToEventButton", "wait 1", "screen");
				Assert.Contains("text EventRepertoire: Event\n", select);
				Assert.Contains("text MusicName: ねこのワルツ\n", select);
				Assert.Contains("button EventBannerButton", Play("tap BackButton", "wait 1", "tap BackButton", "wait 1", "screen"));
			}
		}

		[Fact]
		public void AfterTheEventTheMenuTellsTheRankOnceAndTheBannerEndsThenGoes() {
			using (new Server("--tutorial-step", "0")) {
				ToMenu("ranking-test", () => Upload(true, 2000));
				// Later(15) reaches a time past the event's end, 14 days from today.
				Later(15);
				Boot();
				// The rank reward dialog comes before the commercial one.
				Assert.Contains("dialog イベントランキング報酬: 第1位にランクインしました。 [OK]", Launch());
				Assert.Contains("dialog ラウンドワンコラボイベント", Play("tap OK", "wait 1", "screen"));
				Play("tap OK", "wait 1");
				Assert.Contains(gv.Instance.UserGiftList, x => x.Reason == "イベントランキング報酬" && x.CatId == "CT0010003");
				Assert.Equal("EventBanner/End", Banner("MainMenu/EventBanner"));
				Assert.DoesNotContain("button ToEventButton", Play("tap EventBannerButton", "wait 1", "screen"));
				Assert.Equal("EventBanner/End", Banner("Event/EventBanner"));
				// After Later(2), neither the reward dialog nor the banner remains.
				Later(2);
				Boot();
				string menu = Launch();
				Assert.DoesNotContain("イベントランキング報酬", menu);
				Assert.DoesNotContain("EventBannerButton", menu);
			}
		}

		// The event's song played through its details' join button; its result has no Round1 step, since
		// the stand-in device does not take part.
		[Fact]
		public void AfterPlayingTheEventSongTheDetailsAndTheRankingShowIt() {
			using (new Server("--tutorial-step", "0", "--event-type", "1", "--beat-level", "2")) {
				ToMenu("ranking-test");
				Play("tap EventBannerButton", "wait 1", "tap ToEventButton", "wait 1", "tap EasyButton");
				Answer("Yes");
				Until(() => Scene == "GameMain" && Music.IsPlaying);
				// Seven notes given as lane and time, two of them together at 10 s.
				foreach (var (lane, time) in new[] { (1, 2f), (0, 4f), (2, 6f), (1, 8f), (0, 10f), (2, 10f), (1, 12f) }) Hit(lane, time);
				LuckyChance("BackButtonLuckyChance");
				var captions = new List<string>();
				// Each dialog that opens before Back becomes usable is answered and its caption
				// kept; only the unlock dialog is expected.
				Until(() => {
					var box = UniqueComponent<MessageBox>.Instance;
					if (box.isActiveAndEnabled) {
						captions.Add(Answer("OK"));
						Until(() => !box.isActiveAndEnabled);
					}
					return GameObject.Find("Back").GetComponent<Button>().interactable;
				});
				Assert.Equal(new[] { "難度アンロック" }, captions);
				Assert.False(gv.Instance.IsParticipateRmc);
				string details = Play("tap Back", "wait 2", "tap EventBannerButton", "wait 1", "screen");
				Assert.Contains(Period(), details);
				// With these server options the details show a beat level of 2 and the reward for
				// the next level instead of a score.
				Assert.Contains("text EventScore: <color=lime>現在のび〜とれべる:</color> / <color=yellow><size=40>2</size></color>\ntext NextReward: つぎのレベルで<color=cyan>ねこ</color>をプレゼント！\n", details);
				Assert.Contains("text Complete: 達成\ntext Name: きゃっとふ〜ど\ntext Level: レベル2\ntext Name: ねこ\ntext Level: レベル3\n", Play("tap RewardDetails", "wait 1", "screen"));
				// The single play scores 84,000 and ranks first.
				Assert.Contains("text Crown1: 金のかんむり\ntext NameText: Mio\ntext RankText: 1位\ntext ScoreText: 84,000てん\n", Play("tap BackButton", "wait 1", "tap EventRankings", "wait 1", "screen"));
			}
		}
	}
}
