/*
 * Checks the main menu's stage view, cat detail, status header, dictionary, stage select and song
 * select for a newly named player. Each test starts a Server and reaches the menu with ToMenu,
 * seeding data through WebAPI once logged in. It then drives the menu with Play and compares the
 * printed screen text. Receive and the direct WebAPI calls apply their responses to gv, which the
 * menu reads on its next screen.
 */
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using static Zalriro.Tests.PlayerTests;
using static Zalriro.Tests.Support;
using Object = UnityEngine.Object;

namespace Zalriro.Tests {
	// The main menu's screens, through the player's scene table and commands, for a new player.
	public class MainMenuTests {
		/// <summary>
		/// Both are statics shared by all tests: debug off keeps the debug menu out, and English
		/// boots to the title without the caution scene.
		/// </summary>
		public MainMenuTests() {
			Debug.isDebugBuild = false;
			Application.systemLanguage = SystemLanguage.English;
		}

		// Enters the stand-in server's reward codes and receives the gifts, as the gift box does.
		static void Receive(params string[] codes) {
			// Each code adds a gift; every gift in the list is then received in one call, and the
			// response is applied to gv.
			Codes(codes);
			gv.Instance.applyReceiveGift(Support.Await(WebAPI.receiveGift(gv.Instance.UserGiftList.Select(x => x.Id).ToArray())));
		}

		static string Sprite(string name) { return GameObject.Find(name).GetComponent<Image>().sprite.name; }

		[Fact]
		public void TheArrowsGoThroughTheReleasedStages() {
			using (new Server("--tutorial-step", "0", "--beat-level", "9")) {
				ToMenu("menu", () => Upload(false, 100, 0, 45));
				string normal = Play("screen");
				Assert.Contains("text Lock: Lock\ntext Name: しろねこ\ntext Lock: Lock\ntext Name: くろねこ\ntext Name: ?\ntext Name: ?\ntext Lock: Lock\ntext Name: みけねこ\n"
					+ "text BeatLevel: び〜とレベル MAX\ntext BeatGaugeText: 5.00%\ntext StageName: ねこのひろば\n", normal);
				Assert.DoesNotContain("LimitTimeText", normal);
				Assert.Equal("Assets/ST001/ST0010001/Background", Sprite("Background"));
				// Two right taps reach the second stage, the only one of these screens to show a
				// time limit, 13 or 14 days depending on the time of day.
				string limited = Play("tap RightButton", "wait 1", "tap RightButton", "screen");
				Assert.Matches("text LimitTimeText: のこり / 1[34]日\n", limited);
				Assert.Contains("text BeatLevel: び〜とレベル 9\ntext BeatGaugeText: 0.00%\ntext StageName: ねこのおまつり\n", limited);
				Assert.Equal("Assets/ST001/ST0010002/Background", Sprite("Background"));
				Assert.Contains("text StageName: ねこのひろば", Play("tap LeftButton", "wait 1", "screen"));
				// Two met cats leave at a stage change; a change back once the first has walked off, the second still leaving,
				// turns the view all the same, and both cats come back.
				gv.Instance.applyMissionResult(Support.Await(WebAPI.uploadMissionResult("MC0010001", "ST0010001", 100, 0, 0, 0, 0, 0, 0, 0, 0, 0,
					new[] { "CT0010001", "CT0010002" }, new[] { 1, 1 }, true, false)));
				Play("tap RightButton", "wait 4", "tap LeftButton");
				var cats = Object.FindObjectsOfType(typeof(CatController)).Cast<CatController>().ToList();
				GameTests.Until(() => cats.Any(x => !x.gameObject.activeSelf));
				Assert.Contains(cats, x => x.Leaving);
				Assert.Contains("text BeatGaugeText: 0.00%\ntext StageName: ねこのおまつり\n", Play("tap RightButton", "screen"));
				Play("wait 4");
				// Both cats are back, and none is doubled.
				Assert.Equal(2, Object.FindObjectsOfType(typeof(CatController)).Length);
			}
		}

		[Fact]
		public void AMenuCatTappedShowsItsDetail() {
			using (new Server("--tutorial-step", "0")) {
				// The NEWCAT gift leaves exactly one cat on the menu, so Single holds.
				ToMenu("menu", () => Receive("NEWCAT"));
				Engine.Run(2);
				var cat = Object.FindObjectsOfType(typeof(CatController)).Cast<CatController>().Single();
				// After 2 s the cat stands within 0.1 units of a wait point, where it can be
				// clicked.
				Assert.Contains(GameObject.Find("CatWaitPointParent").transform.Cast<Transform>(), p => Vector2.Distance(p.position, cat.transform.position) < 0.1f);
				Vector3 at = Camera.main.WorldToScreenPoint(cat.transform.position);
				// Invariant formatting writes the coordinates with a dot as the decimal point in
				// any culture.
				string detail = Play(FormattableString.Invariant($"click {at.x} {at.y}"), "screen");
				Assert.Contains("text Name: しろねこ\ntext Description: ひなたぼっこが好きな白いねこ。\ntext Count: 出会った数 : 1\n", detail);
				Assert.Equal("CatDetail/RareObjs1", Sprite("RarityImage"));
				var body = GameObject.Find("CatDetail").GetComponentInChildren<Script_SpriteStudio_Root>();
				int before = body.AnimationIndex;
				// Held now, since GameObject.Find returns only active objects and the popup is
				// hidden after Back.
				var popup = GameObject.Find("CatDetail");
				Play("tap ChangeAnimationButton");
				Assert.NotEqual(before, body.AnimationIndex);
				Assert.DoesNotContain("Description", Play("tap BackButton", "screen"));
				// After more rounds of cats, by going to the next stage and back, a tap opens the detail once.
				Play("tap RightButton", "wait 1", "tap LeftButton", "wait 4");
				cat = Object.FindObjectsOfType(typeof(CatController)).Cast<CatController>().Single();
				at = Camera.main.WorldToScreenPoint(cat.transform.position);
				int opened = 0;
				// Counting enable events shows that one click opens the detail once, after cats
				// have come and gone.
				popup.OnEnableAsObservable().Subscribe(_ => opened++);
				Play(FormattableString.Invariant($"click {at.x} {at.y}"));
				Assert.Equal(1, opened);
			}
		}

