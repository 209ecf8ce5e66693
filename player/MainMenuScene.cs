// The scene table's MainMenu: every menu and popup that MenuController opens by name, each an object
// so named holding its component and hidden until opened; the status header, the menu cats' points
// and the camera that a tap on a cat is cast from. Serialized GameObject/Component fields left null
// are made by the engine as children named after the fields.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro.Player {
	public static partial class Scenes {
		const int CatSlots = 4, LevelImages = 10;
		internal const int Rarities = 13;

		static void MainMenu() {
			Loader();
			new GameObject("Main Camera").AddComponent<Camera>();
			// Popups first, so that a popup's button is found before the menu's of the same name.
			var popups = new[] {
				Menu<PopupCatDetail>("CatDetail", CatDetail),
				Menu<PopupBaitSelect>("BaitSelect", popup => Engine.Set(popup, "Type", Item.Type.Catmint)),
				Menu<PopupBaitSelect>("ToySelect", popup => Engine.Set(popup, "Type", Item.Type.Feather_Toy)),
				Menu<PopupShopSelect>("ShopSelect"),
			};
			var menu = Add<MainMenu>("MainMenu");
			Stamina(menu);
			StageView(menu);
			Engine.Set(menu, "EventBannerList", new[] { Sprite("EventBanner/Start"), Sprite("EventBanner/End") });
			// MenuController.toStageSelect is left for the scene to call: a button on the main menu.
			Add<Button>("StageSelectButton", menu.transform).onClick.AddListener(() => MenuController.Instance.toStageSelect());
			Engine.Set(menu, "MenuCatControllerScript", MenuCats(menu.transform));
			var dictionary = new GameObject("Dictionary");
			Add<Button>("BackButton", dictionary.transform).onClick.AddListener(() => MenuController.Instance.popActiveMenu());
			dictionary.SetActive(false);
			var menus = new[] {
				menu.gameObject, Menu<StageSelect>("StageSelect", StageSelect), Menu<MusicSelect>("MusicSelect", MusicSelect), Menu<OptionsMenu>("Options", Options),
				Menu<GiftBox>("Gift"), Menu<HelpMenu>("Help", Help), Menu<ShopMenu>("ItemShop"), Menu<RankingMenu>("Ranking", Ranking), dictionary,
				Menu<SettingsMenu>("Settings", Settings), Menu<Specified_Commercial_Transaction_Menu>("Specified_Commercial_Transaction"),
				Menu<FoodShopMenu>("FoodShop"), Menu<InputCode>("InputCode"), Menu<Tutorial>("Tutorial", PictureBook), Menu<EventDetails>("Event", EventDetails),
				Menu<HowToPlay>("HowToPlay"), Menu<RewardPickup>("RewardPickup", RewardPickup), Menu<RewardDetails>("RewardDetails"),
				Menu<LINEInvite>("LINEInvite"), Menu<InviteReward>("InviteReward"),
			};
			Add<Status>("Status");
			var controller = Add<MenuController>("MenuController");
			Engine.Set(controller, "Menus", menus);
			Engine.Set(controller, "Popups", popups);
			TicketAnimators(controller);
		}

		// A menu or popup, named as MenuController opens it, holding its component; hidden until opened.
		static GameObject Menu<T>(string name, Action<T> fill = null) where T : Component {
			var c = Add<T>(name);
			fill?.Invoke(c);
			c.gameObject.SetActive(false);
			return c.gameObject;
		}

		// What MainMenu and StageSelect show of the stage: the countdown inside its parent, the cats'
		// slots and the rare cat.
		static void StageView(Component view) {
			var limit = Child("LimitTimeParent", view.transform);
			Engine.Set(view, "LimitTimeParent", limit);
			Engine.Set(view, "LimitTimeText", Add<Text>("LimitTimeText", limit.transform));
			Engine.Set(view, "EncounterableCats", Enumerable.Range(0, CatSlots).Select(i => CatNode("EncounterableCat" + i, view.transform)).ToArray());
			Engine.Set(view, "RareCat", CatNode("RareCat", view.transform));
		}

		static void StageSelect(StageSelect select) {
			StageView(select);
			Engine.Set(select, "New", Label("New", select.transform, "NEW"));
		}

		// A cat of the stage, its lock a label so that the screen tells the cats not met yet.
		static DictionaryCatNode CatNode(string name, Transform parent) {
			var node = Add<DictionaryCatNode>(name, parent);
			Engine.Set(node, "Lock", Label("Lock", node.transform, "Lock"));
			return node;
		}

		// The cats come in at a spawn point off the screen's sides and walk between the wait points; they
		// live outside the main menu, so that they go on while another menu hides it.
		static MenuCatController MenuCats(Transform parent) {
			var cats = Add<MenuCatController>("MenuCatControllerScript", parent);
			var waits = Child("CatWaitPointParent", cats.transform);
			var points = new[] { new Vector3(-1.5f, -2f), new Vector3(0f, -3f), new Vector3(1.5f, -2f) }
				.Select((p, i) => Add<CatWaitPosition>("CatWaitPoint" + i, waits.transform, p)).ToArray();
			foreach (var point in points) Engine.Set(point, "NextPositions", points.Where(x => x != point).Select(x => x.gameObject).ToArray());
			var spawns = Child("CatSpawnParent", cats.transform);
			foreach (float x in new[] { -4f, 4f })
				Engine.Set(Add<CatWaitPosition>("CatSpawnPoint" + (x < 0 ? 0 : 1), spawns.transform, new Vector3(x, -2f)), "NextPositions", points.Select(p => p.gameObject).ToArray());
			Engine.Set(cats, "CatWaitPointParent", waits);
			Engine.Set(cats, "CatSpawnParent", spawns);
			Engine.Set(cats, "CatParent", new GameObject("CatParent"));
			return cats;
		}

		static void CatDetail(PopupCatDetail popup) {
			foreach (var field in new[] { "RareObjs", "RarityFrames", "RarityDecorations", "RaritySymbols" })
				Engine.Set(popup, field, Enumerable.Range(1, Rarities).Select(i => Sprite("CatDetail/" + field + i)).ToArray());
		}

		// The difficulty buttons, each with its stamina label; the level gauges' images and sprites,
		// the event mark and the chosen baits' icons named after gv.BaitType (labels, so that the
		// screen shows which are on).
		static void MusicSelect(MusicSelect select) {
			foreach (var level in new[] { "Easy", "Normal", "Hard" }) {
				var button = Add<Button>(level + "Button", select.transform);
				Engine.Set(select, level + "Button", button);
				Engine.Set(select, level + "NeedStamina", Add<Text>(level + "NeedStamina", button.transform));
			}
			foreach (var name in new[] { "EasyLevelGauge", "NormalLevelGauge", "HardLevelGauge" }) {
				var gauge = Child(name, select.transform);
				for (int i = 0; i < LevelImages; i++) Add<Image>(name + i, gauge.transform);
				Engine.Set(select, name, gauge);
			}
			Engine.Set(select, "EventRepertoire", Label("EventRepertoire", select.transform, "Event"));
			Engine.Set(select, "LevelOn", Sprite("MusicSelect/LevelOn"));
			Engine.Set(select, "LevelOff", Sprite("MusicSelect/LevelOff"));
			Engine.Set(select, "Baits", new[] { gv.BaitType.None, gv.BaitType.Free, gv.BaitType.Event, gv.BaitType.Purchase }
				.Select(x => Label(x.ToString(), select.transform, "Catmint")).ToArray());
			Engine.Set(select, "FeatherToys", new[] { gv.BaitType.None, gv.BaitType.Normal_Feather_Toy, gv.BaitType.Great_Feather_Toy, gv.BaitType.Premium_Feather_Toy }
				.Select(x => Label(x.ToString(), select.transform, "FeatherToy")).ToArray());
		}
	}
}
