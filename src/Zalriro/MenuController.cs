/*
 * Switches between named menu and popup objects and runs a ticket reward flow through Tapjoy, as
 * the only instance of its kind. Each to* method calls pushActiveMenu, which stores the name of
 * the menu being left on MenuStack and then shows the new one. popActiveMenu goes back one step,
 * and toMainMenu drops the whole history. Only one popup is tracked at a time, and every menu
 * change closes it first. The Tapjoy handlers are attached while the component is enabled.
 * startTapjoyPlacement requests an ad, HandlePlacementContentReady shows it, and
 * HandleEarnedCurrency turns the earned tickets into a server draw, plays animations and shows a
 * result message.
 */
namespace Zalriro
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Velrono;
	using Velrono.Unity;
	using Velrono.Unity.Utils;
	using UnityEngine;
	using UnityEngine.UI;
	using UniRx;
	using Zalriro.Helper;

	using Object = UnityEngine.Object;


	/// <summary>
	/// ライフサイクルイベント.
	/// </summary>
	public class MenuController : UniqueComponent<MenuController>
	{
		/// <summary>
		/// メインメニュー.
		/// </summary>
		const string Menu_MainMenu = "MainMenu";

		/// <summary>
		/// ステージ選択.
		/// </summary>
		const string Menu_StageSelect = "StageSelect";

		/// <summary>
		/// 楽曲選択.
		/// </summary>
		const string Menu_MusicSelect = "MusicSelect";

		/// <summary>
		/// オプション画面.
		/// </summary>
		const string Menu_Options = "Options";

		/// <summary>
		/// アイテム受け取り.
		/// </summary>
		const string Menu_Gift = "Gift";

		/// <summary>
		/// ヘルプメニュー.
		/// </summary>
		const string Menu_Help = "Help";

		/// <summary>
		/// ショップ.
		/// </summary>
		const string Menu_ItemShop = "ItemShop";


		/// <summary>
		/// ランキング.
		/// </summary>
		const string Menu_Ranking = "Ranking";

		/// <summary>
		/// ねこビ辞典.
		/// </summary>
		const string Menu_Dictionary = "Dictionary";

		/// <summary>
		/// 設定.
		/// </summary>
		const string Menu_Settings = "Settings";
		/// <summary>
		/// 特商法.
		/// </summary>
		const string Menu_SCT = "Specified_Commercial_Transaction";

		/// <summary>
		/// フードショップ.
		/// </summary>
		const string Menu_FoodShop = "FoodShop";

		/// <summary>
		/// シリアルコード入力メニュー.
		/// </summary>
		const string Menu_Input_Code = "InputCode";

		/// <summary>
		/// チュートリアル.
		/// </summary>
		const string Menu_Tutorial = "Tutorial";

		/// <summary>
		/// イベント.
		/// </summary>
		const string Menu_Event = "Event";

		/// <summary>
		/// あそびかた.
		/// </summary>
		const string Menu_HowToPlay = "HowToPlay";

		/// <summary>
		/// 紹介キャンペーン.
		/// </summary>
		const string Menu_RewardPickup = "RewardPickup";
		/// <summary>
		/// Each menu name here must equal the name of a GameObject in Menus, because getMenu finds
		/// menus only by their object name.
		/// </summary>
		const string Menu_RewardDetails = "RewardDetails";

		/// <summary>
		/// LINEで招待.
		/// </summary>
		const string Menu_LINEInvite = "LINEInvite";
		/// <summary>
		/// 報酬XXさまからの紹介報酬.
		/// </summary>
		const string Menu_InviteReward = "InviteReward";

		/// <summary>
		/// ねこ紹介.
		/// </summary>
		const string Popup_CatDetail = "CatDetail";

		/// <summary>
		/// ねこまんま選択.
		/// </summary>
		const string Popup_BaitSelect = "BaitSelect";

		/// <summary>
		/// ねこじゃらし選択.
		/// </summary>
		const string Popup_FeatherToySelect = "ToySelect";

		/// <summary>
		/// ショップ選択.
		/// </summary>
		const string Popup_ShopSelect = "ShopSelect";

		/// <summary>
		/// These are placement names passed to startTapjoyPlacement, which creates a Tapjoy
		/// placement under that name.
		/// </summary>
		public const string Tapjoy_Placement_FoodShop = "FoodTicket";
		public const string Tapjoy_Placement_MainMenu = "MainMenu";

		/// <summary>
		/// メニュー.
		/// </summary>
		/// <value>The menu stack.</value>
		[SerializeField]
		GameObject[] Menus;
		/// <summary>
		/// ポップアップ.
		/// </summary>
		[SerializeField]
		GameObject[] Popups;

		/// <summary>
		/// メニュー間のアニメーション時のクリック禁止用オブジェクトを参照.
		/// </summary>
		[SerializeField]
		GameObject ClickGuard;

		/// <summary>
		/// Gets the menu stack.
		/// </summary>
		/// <value>The menu stack.</value>
		Stack<string> MenuStack {get; set;}
		/// <summary>
		/// メニュー.
		/// </summary>
		GameObject ActiveMenu;

		/// <summary>
		/// ポップアップ.
		/// </summary>
		GameObject ActivePopup;

		/// <summary>
		/// 無料チケットドロー用のアニメーション.
		/// </summary>
		[SerializeField]
		Animator TicketAnimator;

		/// <summary>
		/// 通常ドロー用のアニメーション.
		/// </summary>
		[SerializeField]
		Animator NormalAnimator;

		/// <summary>
		/// レアドロー用のアニメーション.
		/// </summary>
		[SerializeField]
		Animator RareAnimator;

		/// <summary>
		/// Stays null until the first confirmed startTapjoyPlacement, and is replaced by a new
		/// placement on each later confirmation.
		/// </summary>
		public TapjoyUnity.TJPlacement OfferwallPlacement { get; private set; }

		/// <summary>
		/// イベント登録.
		/// </summary>
		void OnEnable()
		{
			// The Tapjoy events are static, so they outlive this component; attaching here and
			// detaching the same handlers in OnDisable means callbacks reach it only while it is
			// enabled, and re-enabling does not attach them twice.
			TapjoyUnity.TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
			TapjoyUnity.TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
			TapjoyUnity.TJPlacement.OnContentReady   += HandlePlacementContentReady;
			TapjoyUnity.TJPlacement.OnContentShow += HandlePlacementContentShow;
			TapjoyUnity.TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
			TapjoyUnity.Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;
			TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
			TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
		}

		/// <summary>
		/// イベント登録解除.
		/// </summary>
		void OnDisable()
		{
			// This set must match the one in OnEnable exactly; a handler left attached would keep
			// firing into this component after it is disabled.
			TapjoyUnity.TJPlacement.OnRequestSuccess	-= HandlePlacementRequestSuccess;
			TapjoyUnity.TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
			TapjoyUnity.TJPlacement.OnContentReady   -= HandlePlacementContentReady;
			TapjoyUnity.TJPlacement.OnContentShow -= HandlePlacementContentShow;
			TapjoyUnity.TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
			TapjoyUnity.Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;
			TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
			TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
		}

		/// <summary>
		/// 指定の名前からメニューを取得する.
		/// </summary>
		/// <returns>The menu.</returns>
		/// <param name="name">Name.</param>
		GameObject getMenu(string name)
		{
			// Searches Menus in array order and takes the first object whose name matches; returns
			// null when no menu has that name.
			return Menus.Where(o => {return o.name == name;})
				.FirstOrDefault();
		}

		/// <summary>
		/// 指定の名前からポップを取得する.
		/// </summary>
		/// <returns>The menu.</returns>
		/// <param name="name">Name.</param>
		GameObject getPopupWindow(string name)
		{
			// Same lookup over Popups: the first object with a matching name, or null if there is
			// none.
			return Popups.Where(o => {return o.name == name;})
				.FirstOrDefault();
		}

		/// <summary>
		/// アクティブなポップアップウィンドウを非アクティブにする.
		/// </summary>
		public void closePopupWindow()
		{
			// ActivePopup starts as the placeholder object from initialize, so this works before
			// any popup has opened; the reference is kept, so calling it again only re-hides the
			// same object.
			ActivePopup.SetActive(false);
		}

		/// <summary>
		/// アクティブなポップアップウィンドウを変更する.
		/// </summary>
		/// <param name="name">Name.</param>
		public void changeActivePopup(string name)
		{
			// The old popup is hidden before the lookup, so opening the popup that is already
			// shown hides it and then shows it again.
			this.ActivePopup.SetActive(false);
			this.ActivePopup = getPopupWindow(name);
			this.ActivePopup.SetActive(true);
		}

		/// <summary>
		/// アクティブなウィンドウを変更する.
		/// </summary>
		/// <param name="name">windowの名前.</param>
		void changeActiveMenu(string name)
		{
			// どんな場合でも、別のmenuに飛ぶ前に、Popupウィンドウを閉じる。
			UniqueComponent<MenuController>.Instance.closePopupWindow();

			// Asking for the menu already shown only closes the popup; ActiveMenu and ClickGuard
			// stay unchanged.
			if (name == ActiveMenu.name)
			{
				return;
			}
			this.ActiveMenu.SetActive(false);
			this.ActiveMenu = getMenu(name);
			this.ActiveMenu.SetActive(true);

			// ClickGuard is active on every menu except the main menu.
			ClickGuard.SetActive(name != Menu_MainMenu);
		}

		/// <summary>
		/// メニューの中で、メニューを追加する.
		/// </summary>
		/// <param name="name">メニュー名.</param>
		public void pushActiveMenu(string name, string title = null)
		{
			// The stack holds the menus to return to, not the current one. For example, from
			// MainMenu, toStageSelect pushes "MainMenu" and toMusicSelect pushes "StageSelect", so
			// two pops return to StageSelect and then to MainMenu.
			this.MenuStack.Push(this.ActiveMenu.name);
			changeActiveMenu(name);
		}

		/// <summary>
		/// メニューの中で、前のメニューに戻る.
		/// </summary>
		public void popActiveMenu()
		{
			// With an empty stack the back action does nothing, and the current menu stays.
			if (MenuStack.Count > 0)
			{
				changeActiveMenu(MenuStack.Pop());
			}
		}

		/// <summary>
		/// メインメニューに戻る.
		/// </summary>
		public void toMainMenu()
		{
			// The change comes first and the clear second, so the history is dropped even when the
			// main menu is already showing.
			changeActiveMenu(Menu_MainMenu);
			MenuStack.Clear();
		}

		/// <summary>
		/// ステージ選択に進む.
		/// </summary>
		public void toStageSelect()
		{
			pushActiveMenu (Menu_StageSelect);
		}

		/// <summary>
		/// 楽曲選択に進む.
		/// </summary>
		public void toMusicSelect()
		{
			pushActiveMenu (Menu_MusicSelect);
		}

		/// <summary>
		/// オプション画面に進む.
		/// </summary>
		public void toOptions()
		{
			pushActiveMenu (Menu_Options);
		}

		/// <summary>
		/// アイテム受け取り画面に進む.
		/// </summary>
		public void toGift()
		{
			pushActiveMenu (Menu_Gift);
		}

		/// <summary>
		/// ランキング画面に進む.
		/// </summary>
		public void toRanking()
		{
			pushActiveMenu (Menu_Ranking);
		}

		/// <summary>
		/// ねこビ辞典画面に進む.
		/// </summary>
		public void toDictionary()
		{
			pushActiveMenu (Menu_Dictionary);
		}

		/// <summary>
		/// 設定画面に進む.
		/// </summary>
		public void toSettings()
		{
			pushActiveMenu (Menu_Settings);
		}	

		/// <summary>
		/// ヘルプメニュー画面に進む.
		/// </summary>
		public
		void toHelp()
		{
			pushActiveMenu (Menu_Help);
		}

		/// <summary>
		/// 特商法画面に進む.
		/// </summary>
		public void toSCT()
		{
			pushActiveMenu (Menu_SCT);
		}

		/// <summary>
		/// ショップに進む.
		/// </summary>
		public void toShop()
		{
			pushActiveMenu (Menu_ItemShop);
		}

		/// <summary>
		/// フードショップに進む.
		/// </summary>
		public void toFoodShop()
		{
			pushActiveMenu (Menu_FoodShop);
		}

		/// <summary>
		/// シリアルコード入力に進む.
		/// </summary>
		public void toInputSerialCode()
		{
			pushActiveMenu (Menu_Input_Code);
		}

		/// <summary>
		/// チュートリアルに進む.
		/// </summary>
		public void toTutorial()
		{
			pushActiveMenu (Menu_Tutorial);
		}

		/// <summary>
		/// イベントに進む.
		/// </summary>
		public void toEvent()
		{
			pushActiveMenu (Menu_Event);
		}

		/// <summary>
		/// おしえてねこちゃんに進む.
		/// </summary>
		public void toHowToPlay()
		{
			pushActiveMenu (Menu_HowToPlay);
		}

		public void toRewardPickup()
		{
			pushActiveMenu (Menu_RewardPickup);
		}

		public void toRewardDetails()
		{
			pushActiveMenu (Menu_RewardDetails);
		}

		public void toLINEInvite()
		{
			pushActiveMenu (Menu_LINEInvite);
		}

		/// <summary>
		/// 招待時のマルチInboxからの特別ギフト（礼金）.
		/// </summary>
		public void toInviteReward()
		{
			pushActiveMenu (Menu_InviteReward);
		}

		/// <summary>
		/// ねこ紹介ポップアップを開く.
		/// </summary>
		/// <param name="catInfo">Cat info.</param>
		public void openCatDetailPopup(CatInfo catInfo)
		{
			changeActivePopup(Popup_CatDetail);
			this.ActivePopup.GetComponent<PopupCatDetail>().show(catInfo);
		}

		/// <summary>
		/// 餌経路選択ポップアップを開く.
		/// </summary>
		public void openBaitSelectPopup()
		{
			changeActivePopup(Popup_BaitSelect);
		}

		/// <summary>
		/// ねこじゃらし経路選択ポップアップを開く.
		/// </summary>
		public void openFeatherSelectPopup()
		{
			changeActivePopup(Popup_FeatherToySelect);
		}

		public void openShopSelectPopup()
		{
			changeActivePopup(Popup_ShopSelect);
		}
		protected override void initialize()
		{
			this.MenuStack = new Stack<string>();
			// Both fields share one empty object, so the first close and change calls have
			// something to deactivate. Its default name differs from every menu name, so the first
			// toMainMenu is not skipped by the same-name check in changeActiveMenu.
			this.ActiveMenu = this.ActivePopup = new GameObject();
			PrefabFactory.unique("Prefabs/UnityIAP");

			// フードショップ購入時の広告表示後で、メインメニューに戻らないように、
			// UIがフードショップで作る。
			if (UniqueComponent<gv>.Instance.NextMainMenuName == Menu_FoodShop)
			{
				// The main menu is shown first so that FoodShop is pushed on top of "MainMenu" and
				// going back returns there. The flag is then reset so that later starts open on
				// the main menu.
				toMainMenu();
				toFoodShop();
				UniqueComponent<gv>.Instance.NextMainMenuName = Menu_MainMenu;
			}
			else
			{
				toMainMenu();
			}
		}

		public void startTapjoyPlacement(string placementName)
		{
			// In exam mode only a notice is shown, and no placement is created.
			if (UniqueComponent<gv>.Instance.IsExam)
			{
				UniqueComponent<MessageBox>.Instance.confirm("確認", "準備中です！");
				return;
			}

			string message = "ねこびチケット1枚につき\n";
			message += "1個づつねこがあいてむをひろってくるよ\n\n";
			message += "<color=red><size=32>あたり</size></color><size=32> → </size><color=yellow>きゃっとふ〜ど\n</color>";
			message += "<color=lime><size=32>はずれ</size></color><size=32> → </size><color=yellow>またたび</color>";

			UniqueComponent<MessageBox>.Instance.yesNo(
				"ねこびチケット", 
				message,
				selected => {
					// Only Yes continues. The loading overlay shown here is hidden later by
					// HandlePlacementRequestFailure or HandlePlacementContentDismiss.
					if (selected == MessageBox.Selected.Yes)
					{
						UniqueComponent<NowLoading>.Instance.show();
						// A fresh placement is created on each confirmation, and the balance
						// request is sent before the content request.
						OfferwallPlacement = TapjoyUnity.TJPlacement.CreatePlacement (placementName);
						TapjoyUnity.Tapjoy.GetCurrencyBalance();
						OfferwallPlacement.RequestContent();
					}
				});
		}

		// 指定した placement のコンテンツ取得時に呼ばれます
		public void HandlePlacementRequestSuccess (TapjoyUnity.TJPlacement placement)
		{
		}

		// 指定した placement のコンテンツ取得失敗時に呼ばれます
		public void HandlePlacementRequestFailure (TapjoyUnity.TJPlacement placement, string error)
		{
			// A failed request only removes the loading overlay; no message is shown to the
			// player.
			UniqueComponent<NowLoading>.Instance.hide();
		}

		// 広告コンテンツtの動画読み込み完了時に呼ばれます
		public void HandlePlacementContentReady (TapjoyUnity.TJPlacement placement)
		{
			// The ad is shown as soon as it is ready, with no further prompt.
			placement.ShowContent();
		}

		// 広告コンテンツ表示時に呼ばれます
		public void HandlePlacementContentShow (TapjoyUnity.TJPlacement placement)
		{
			
		}

		// 広告コンテンツ終了後呼ばれます
		public void HandlePlacementContentDismiss (TapjoyUnity.TJPlacement placement)
		{
			// The balance is asked for again after the ad closes; its response handler below does
			// nothing with the balance.
			TapjoyUnity.Tapjoy.GetCurrencyBalance();
			UniqueComponent<NowLoading>.Instance.hide();
		}

		// 報酬獲得時に受け取った金額（Amount）を使って、何らかの処理を行う場合は
		// この中に記述を行います
		public void HandleEarnedCurrency (string currencyName, int amount)
		{
			// A zero amount starts no draw and shows no loading overlay.
			if (amount == 0)
			{
				return;
			}

			UniqueComponent<NowLoading>.Instance.show();

            // The steps run in order: the server draw for the ticket amount, hiding the overlay
            // when the response arrives, the ticket animation, then RareAnimator if GetCatFood >
            // 0, or NormalAnimator otherwise. For example, a response with GetCatFood 2 plays
            // TicketAnimator and then RareAnimator.
            WebAPI.drawGacha(amount)
				.Do(response => {
					UniqueComponent<NowLoading>.Instance.hide ();})
                .SelectMany(response =>
                {
                    return EtcHelper.PlayAnimatorAsObservable(TicketAnimator, true)
                        .Select(_ => response);
                })
                .SelectMany(response =>
                {
                    // アニメーション変更に伴い、アニメーター変更
                    return EtcHelper.PlayAnimatorAsObservable(response.GetCatFood > 0 ? RareAnimator : NormalAnimator, true)
                        .Select(_ => response);
                })
				.Subscribe(response => 
				{
					// The tickets are spent only after the draw and both animations have finished;
					// if any earlier step fails, the error handler runs instead and nothing is
					// spent.
					TapjoyUnity.Tapjoy.SpendCurrency(amount);
					UniqueComponent<gv>.Instance.drawGacha(response);

					// For example, amount 3 with GetCatFood 0 and GetBait 3 builds the header for
					// 3 tickets and the bait line, with no cat food line, followed by the gift
					// reminder.
					string message = "<color=red><size=40>ねこびチケット" + amount + "枚ゲット!!</size></color>\n\n";
					message += "ねこがあいてむをひろってきたよ\n";
					if (response.GetCatFood > 0)
					{
						message += "<color=lime>きゃっとふ～ど</color><color=yellow>\n<size=40>" + response.GetCatFood + "</size></color>個\n";
					}
					if (response.GetBait > 0)
					{
						message += "<color=lime>またたび</color><color=yellow>\n<size=40>" + response.GetBait + "</size></color>個\n";
					}
					message += "ギフトをチェックしてみてね";

					UniqueComponent<MessageBox>.Instance.confirm(
						"ひろってきたもの",
						message
					);
				},
				e => {
					// Errors from the draw or from either animation go to
					// ErrorHelper.defaultTitleBackError.
					ErrorHelper.defaultTitleBackError(e);
				})
				.AddTo(this);
		}

		// 通貨の取得結果を受け取るイベントです。
		public void HandleGetCurrencyBalanceResponse (string currencyName, int balance)
		{
		}

		// 通貨。取得失敗時の場合は、この中に記述を行います
		public void HandleGetCurrencyBalanceResponseFailure (string error)
		{
		}
	}
}
