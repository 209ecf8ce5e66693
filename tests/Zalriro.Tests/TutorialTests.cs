/*
 * Plays a new player's guided tutorial through the scenes, starting the server at a chosen
 * tutorial step. Each test enters the game with Enter, taps named objects and waits with Until for
 * a scene name or message text. Executer and Shown look objects up by name on every call, so they
 * always see the current scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zalriro.Player;
using static Zalriro.Tests.GameTests;

namespace Zalriro.Tests {
	// The guided tutorial of a new player, through the player's scenes and the stand-in server.
	public class TutorialTests {
		/// <summary>
		/// GameObject.Find returns null for a missing or inactive object, so this throws unless the
		/// named object is active. Shown is false in that case instead.
		/// </summary>
		static TutorialExecuter Executer(string name) => GameObject.Find(name).GetComponent<TutorialExecuter>();
		static bool Shown(string name) => GameObject.Find(name) != null;

		[Fact]
		public void APhaseRunsItsStepsOnlyWhenTheProgressIsItsType() {
			// At step 2 the Tutorial executer ends at once and shows no tutorial objects; at step
			// 1 it runs its phase.
			using (new Server("--tutorial-step", "2")) {
				Enter("other");
				Assert.True(Executer("Tutorial").IsTutorialEnd.Value);
				Assert.False(Shown("TutorialObjects"));
			}
			using (new Server("--tutorial-step", "1")) {
				Enter("phase");
				var tutorial = Executer("Tutorial");
				Assert.Equal("ノーツがタップポイントにかさなったら\nタップしてね", Text("Message"));
				// Each tap on the click guard advances to the next message.
				Program.Do("tap Clickguard");
				Until(() => Text("Message") == "ゲージがたまると\nねこがあつまってくるよ");
				Assert.True(Shown("NewCatCutIn"));
				Program.Do("tap Clickguard");
				Until(() => tutorial.IsTutorialEnd.Value);
				Assert.False(Shown("TutorialObjects"));

				// On the result screen the second forced phase has ended by the time its message
				// shows, and the Back button is enabled before the last tap.
				Until(() => Scene == "GameResult" && Shown("Message"));
				Assert.True(Executer("ForceTutorialPhase2").IsTutorialEnd.Value);
				Assert.Equal("あつまったねこは\nなかまになるよ", Text("Message"));
				Program.Do("tap Clickguard");
				Until(() => Shown("TapPoint"));
				Assert.True(GameObject.Find("Back").GetComponent<Button>().interactable);
				Program.Do("tap TapPoint");
				Until(() => Scene == "MainMenu");
			}
		}

		[Fact]
		public void TheFirstSongGivesGreatsGaugeForEveryTapWithNoLuckyChanceOrRetry() {
			using (new Server("--tutorial-step", "1")) {
				Enter("rules");
				Hit(0, 2.0f);
				Hit(0, 3.3f);
				Hit(1, 3.4f);
				Hit(2, 4.45f);
				At(5.7f);
				// Four hits by 5.7 seconds must leave the gauge at 35.
				Assert.Equal(20 + 5 * 3, Data.Gauge);
				Until(() => Scene == "GameResult" && Shown("Message"));
				Answer("OK");
				Until(() => GameObject.Find("Back").GetComponent<Button>().interactable);
				Assert.False(Shown("Retry") || Shown("LuckyChanceWindow"));
			}
		}

		[Fact]
		public void SkippingLeavesTheLastPhaseForLaterAndGoesToTheMainMenu() {
			using (new Server("--tutorial-step", "1")) {
				Enter("skip");
				Engine.Run(1f);
				Program.Do("tap SkipButton");
				// Answer returns the dialog's title, which must be the confirmation.
				Assert.Equal("かくにん", Answer("Yes"));
				Until(() => Scene == "MainMenu");
				// Skipping records Main_3 as the progress and leaves food at 0.
				Assert.Equal((TutorialExecuter.Type.Main_3, 0), (gv.Instance.My.TutorialProgress, gv.Instance.My.UserCatFood));
			}
		}

		[Fact]
		public void TheLastPhaseReportsTheTutorialDoneAndReturnsToTheTitle() {
			using (new Server("--tutorial-step", "3")) {
				Enter("complete");
				Until(() => Scene == "GameResult" && Shown("Message"));
				Assert.True(Executer("ForceTutorialPhase1").IsTutorialEnd.Value);
				Program.Do("tap Clickguard");
				// Finishing the last phase leads to the title; touching it goes to the prologue
				// with the tutorial marked done and no engine errors.
				Until(() => Scene == "Title");
				Engine.Run(1f);
				Program.Do("tap TouchScreenButton");
				Until(() => Scene == "Prologue");
				Assert.True(gv.Instance.IsTutorialEnd());
				Assert.Empty(Engine.Errors);
			}
		}
	}
}
