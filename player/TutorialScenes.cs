// The scene table's guided tutorial: the overlay (TutorialObjects) and the executers of its three
// phases, each with the steps the inspector lists in its Sequence. GameMain runs Main_1 during the
// song; GameResult checks Main_2 and Main_3 once the upload has set the progress, and the last phase
// reports the finished tutorial. Skippable steps show the overlay's skip button.
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

using Pivot = Zalriro.TutorialObjects.Pivot;

namespace Zalriro.Player {
	public static class TutorialScenes {
		// How to tap, then the first cat that joins (its cut-in shows) as the gauge fills.
		public static TutorialExecuter GameMain(Transform scene, GameObject newCatCutIn) {
			Overlay(scene);
			var executer = Executer("Tutorial", scene, TutorialExecuter.Type.Main_1,
				Step<MessageTutorial>(true, ("Pivot", Pivot.Top), ("Message", "ノーツがタップポイントにかさなったら\nタップしてね")),
				Step<WaitActiveObjectTutorial>(true, ("Target", newCatCutIn.AddComponent<StartedObject>())),
				Step<MessageTutorial>(true, ("Pivot", Pivot.Top), ("Message", "ゲージがたまると\nねこがあつまってくるよ")));
			Deactivator(scene, executer);
			return executer;
		}

		// The first result: what it shows, then back to the main menu once its buttons are on. The
		// last phase: once the result is done, the tutorial is reported finished.
		public static (TutorialExecuter, TutorialExecuter) GameResult(Transform scene, Button back) {
			scene.gameObject.AddComponent<Canvas>();
			back.gameObject.AddComponent<Image>();
			Overlay(scene);
			var phases = (Executer("ForceTutorialPhase1", scene, TutorialExecuter.Type.Main_2,
					Step<MessageTutorial>(true, ("Pivot", Pivot.Center), ("Message", "あつまったねこは\nなかまになるよ")),
					Step<WaitButtonInteractableTutorial>(true, ("Target", back)),
					Step<TapTutorial>(true, ("Target", back))),
				Executer("ForceTutorialPhase2", scene, TutorialExecuter.Type.Main_3,
					Step<MessageTutorial>(false, ("Pivot", Pivot.Center), ("Message", "これでチュートリアルはおしまい\nいろんなねこをあつめてね")),
					Step<WaitButtonInteractableTutorial>(false, ("Target", back)),
					Step<SendCompleteStepTutorial>(false)));
			Deactivator(scene, phases.Item1, phases.Item2);
			return phases;
		}

		// Checked when the scene's code calls startCheckTutorial; the inspector's flag starts false.
		static TutorialExecuter Executer(string name, Transform parent, TutorialExecuter.Type type, params TutorialBehaviour[] steps) {
			var executer = Add<TutorialExecuter>(name, parent);
			Engine.Set(executer, "TutorialType", type);
			Engine.Set(executer, "Sequence", steps.ToList());
			Engine.Set(executer, "IsStartCheckTutorial", new BoolReactiveProperty());
			foreach (var step in steps) step.transform.SetParent(executer.transform, false);
			return executer;
		}

		// Turns the overlay off, skip button included, once every phase of the scene has ended.
		static void Deactivator(Transform parent, params TutorialExecuter[] executers) {
			Engine.Set(Add<TutorialObjectsDeactivator>("TutorialObjectsDeactivator", parent), "Executors", executers.ToList());
		}

		static T Step<T>(bool canSkip, params (string Field, object Value)[] fields) where T : TutorialBehaviour {
			var step = new GameObject(typeof(T).Name).AddComponent<T>();
			Engine.Set(step, "CanSkip", canSkip);
			foreach (var (field, value) in fields) Engine.Set(step, field, value);
			return step;
		}

		// The overlay, everything hidden until a phase shows it: the tap marker, two attention
		// markers, the message window with its cat, the picture window, the full-screen click guard
		// and the skip button.
		static void Overlay(Transform parent) {
			var overlay = Add<TutorialObjects>("TutorialObjects", parent);
			var t = overlay.transform;
			var tap = Hidden<Button>("TapPoint", t);
			Engine.Set(overlay, "TapPoint", tap);
			Engine.Set(overlay, "TapPointOffset", Add<RectTransform>("TapPointOffset", tap.transform));
			var points = Enumerable.Range(0, 2).Select(i => Hidden<RectTransform>("AttentionPoint" + i, t)).ToArray();
			Engine.Set(overlay, "AttentionPoints", points);
			Engine.Set(overlay, "AttentionPointOffset", points.Select(p => Add<RectTransform>("Offset", p)).ToArray());
			var window = Hidden<RectTransform>("MessageWindow", t);
			window.sizeDelta = new Vector2(800, 200);
			Engine.Set(overlay, "MessageWindow", window);
			Engine.Set(overlay, "Neko", Add<RectTransform>("Neko", window));
			Engine.Set(overlay, "Message", Add<Text>("Message", window));
			var picture = Hidden<RectTransform>("SpriteWindow", t);
			Engine.Set(overlay, "SpriteWindow", picture.gameObject);
			Engine.Set(overlay, "SpriteWindowImage", Add<Image>("SpriteWindowImage", picture));
			Engine.Set(overlay, "Clickguard", Hidden<Button>("Clickguard", t));
			Engine.Set(overlay, "SkipButton", Hidden<Button>("SkipButton", t));
		}

		static T Hidden<T>(string name, Transform parent) where T : Component {
			var c = Add<T>(name, parent);
			c.gameObject.SetActive(false);
			return c;
		}

		// A UI object: a RectTransform, as every object under a canvas has.
		static T Add<T>(string name, Transform parent) where T : Component {
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.AddComponent<RectTransform>();
			return go.AddComponent<T>();
		}
	}
}