		[Fact]
		public void TheStatusHeaderFollowsTheFoodAndOpensTheShopAndTheNotice() {
			using (new Server("--tutorial-step", "0")) {
				// The player starts with 5 food and 0 limited food; the two codes add 5 and 3.
				Assert.Contains("text UserName: Mio\ntext CatFood: 5個\ntext LimitCatFood: 0個\n", ToMenu("menu"));
				Receive("NEKOBEAT", "EVENTFOOD");
				Assert.Contains("text CatFood: 10個\ntext LimitCatFood: 3個\n", Play("screen"));
				Assert.Contains("dialog 限定きゃっとふ〜ど: イベント期間限定", Play("tap LimitCatFoodButton", "screen"));
				Assert.Contains("button Food1Button", Play("tap OK", "wait 1", "tap CatFoodButton", "screen"));
			}
		}

		[Fact]
		public void TheDictionaryAndTheStageSelectOpenAndGoBack() {
			using (new Server("--tutorial-step", "0")) {
				ToMenu("menu");
				Assert.Contains("text LimitCatFood: 0個\nbutton BackButton\nbutton CatFoodButton", Play("tap DictionaryButton", "screen"));
				string select = Play("tap BackButton", "tap StageSelectButton", "wait 1", "screen");
				Assert.Contains("text Lock: Lock\ntext Name: しろねこ\ntext Lock: Lock\ntext Name: くろねこ\ntext Lock: Lock\ntext Name: みけねこ\ntext New: NEW\n"
					+ "text StageName: ねこのひろば\ntext BeatLevel: び〜とレベル 1\ntext BeatGaugeText: 0.00%\n", select);
				Assert.Contains("button MusicSelectButton", Play("tap BackButton", "screen"));
			}
		}

		[Fact]
		public void MusicSelectShowsTheSongAndKeepsTheBaitsWhileTheyLast() {
			using (new Server("--tutorial-step", "0")) {
				ToMenu("menu");
				// Next then Prev comes back to the first song, whose Easy cost is 5.
				Assert.Matches("text EasyNeedStamina: x 5\n(.*\n)*text MusicName: ねこのマーチ\ntext ArtistName: Zalriro\ntext Stamina: x20\ntext UserName: Mio\n",
					Play("tap MusicSelectButton", "wait 1", "tap NextButton", "tap PrevButton", "screen"));
				// With no ranking posted yet, the ranking button gives an error dialog.
				Assert.Contains("dialog エラー: ランキングが登録されていません [OK]", Play("tap RankingButton", "wait 1", "screen"));
				Assert.Contains("button Food1Button", Play("tap OK", "wait 1", "tap BackButton", "tap ToShopButton", "screen"));
				Play("tap BackButton");
				Upload(false, 100, 0);
				Upload(false, 100, 1);
				gv.Instance.buyBait(Support.Await(WebAPI.buyBait("RT0010001")));
				// After two uploads and a bait purchase, all three difficulties list their stamina
				// costs: 5, 7 and 10.
				Assert.Contains("text EasyNeedStamina: x 5\ntext NormalNeedStamina: x 7\ntext HardNeedStamina: x 10\n", Play("tap MusicSelectButton", "wait 1", "screen"));
				// Counts the lit level sprites in each difficulty's gauge: 1, 4 and 7.
				Assert.Equal(new[] { 1, 4, 7 }, new[] { "Easy", "Normal", "Hard" }.Select(x => GameObject.Find(x + "LevelGauge").GetComponentsInChildren<Image>().Count(i => i.sprite.name == "MusicSelect/LevelOn")));
				Assert.Contains("text Purchase: Catmint\ntext Great_Feather_Toy: FeatherToy\n",
					Play("tap FoodSelectButton", "tap PurchaseBait", "tap BackButton", "tap FeatherToySelectButton", "tap EventBait", "tap BackButton", "screen"));
				gv.Instance.buyBait(Support.Await(WebAPI.buyBait("RT0010002")));
				// After the second bait purchase, the feather toy slot shows None.
				Assert.Contains("text Purchase: Catmint\ntext None: FeatherToy\n", Play("screen"));
			}
		}
	}
}
