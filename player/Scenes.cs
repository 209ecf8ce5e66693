// The scene table: what Unity's scenes hold for this game, built in code. For each scene that the
// code loads, the objects and components that its scripts look up, the values they read and the
// events the inspector wires; the persistent singletons come from their prefabs through each scene's
// UniqueObjectLoader, as in the game.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Velrono.Unity;
using Velrono.Unity.Utils;

using Object = UnityEngine.Object;

namespace Zalriro.Player {
	public static partial class Scenes {
		public static readonly List<string> Order = new List<string> { "Caution", "Title", "Prologue", "PolicyAgreement", "NameEntry", "MainMenu", "GameMain", "GameResult" };
		// The full-screen button that takes a click anywhere on the screen (`click X Y`).
		public const string ScreenButton = "CatTapTrigger";
		internal static readonly string[] Singletons = { "Prefabs/gv", "Prefabs/CommonUI", "Prefabs/NowLoading", "Prefabs/MessageBox", "Prefabs/MusicPlayer" };

		public static readonly Dictionary<string, Action> Table = new Dictionary<string, Action> {
			["Caution"] = () => Add<Button>("CautionButton").onClick.AddListener(() => SceneCoordinator.Instance.next()),
			["Title"] = () => { Loader(); Add<Title>("Title"); },
			["Prologue"] = () => { Loader(); Add<Prologue>("Prologue"); },
			["PolicyAgreement"] = () => { Loader(); Add<PolicyAgreement>("PolicyAgreement"); },
			["NameEntry"] = () => { Loader(); Add<NameEntry>("NameEntry"); },
			["MainMenu"] = MainMenu,
			["GameMain"] = GameScenes.GameMain,
			["GameResult"] = GameScenes.GameResult,
		};

		// The boot scene: the first scene of the build, before any scene is loaded by name.
		public static void Boot() {
			Engine.BuildScenes = Order;
			Engine.SceneLoader = name => Table[name]();
			Engine.Build(() => {
				var startup = new GameObject("Startup");
				startup.AddComponent<ApplicationInitializer>();
				startup.AddComponent<Startup>();
				Loader();
				Add<Nex8>("Nex8").gameObject.AddComponent<DontDestroyOnLoad>();
			});
		}

		// The scene's UniqueObjectLoader: the singletons' prefabs, and the scene's own ones.
		internal static void Loader(params string[] more) {
			Add<UniqueObjectLoader>("UniqueObjectLoader").Objects = Singletons.Concat(more).Select(path => Resources.Load(path)).ToList();
		}

		internal static GameObject Label(string name, Transform parent, string text = null, bool active = true) {
			var label = Add<Text>(name, parent);
			label.text = text ?? name;
			label.gameObject.SetActive(active);
			return label.gameObject;
		}

		internal static Sprite Sprite(string path) { return Resources.Load<Sprite>(path); }

		internal static GameObject Child(string name, Transform parent, Vector3 position = default, bool active = true) {
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.transform.localPosition = position;
			go.SetActive(active);
			return go;
		}

		internal static T Add<T>(string name, Transform parent = null, Vector3 position = default) where T : Component {
			var go = parent == null ? new GameObject(name) : Child(name, parent, position);
			return go.AddComponent<T>();
		}
	}
}
