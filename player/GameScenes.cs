// The scene table's GameMain and GameResult: the objects, arrays, values and inspector events that
// GameController, TapPoint and GameResult look up. Each method builds its scene inside the caller's
// Engine.Build; serialized GameObject/Component fields left null are made by the engine as children.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using static Zalriro.Player.Scenes;

namespace Zalriro.Player {
	/// <summary>
	/// Builds the two game scenes that Scenes.Table maps by name; each method ends up with every
	/// serialized field that GameController or GameResult reads set by name through Engine.Set.
	/// </summary>
	public static class GameScenes {
		/// <summary>
		/// Lanes sets how many tap points and spawn points GameMain places; lane i sits at x = 2i -
		/// 2, so the three lanes are at x = -2, 0 and 2.
		/// </summary>
		public const int Lanes = 3;
		/// <summary>
		/// The rank names in order; their index is shared by RankObjs, RarityFrames and
		/// RaritySymbols, so the three arrays line up entry for entry.
		/// </summary>
		static readonly string[] Ranks = { "D", "D+", "C", "C+", "B", "B+", "A", "A+", "S-", "S", "S+", "SS" };

		public static void GameMain() {
			Loader("Prefabs/GameModel");
			// Declared outside the Build lambda so that the code after Build can still reach the
			// controller and its engine-made children.
			GameController game = null;
			Engine.Build(() => {
				game = Add<GameController>("GameController");
				game.gameObject.AddComponent<AudioSource>();
				var taps = new GameObject[Lanes];
				var spawns = new GameObject[Lanes];
				for (int i = 0; i < Lanes; i++) {
					// Each tap point is a child of the controller at y = -3, e.g. lane 0 at (-2,
					// -3).
					var tap = Add<TapPoint>("TapPoint" + i, game.transform, new Vector3(2f * i - 2f, -3f));
					Engine.Set(tap, "Id", i);
					// One inactive label per judgement, Miss to Perfect, under its own tap point.
					Engine.Set(tap, "Decisions", new[] { "Miss", "Good", "Great", "Perfect" }.Select(x => Label(x, tap.transform, active: false)).ToArray());
					// Pointer presses and releases on the tap point's own object go to its onPress
					// and onRelease.
					Pointer(tap.gameObject, tap);
					taps[i] = tap.gameObject;
					// The lane's spawn is straight above its tap point at y = 4, so a note spawned
					// in lane 2 starts at (2, 4).
					spawns[i] = Child("Spawn" + i, game.transform, new Vector3(2f * i - 2f, 4f));
				}
				Engine.Set(game, "TapPoints", taps);
				Engine.Set(game, "Spawns", spawns);
				// Shown while the barrage note waits; a tap anywhere on it taps the middle lane, where the charts put their barrage.
				var pad = Child("BarragePad", game.transform, Vector3.zero, false);
				Pointer(pad, taps[1].GetComponent<TapPoint>());
				Engine.Set(game, "BarragePad", pad);

				// Cats come in at a spawn point and walk between the wait points.
				var waits = Child("CatWaitPointParent", game.transform, Vector3.zero);
				// Five wait points for the game's cats, each a CatWaitPosition under
				// CatWaitPointParent.
				var points = new[] { new Vector3(-3f, -1f), new Vector3(0f, -2f), new Vector3(3f, -1f), new Vector3(-1.5f, 0f), new Vector3(1.5f, 0f) }
					.Select((p, i) => Add<CatWaitPosition>("CatWaitPoint" + i, waits.transform, p)).ToArray();
				// Each wait point lists the other four as its next positions, so a cat's next
				// point is never the one it stands on.
				foreach (var point in points) Engine.Set(point, "NextPositions", points.Where(x => x != point).Select(x => x.gameObject).ToArray());
				var entries = Child("CatSpawnParent", game.transform, Vector3.zero);
				// Two spawn points, at x = -6 (named 0) and x = 6 (named 1); each leads to all
				// five wait points.
				foreach (var x in new[] { -6f, 6f }) Engine.Set(Add<CatWaitPosition>("CatSpawnPoint" + (x < 0 ? 0 : 1), entries.transform, new Vector3(x, -1f)), "NextPositions", points.Select(p => p.gameObject).ToArray());
				Engine.Set(game, "CatWaitPointParent", waits);
				Engine.Set(game, "CatSpawnParent", entries);

				var pause = Child("PauseMenuParent", game.transform, Vector3.zero);
				// Each pause menu button is stored in the controller field of the same name.
				foreach (var name in new[] { "ResumeButton", "RetryButton", "MainMenuButton" }) Engine.Set(game, name, Add<Button>(name, pause.transform));
				Engine.Set(game, "PauseMenuParent", pause);
				Engine.Set(game, "PauseButton", Add<Button>("PauseButton", game.transform));

				var cutIn = Add<NewCatCutInController>("NewCatCutIn", game.transform);
				cutIn.gameObject.SetActive(false);
				// Hidden until its cat arrives; the tutorial's wait step is given this same
				// object.
				Engine.Set(game, "NewCatCutIn", cutIn.gameObject);
				// Excellent, FullCombo and ComboCountAnim each get a hidden 1.5-second animation.
				foreach (var name in new[] { "Excellent", "FullCombo", "ComboCountAnim" }) Engine.Set(game, name, Animated(name, game.transform, 1.5f).gameObject);
				var combo = Add<SpriteNumber>("ComboCount", game.transform);
				// Three digit images for the combo number.
				Engine.Set(combo, "digit", Enumerable.Range(0, 3).Select(i => Add<Image>("Digit" + i, combo.transform)).ToArray());
				Engine.Set(game, "ComboCount", combo);
				Engine.Set(game, "Tutorial", TutorialScenes.GameMain(game.transform, cutIn.gameObject));
			});
			// The song's AudioSource is set by playMusic; until then there is none.
			Object.Destroy(game.transform.Find("Bgm").gameObject);
			// Must follow Build, since the engine made Bgm as a child while the field was null;
			// clearing the field keeps the destroyed object from being referenced.
			Engine.Set(game, "Bgm", null);
		}

