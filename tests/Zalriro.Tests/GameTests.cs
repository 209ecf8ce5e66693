/*
 * Plays one chart through the game scenes by stepping the engine frame by frame and issuing input
 * commands against a running Server, then checks judgements, score, gauge, stamina, cats and scene
 * changes. Enter resets the engine, logs in through WebAPI and returns once the song plays. Until
 * bounds every wait by a frame count. At, Hit and PlayAll time their presses against
 * GameController's music time. Other test classes reuse these helpers and share the same static
 * engine and singletons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Velrono.Unity.Utils;
using Xunit;
using Zalriro.Player;

namespace Zalriro.Tests {
	// A song played from GameMain to GameResult through the player's scenes and the stand-in server.
	public class GameTests {
		internal static GameModel.GameData Data => UniqueComponent<GameModel>.Instance.Data;
		static MusicScore Easy => Resources.Load<MusicScore>("Assets/MC001/MC0010001/Easy");
		internal static string Scene => SceneManager.GetActiveScene().name;
		/// <summary>
		/// Null when no active object has that name, since the null-conditional stops before
		/// GetComponent.
		/// </summary>
		internal static string Text(string name) => GameObject.Find(name)?.GetComponent<Text>().text;

		// A player of this device, logged in, starting the song at the difficulty.
		internal static int Enter(string device, MusicScore.Difficulity difficulty = MusicScore.Difficulity.Easy) {
			// Reset comes first so scenes, singletons and errors of an earlier test don't carry
			// over; the scene order and loader are set before Build, so scene loads from then on
			// go through Scenes.Table.
			Engine.Reset();
			Support.NewDevice(device);
			Engine.BuildScenes = Scenes.Order;
			Engine.SceneLoader = name => Scenes.Table[name]();
			Engine.Build(() => PrefabFactory.unique("Prefabs/gv"));
			Helper.UnityAdsHelper.initialize(GameConfig.Unity_Ads_Game_Id);
			// Logs in through the web API, not through the title scenes; putting the session id on
			// gv makes later WebAPI calls act as this player.
			LoginResponse login = Support.Await(WebAPI.login(""));
			gv.Instance.login(login);
			gv.Instance.SessionId = login.SessionId;
			Engine.Run(0.2f);
			gv.Instance.CurrentMusicId = "MC0010001";
			gv.Instance.CurrentMusicDifficulity = difficulty;
			SceneCoordinator.Instance.toGame();
			Until(() => Music.IsPlaying);
			return login.MyData.Stamina;
		}

		internal static void Until(Func<bool> done, float seconds = 60) {
			// The budget is seconds × 60 frames, so 3600 for the default 60 s; done is checked
			// before each frame, so a condition that is already true costs no frame.
			for (int frames = (int)(seconds * 60); !done(); frames--) {
				Assert.True(frames > 0, "timed out");
				Engine.Frame();
			}
		}

		// Leaves the song by the pause menu and closes the main menu's notice, if it shows one.
		static void ToMainMenu() {
			Program.Do("tap PauseButton");
			Program.Do("tap MainMenuButton");
			Until(() => Scene == "MainMenu");
			Engine.Run(1.5f);
			if (UniqueComponent<MessageBox>.Instance.isActiveAndEnabled) Program.Do("tap OK");
			Engine.Run(1f);
		}

		// Waits for the dialog, lets it settle and taps its button; returns its caption.
		internal static string Answer(string button) {
			MessageBox box = null;
			// Assigning inside the lambda keeps the box that was waited for, so the caption is
			// read from it; Instance may be null until a box exists.
			Until(() => (box = UniqueComponent<MessageBox>.Instance) != null && box.isActiveAndEnabled);
			Engine.Run(0.5f);
			string caption = box.transform.Find("Caption").GetComponent<Text>().text;
			Program.Do("tap " + button);
			return caption;
		}

		// Waits for the result's lucky-chance window or its rank; once the window has opened, taps its button.
		internal static void LuckyChance(string button) {
			Until(() => GameObject.Find("LuckyChanceWindow") != null || GameObject.Find("RankSS") != null);
			Engine.Run(0.5f);
			if (GameObject.Find("LuckyChanceWindow") != null) PlayerTests.Play("tap " + button);
		}

		internal static void At(float time) { Until(() => GameController.Instance.MusicTime >= time); }

		/// <summary>
		/// All lanes go down in one frame and come up together at time + hold; with hold 0, At
		/// returns at once, so down and up land in the same frame.
		/// </summary>
		static void Hit(int[] lanes, float time, float hold = 0) {
			At(time);
			foreach (int lane in lanes) Program.Do("down TapPoint" + lane);
			At(time + hold);
			foreach (int lane in lanes) Program.Do("up TapPoint" + lane);
		}

		internal static void Hit(int lane, float time, float hold = 0) { Hit(new[] { lane }, time, hold); }

		// Every note of the chart hit at its time; a long note held to its end, a barrage tapped its count.
		static void PlayAll(IEnumerable<MusicNote> notes) {
			// Each press is held at least 0.05 s so its down and up fall in separate frames; a
			// barrage of Count taps is spread 0.1 s apart, so Count 3 at 15.0 s gives taps at
			// 15.0, 15.1 and 15.2 s.
			var events = notes.SelectMany(n => n.Type != MusicNote.NoteType.Barrage ? Press(n.Notes, n.Time, Math.Max(n.PressTime, 0.05f))
				: Enumerable.Range(0, n.Count).SelectMany(i => Press(n.Notes, n.Time + 0.1f * i, 0.05f)));
			// Sorting by time interleaves the releases of long notes with later presses; OrderBy
			// is stable, so commands with equal times keep their generated order.
			foreach (var (time, command) in events.OrderBy(e => e.Item1)) {
				At(time);
				Program.Do(command);
			}
		}

		static IEnumerable<(float, string)> Press(int[] lanes, float time, float hold) {
			return lanes.SelectMany(lane => new[] { (time, "down TapPoint" + lane), (time + hold, "up TapPoint" + lane) });
		}

		[Fact]
		public void ADifficultyButtonStartsTheSongAfterConfirmingOrRecoveringStamina() {
			using (new Server("--tutorial-step", "0")) {
				Enter("select");
				ToMainMenu();
				Program.Do("tap MusicSelectButton");
				Engine.Run(1f);
				Program.Do("tap EasyButton");
				Assert.Equal("かくにん", Answer("Yes"));
				Until(() => Scene == "GameMain" && Music.IsPlaying);
				Assert.Equal(10, gv.Instance.My.Stamina);
				// Two mission challenges made through the API use up stamina without playing, so
				// the next Easy start meets the shortage dialog instead of the confirmation.
				for (int i = 0; i < 2; i++) gv.Instance.challengeMission(Support.Await(WebAPI.challengeMission("MC0010001", 0, 0, 0, "ST0010001")));
				ToMainMenu();
				Program.Do("tap MusicSelectButton");
				Engine.Run(1f);
				Program.Do("tap EasyButton");
				Assert.Equal("スタミナ不足", Answer("Yes"));
				Until(() => Scene == "GameMain" && Music.IsPlaying);
				// Answering Yes to the shortage spends cat food; the stamina after that start is
				// 20 - 5 = 15, with 4 food left.
				Assert.Equal((20 - 5, 4), (gv.Instance.My.Stamina, gv.Instance.My.UserCatFood));
			}
		}

		[Fact]
		public void TapsOnTheirLaneAreJudgedByTheirDistanceFromTheNote() {
			using (new Server("--tutorial-step", "0")) {
				int stamina = Enter("judge");
				Assert.Equal(stamina - 5, gv.Instance.My.Stamina);
				Hit(0, 2.0f);
				Hit(0, 3.3f);
				Hit(1, 3.4f);
				Hit(2, 4.45f);
				At(5.7f);
				Assert.Equal((1, 1, 1), (Data.PerfectCount, Data.GreatCount, Data.GoodCount));
				// Combo is back at 0 by 5.7 s, so a note after the three broke it, while max combo
				// kept 3.
				Assert.Equal((0, 3), (Data.Combo, Data.MaxCombo));
				// 10000 per perfect, 5000 per great, 100 per good and 2000 for each of three combo
				// steps make 21,100, which the text shows with a group separator.
				Assert.Equal(10000 + 5000 + 100 + 3 * 2000, Data.Score);
				// The gauge terms sum to 20 + 4 + 3 + 2 - 10 - 10 = 9.
				Assert.Equal(20 + 4 + 3 + 2 - 10 - 10, Data.Gauge);
				Assert.Equal("21,100", Text("ScoreText"));
				Assert.Empty(Engine.Errors);
			}
		}

		[Fact]
		public void ALongNoteIsJudgedOnPressAndOnRelease() {
			using (new Server("--tutorial-step", "0")) {
				Enter("long");
				Hit(0, 7.0f, 0.6f);
				Assert.Equal((1, 1, 0), (Data.PerfectCount, Data.GreatCount, Data.GoodCount));
				// A press at 10.5 s and a release at 12.1 s both judge perfect, so perfects go
				// from 1 to 3.
				Hit(2, 10.5f, 1.6f);
				Assert.Equal((3, 1, 0), (Data.PerfectCount, Data.GreatCount, Data.GoodCount));
			}
		}

		[Fact]
		public void TheBarrageNoteCountsItsTaps() {
			using (new Server("--tutorial-step", "0")) {
				Enter("barrage");
				At(15.05f);
				Assert.True(GameObject.Find("BarragePad").activeInHierarchy);
				for (int i = 0; i < 3; i++) { Program.Do("down BarragePad"); Program.Do("up BarragePad"); }
				// A frame lets the counter text redraw after the first 3 taps; the 5 taps that
				// follow bring perfects and combo to 10, at 4 gauge each: 40.
				Engine.Frame();
				Assert.Equal("5", Text("BarrageText"));
				for (int i = 0; i < 5; i++) { Program.Do("down BarragePad"); Program.Do("up BarragePad"); }
				Assert.Equal((10, 10), (Data.PerfectCount, Data.Combo));
				Assert.Equal(4 * 10, Data.Gauge);
			}
		}

		[Fact]
		public void AnUnpressedLongNoteIsAMissAndThePadGoesWithTheBarrage() {
			using (new Server("--tutorial-step", "0")) {
				Enter("unpressed");
				PlayAll(Easy.Note.Where(n => n.Time != 7.0f));
				Assert.Equal((21, 21), (Data.Combo, Data.MaxCombo));
				Assert.Equal("no object BarragePad", Program.Do("down BarragePad"));
				Assert.Equal(GameModel.InformationType.None, UniqueComponent<GameModel>.Instance.Information);
			}
		}

		[Fact]
		public void CatsJoinAsTheGaugeFillsAndLeaveAtTheEnd() {
			using (new Server("--tutorial-step", "0")) {
				Enter("cats");
				Func<int> onStage = () => GameObject.Find("CatParent").GetComponentsInChildren<CatController>().Length;
				Until(() => onStage() == 1);
				Hit(0, 2.0f);
				Assert.Equal(1, onStage());
				Hit(1, 3.0f);
				Engine.Frame();
				Assert.Equal(2, onStage());
				Until(() => Scene == "GameResult");
				Assert.Contains(new KeyValuePair<string, int>("CT0010001", 2), Data.CatCount);
				Assert.Contains(new KeyValuePair<string, int>("CT0010002", 2), Data.CatCount);
			}
		}

		[Fact]
		public void PauseStopsTheSongAndRetryOrMainMenuLetTimeRunAgain() {
			using (new Server("--tutorial-step", "0")) {
				int stamina = Enter("pause");
				At(2.5f);
				Program.Do("tap PauseButton");
				double paused = GameController.Instance.MusicTime;
				Engine.Run(1f);
				Assert.Equal((paused, 0f), (GameController.Instance.MusicTime, Time.timeScale));
				Assert.True(GameObject.Find("PauseMenuParent").activeInHierarchy);
				Program.Do("tap ResumeButton");
				Engine.Run(1f);
				Assert.True(GameController.Instance.MusicTime > paused + 0.9);
				Program.Do("tap PauseButton");
				Program.Do("tap RetryButton");
				// Retry restarts the song and takes the cost again: two Easy costs of 5 leave
				// stamina 10 below its value before the first start.
				Until(() => Scene == "GameMain" && Music.IsPlaying && GameController.Instance.MusicTime > 0.5);
				Assert.Equal((1f, stamina - 10), (Time.timeScale, gv.Instance.My.Stamina));
				Program.Do("tap PauseButton");
				Program.Do("tap MainMenuButton");
				Until(() => Scene == "MainMenu");
				Assert.Equal(1f, Time.timeScale);
			}
		}

		[Fact]
		public void AFullPlayUploadsItsCountsAndShowsTheServersRank() {
			using (new Server("--tutorial-step", "0")) {
				Enter("result");
				PlayAll(Easy.Note);
				Until(() => Scene == "GameResult");
				LuckyChance("PlayLuckyChance");
				Until(() => GameObject.Find("RankSS") != null);
				Assert.Equal(("29", "0"), (Text("Sugosugi"), Text("Cppai")));
				Assert.True(gv.Instance.UserCats["CT0010001"] >= 2);
				Assert.Contains(gv.Instance.UserPlayableMission, x => x.MissionId == "MC0010001" && x.Difficulty == 1);
				Answer("OK");
				Until(() => GameObject.Find("Back").GetComponent<Button>().interactable);
				Program.Do("tap Back");
				Until(() => Scene == "MainMenu");
				Assert.Empty(Engine.Errors);
			}
		}
	}
}
