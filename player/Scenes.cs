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
		static readonly string[] Singletons = { "Prefabs/gv", "Prefabs/CommonUI", "Prefabs/NowLoading", "Prefabs/MessageBox", "Prefabs/MusicPlayer" };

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

		static void Loader() {
			Add<UniqueObjectLoader>("UniqueObjectLoader").Objects = Singletons.Select(path => Resources.Load(path)).ToList();
		}

		static T Add<T>(string name, Transform parent = null) where T : Component {
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			return go.AddComponent<T>();
		}
	}
}