		public static void GameResult() {
			Loader();
			var result = Add<GameResult>("GameResult");
			var t = result.transform;
			// One hidden label per rank, named Rank plus the rank and showing it, e.g. RankS with
			// text S.
			Engine.Set(result, "RankObjs", Ranks.Select(x => Label("Rank" + x, t, x, false)).ToArray());
			Engine.Set(result, "RarityFrames", Ranks.Select(x => Sprite("RarityFrame/" + x)).ToArray());
			// Only index 8 onward, S- to SS, gets a symbol sprite; D to A+ get null.
			Engine.Set(result, "RaritySymbols", Ranks.Select((x, i) => i < 8 ? null : Sprite("RaritySymbol/" + x)).ToArray());
			var back = Add<Button>("Back", t);
			Engine.Set(result, "Back", back);
			Engine.Set(result, "Retry", Add<Button>("Retry", t));

			var cats = Window(result, "GetCatsWindow");
			// Six cat nodes as a List, one page of the get-cats window.
			Engine.Set(result, "Nodes", Enumerable.Range(0, 6).Select(i => CatNode("ResultCatNode" + i, cats.transform)).ToList());
			foreach (var name in new[] { "BackButtonToGetCats", "LeftButton", "RightButton" }) Engine.Set(result, name, Add<Button>(name, cats.transform));
			Engine.Set(result, "Pagination", Add<Text>("Pagination", cats.transform));
			Engine.Set(result, "GetNewCatEffect", Child("GetNewCatEffect", cats.transform, Vector3.zero, false));

			var newCat = Window(result, "NewCatWindow");
			Engine.Set(result, "NewCatAnimation", Animated("NewCatAnimation", newCat.transform, 1f));
			Engine.Set(result, "NewCat", Add<Image>("NewCat", newCat.transform));
			Label("NewCatText", newCat.transform, "NEW");
			Engine.Set(result, "GetBaitsCount", Add<Text>("GetBaitsCount", Window(result, "GetBaitWindow").transform));
			Label("HiscoreText", Window(result, "HiscoreWindow").transform, "ハイスコア");

			var lucky = Window(result, "LuckyChanceWindow");
			foreach (var name in new[] { "PlayLuckyChance", "BackButtonLuckyChance" }) Engine.Set(result, name, Add<Button>(name, lucky.transform));
			Engine.Set(result, "LuckyChanceCats", Enumerable.Range(0, 3).Select(i => CatNode("LuckyChanceCat" + i, lucky.transform)).ToArray());

			var gauge = Window(result, "BeatGaugeUpPopUp");
			Engine.Set(result, "BeatGauge", Add<Slider>("BeatGauge", gauge.transform));
			Engine.Set(result, "BeatGaugeText", Add<Text>("BeatGaugeText", gauge.transform));
			var levelUp = Add<Animator>("LevelUp", gauge.transform);
			levelUp.gameObject.SetActive(false);
			Engine.Set(result, "LevelUp", levelUp);
			// The tutorial phases share the Back button, which they wait on and have tapped.
			var (phase1, phase2) = TutorialScenes.GameResult(t, back);
			Engine.Set(result, "ForceTutorialPhase1", phase1);
			Engine.Set(result, "ForceTutorialPhase2", phase2);
		}

		// A window of the result: inactive until its step of the result shows it.
		static GameObject Window(GameResult result, string name) {
			// The window must share its name with a GameResult field, since it is stored under
			// that name.
			var window = Child(name, result.transform, Vector3.zero, false);
			Engine.Set(result, name, window);
			return window;
		}

		/// <summary>
		/// A result cat node with four sprite arrays of Rarities entries each; Range(1, Rarities)
		/// gives paths such as RarityFrames/1 to RarityFrames/13.
		/// </summary>
		static ResultCatNode CatNode(string name, Transform parent) {
			var node = Add<ResultCatNode>(name, parent);
			foreach (var field in new[] { "RarityObjs", "RarityDecorations", "RaritySymbols", "RarityFrames" })
				Engine.Set(node, field, Enumerable.Range(1, Rarities).Select(i => Sprite(field + "/" + i)).ToArray());
			Engine.Set(node, "DefaultFrame", Sprite("RarityFrames/Default"));
			return node;
		}

		// An animation of the given length, hidden until it is played.
		static Animation Animated(string name, Transform parent, float seconds) {
			// The clip is empty; only its length is given, set through Engine.Set.
			var clip = new AnimationClip();
			Engine.Set(clip, "length", seconds);
			var animation = Add<Animation>(name, parent);
			animation.clip = clip;
			animation.gameObject.SetActive(false);
			return animation;
		}

		// The inspector's EventTrigger on a tap point: pointer down and up call onPress and onRelease.
		static void Pointer(GameObject target, TapPoint tap) {
			var trigger = target.AddComponent<EventTrigger>();
			// The cast to System.Action gives the tuple array its element type, so that
			// tap.onRelease converts as well.
			foreach (var (id, call) in new[] { (EventTriggerType.PointerDown, (System.Action)tap.onPress), (EventTriggerType.PointerUp, tap.onRelease) }) {
				var entry = new EventTrigger.Entry { eventID = id };
				// The event data is dropped; each entry just calls onPress or onRelease.
				entry.callback.AddListener(_ => call());
				trigger.triggers.Add(entry);
			}
		}
	}
}
