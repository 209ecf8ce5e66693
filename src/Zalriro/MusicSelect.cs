/*
 * Drives a song selection screen that loads event and regular song lists, shows the chosen song's
 * name, artist and per-difficulty level gauges, and starts play after a confirmation. Start wires
 * everything. It fills NormalMusicList and EventMusicList from UserPlayableMission and the current
 * event, then changeShowMusic copies the list for the selected stage category into MusicList.
 * Changing SelectedMusicIndex, through the Prev and Next buttons, runs changeSelectMusic, which
 * loads easy, normal and hard scores into SelectedMusicScores keys 0, 1 and 2 before refreshing
 * labels and difficulty buttons. Difficulty buttons call requestStartMusic, which passes three
 * callbacks to gv.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;
using System.Linq;
using UniRx.Triggers;
using Velrono.Unity.Utils;
using System.Collections.Generic;

using Zalriro.Helper;

namespace Zalriro {
	public class MusicSelect : UniqueComponent<MusicSelect> {

		[SerializeField] private Text MusicName;
		[SerializeField] private Text ArtistName;
		[SerializeField] private GameObject EventRepertoire;
		[SerializeField] private Text Stamina;
		[SerializeField] private Button EasyButton;
		[SerializeField] private Button NormalButton;
		[SerializeField] private Button HardButton;
		[SerializeField] private Button RankingButton;
		[SerializeField] private GameObject EasyLevelGauge;
		[SerializeField] private GameObject NormalLevelGauge;
		[SerializeField] private GameObject HardLevelGauge;
		[SerializeField] private Sprite LevelOn;
		[SerializeField] private Sprite LevelOff;
		[SerializeField] private Button PrevButton;
		[SerializeField] private Button NextButton;
		[SerializeField] private Button FoodSelectButton;
		[SerializeField] private Button FeatherToySelectButton;
		[SerializeField] private Button BackButton;
		[SerializeField] private Text UserName;
		/// <summary>
		/// Each child is shown only when its object name equals the enum name of the selected
		/// item's BaitType.
		/// </summary>
		[SerializeField] private GameObject[] Baits;
		[SerializeField] private GameObject[] FeatherToys;
		[SerializeField] private Text EasyNeedStamina;
		[SerializeField] private Text NormalNeedStamina;
		[SerializeField] private Text HardNeedStamina;
		[SerializeField] private Button ToShopButton;
		MusicInfo SelectedMusic
		{
			get; set;
		}
		/// <summary>
		/// Keyed 0 for easy, 1 for normal and 2 for hard; Start adds all three keys with null
		/// values before any load.
		/// </summary>
		Dictionary<int, MusicScore> SelectedMusicScores
		{
			get; set;
		}
		List<MusicInfo> MusicList
		{
			get; set;
		}
		List<MusicInfo> NormalMusicList
		{
			get; set;
		}
		List<MusicInfo> EventMusicList
		{
			get; set;
		}
		/// <summary>
		/// Start watches this value every frame, so any change reloads the song at that position in
		/// MusicList; a new stage selection resets it to 0.
		/// </summary>
		int SelectedMusicIndex
		{
			get; set;
		}

		/// <summary>
		/// Sets the first Level images under the gauge to LevelOn and the rest to LevelOff; with
		/// level 3 and five images this gives on, on, on, off, off. The score for difficultyKey
		/// must already be loaded.
		/// </summary>
		void changeMusicLevel( GameObject levelGauge, int difficultyKey )
		{
			var gauges = levelGauge.GetComponentsInChildren<Image>();
			for ( var i = 0; i < gauges.Length; i++ ) {
				gauges[i].sprite = i < SelectedMusicScores[difficultyKey].Level ? LevelOn : LevelOff;
			}
		}
		void updateMusicInfo()
		{
			MusicName.text = SelectedMusic.Name;
			ArtistName.text = SelectedMusic.ArtistName;
			// The event badge is visible only while the selected stage category is Event.
			EventRepertoire.SetActive( gv.Instance.StageSelector.SelectStage.Value.Selection.Category == UserStageInfo.StageCategory.Event );

			changeMusicLevel( EasyLevelGauge, 0 );
			changeMusicLevel( NormalLevelGauge, 1 );
			changeMusicLevel( HardLevelGauge, 2 );
		}

		/// <summary>
		/// Shows the difficulty button only when UserPlayableMission has an entry matching both
		/// mission id and difficulty, and writes its cost as "x 10" for a cost of 10; with no match
		/// the button is hidden and the text keeps its old value.
		/// </summary>
		void updatePlayableMission( string missionId, int difficulty, ref Text needStaminaText, ref Button MissionButton )
		{
			var missionData = gv.Instance.UserPlayableMission.Where( x => x.MissionId == missionId && x.Difficulty == difficulty ).FirstOrDefault();
			if ( missionData != null ) {
				MissionButton.gameObject.SetActive( true );
				needStaminaText.text = "x " + missionData.NeedStamina;
			} else {
				MissionButton.gameObject.SetActive( false );
			}
		}

		public void changeSelectMusic( MusicInfo info )
		{
			SelectedMusic = info;

			// The loads run one after another: each SelectMany starts the next only after the
			// previous score is stored, so the Subscribe body runs once all three keys hold this
			// song's scores.
			MusicInfoLoader.loadScore( SelectedMusic.Id, MusicScore.Difficulity.Easy )
				.Do( a => SelectedMusicScores[0] = a )
				.SelectMany( _ => MusicInfoLoader.loadScore( SelectedMusic.Id, MusicScore.Difficulity.Normal ) )
				.Do( a => SelectedMusicScores[1] = a )
				.SelectMany( _ => MusicInfoLoader.loadScore( SelectedMusic.Id, MusicScore.Difficulity.Hard ) )
				.Do( a => SelectedMusicScores[2] = a )
				.Subscribe( _ => {
					updateMusicInfo();

					updatePlayableMission( info.Id, 0, ref EasyNeedStamina, ref EasyButton );
					updatePlayableMission( info.Id, 1, ref NormalNeedStamina, ref NormalButton );
					updatePlayableMission( info.Id, 2, ref HardNeedStamina, ref HardButton );
				} )
				.AddTo( this );
		}
		/// <summary>
		/// Hands gv three callbacks: one recovers stamina with a food item and enters the game, one
		/// opens the food shop, and one asks for confirmation and enters the game.
		/// </summary>
		void requestStartMusic( MusicScore.Difficulity difficulity )
		{
			gv.Instance.requestStartMusic(
				SelectedMusic.Id,
				difficulity,
				( MessageBox.Selected selected ) => {
					if ( selected == MessageBox.Selected.Yes ) {
						NowLoading.Instance.show();

						// Picks Limited_Cat_Food when any limited cat food is held, otherwise CatFood, as
						// the stamina recovery item sent to the server.
						var restoreItem = gv.Instance.LimitedCatFoodInfo.Count > 0 ? gv.ItemType.Limited_Cat_Food : gv.ItemType.CatFood;

						// The item type is sent as its integer value; on success the response
						// updates local state before the scene change, and any error goes to
						// defaultTitleBackError.
						WebAPI.recoverStamina( ( int )restoreItem )
							.Subscribe( ( RecoverStaminaResponse response ) => {
								gv.Instance.recoverStamina( response );

								NowLoading.Instance.hide();

								SceneCoordinator.Instance.toGame();
							}, ( Exception e ) => {
								ErrorHelper.defaultTitleBackError( e );
							} )
							.AddTo( this );
					}
				},
				( MessageBox.Selected selected ) => {
					if ( selected == MessageBox.Selected.Yes ) {
						MenuController.Instance.toFoodShop();
					}
				},
				() => {
					// Indexed by the difficulty cast to int in the message below.
					var difficultyNames = new string[] { "い〜じ〜", "の〜まる", "は〜ど" };
					// Both selector ids are cast to BaitType; an empty name from getItemName is
					// replaced by a "no selection" label in the message.
					var catmintName = getItemName( ( gv.BaitType )gv.Instance.ItemSelector.SelectCatmint.Value.Id );
					var featherToyName = getItemName( ( gv.BaitType )gv.Instance.ItemSelector.SelectFeatherToy.Value.Id );
					// Event catmint outside an event stage adds a red note that the item will not
					// be used.
					var invalidItemNote = gv.Instance.ItemSelector.SelectCatmint.Value.Id == ( int )gv.BaitType.Event && gv.Instance.StageSelector.SelectStage.Value.Selection.Category != UserStageInfo.StageCategory.Event
						? "<color=red>\n\n※無効なあいてむを選択しています\nあいてむは使用されずに\nゲームが開始されます</color>"
						: string.Empty;
					var message = string.Format( "\n<color=yellow>{0} ({1})</color>\nを\n{2}\n{3}\nでプレイする？{4}",
						SelectedMusic.Name,
						difficultyNames[( int )difficulity],
						!string.IsNullOrEmpty( catmintName ) ? catmintName : "またたび選択なし",
						!string.IsNullOrEmpty( featherToyName ) ? featherToyName : "ねこじゃらし選択なし",
						invalidItemNote );

					// On Yes the click guard is enabled and CurrentMusicId is stored before the
					// scene changes to the game.
					MessageBox.Instance.yesNo( "かくにん", message, ( MessageBox.Selected selected ) => {
						if ( selected == MessageBox.Selected.Yes ) {
							CommonUI.Instance.enableClickGuard();
							gv.Instance.CurrentMusicId = SelectedMusic.Id;
							SceneCoordinator.Instance.toGame();
						}
					} );
				} );
		}
		/// <summary>
		/// The default label falls through to None, so any id without a case yields an empty
		/// string.
		/// </summary>
		private string getItemName( gv.BaitType type )
		{
			switch ( type ) {
			default:
			case gv.BaitType.None:
				return string.Empty;
			case gv.BaitType.Free:
				return "<color=yellow>ふつうのまたたび (10個)</color>";
			case gv.BaitType.Event:
				return "<color=cyan>イベントまたたび (10個)</color>";
			case gv.BaitType.Purchase:
				return "<color=red>プレミアムまたたび (10個)</color>";
			case gv.BaitType.Normal_Feather_Toy:
				return "<color=yellow>ふつうのねこじゃらし</color>";
			case gv.BaitType.Great_Feather_Toy:
				return "<color=cyan>すごいねこじゃらし</color>";
			case gv.BaitType.Premium_Feather_Toy:
				return "<color=red>プレミアムねこじゃらし</color>";
			}
		}
		/// <summary>
		/// Starts one load per id and combines them with WhenAll, emitting the results as a list in
		/// the same order as ids.
		/// </summary>
		private IObservable<List<MusicInfo>> loadMusicInfosAsync( string[] ids )
		{
			return ids.Select( x => MusicInfoLoader.load( x ) ).WhenAll()
				. Select( x => x.ToList() );
		}

		/// <summary>
		/// MusicList becomes a copy of the list for the current category, then the song at
		/// SelectedMusicIndex is selected; for any other category MusicList stays empty after
		/// Clear.
		/// </summary>
		private void changeShowMusic()
		{
			MusicList.Clear();
			switch ( gv.Instance.StageSelector.SelectStage.Value.Selection.Category ) {
			case UserStageInfo.StageCategory.Normal:
				MusicList = NormalMusicList.ToList();
				changeSelectMusic( MusicList[SelectedMusicIndex] );
				break;
			case UserStageInfo.StageCategory.Event:
				MusicList = EventMusicList.ToList();
				changeSelectMusic( MusicList[SelectedMusicIndex] );
				break;
			}
		}

		void Start()
		{
			MusicList = new List<MusicInfo>();
			NormalMusicList = new List<MusicInfo>();
			EventMusicList = new List<MusicInfo>();
			SelectedMusicScores = new Dictionary<int, MusicScore>();
			// Pre-adding the keys lets the Do steps in changeSelectMusic assign into existing
			// slots.
			SelectedMusicScores.Add( 0, null );
			SelectedMusicScores.Add( 1, null );
			SelectedMusicScores.Add( 2, null );

			UserName.text = Zalriro.gv.Instance.My.Name;
			Zalriro.gv.Instance.ItemSelector.SelectCatmint
				.Subscribe( x => {
					foreach ( var obj in Baits ) {
						obj.SetActive( obj.name == ( ( gv.BaitType )x.Id ).ToString() );
					}
				} )
				.AddTo( this );
			Zalriro.gv.Instance.ItemSelector.SelectFeatherToy
				.Subscribe( x => {
					foreach ( var obj in FeatherToys ) {
						obj.SetActive( obj.name == ( ( gv.BaitType )x.Id ).ToString() );
					}
				} )
				.AddTo( this );
			// Each time the object is enabled again, the list is rebuilt for whichever stage
			// category is selected now.
			gameObject.OnEnableAsObservable()
				.Subscribe( _ => {
					changeShowMusic();
				} )
				.AddTo( this );
			Zalriro.gv.Instance.StageSelector.onChangeSelectionAsObservable()
				.Subscribe( _ => {
					// Setting 0 reloads the first song through the index watcher only when the
					// index actually changes.
					SelectedMusicIndex = 0;
				} )
				.AddTo( this );

			// Uses the first event whose isNowEvent is true; with none, the event id list is
			// empty.
			var nowEvent = gv.Instance.EventInfoList.Where( info => info.isNowEvent() ).FirstOrDefault();
			var eventMusicIds = nowEvent != null ? nowEvent.EventMissionIds : new string[0];

			EtcHelper.ProcessWaiting<UniRx.Unit[]>( () => {

				return Observable.WhenAll(
					loadMusicInfosAsync( eventMusicIds )
						.Do( ( List<MusicInfo> result ) => {
							EventMusicList = result;
						} ).AsUnitObservable(),
					loadMusicInfosAsync( gv.Instance.UserPlayableMission.Select( x => x.MissionId ).Distinct().Except( eventMusicIds ).OrderBy( x => x ).ToArray() )
						.Do( ( List<MusicInfo> result ) => {
							NormalMusicList = result;
						} ).AsUnitObservable() );
			} )
			.Subscribe( _ => {
				changeShowMusic();

				// After changeShowMusic has selected by index, this selects the first song again,
				// from EventMusicList for event stages and from MusicList otherwise.
				if ( gv.Instance.StageSelector.SelectStage.Value.Selection.Category == UserStageInfo.StageCategory.Event ) {
					changeSelectMusic( EventMusicList.FirstOrDefault() );
				} else {
					changeSelectMusic( MusicList.FirstOrDefault() );
				}
			} )
			.AddTo( this );

			this.ObserveEveryValueChanged( x => x.SelectedMusicIndex )
					.Subscribe( a => {
						changeSelectMusic( MusicList[a] );
					} ).AddTo( this );

			// The label follows My.Stamina, showing "x5" for a stamina of 5.
			this.ObserveEveryValueChanged( x => gv.Instance.My.Stamina )
					.Subscribe( a => {
						Stamina.text = "x" + a;
					} ).AddTo( this );

			EasyButton.onClickAndSoundPlayAsObservable( "Button" ).Subscribe( _ => {
				requestStartMusic( MusicScore.Difficulity.Easy );
			} ).AddTo( this );

			NormalButton.onClickAndSoundPlayAsObservable( "Button" ).Subscribe( _ => {
				requestStartMusic( MusicScore.Difficulity.Normal );
			} ).AddTo( this );

			HardButton.onClickAndSoundPlayAsObservable( "Button" ).Subscribe( _ => {
				requestStartMusic( MusicScore.Difficulity.Hard );
			} ).AddTo( this );

			RankingButton.onClickAndSoundPlayAsObservable( "Button" ).Subscribe( _ => {
				gv.Instance.CurrentMusicId = SelectedMusic.Id;
				MenuController.Instance.toRanking();
			} ).AddTo( this );

			PrevButton.onClickAndSoundPlayAsObservable( "Cursor" ).Subscribe( _ => {
				// Wraps backward: with 4 songs, stepping back from 0 goes to 3.
				if ( --SelectedMusicIndex < 0 ) {
					SelectedMusicIndex = MusicList.Count-1;
				}
			} ).AddTo( this );

			NextButton.onClickAndSoundPlayAsObservable( "Cursor" ).Subscribe( _ => {
				// Wraps forward: stepping past the last index returns to 0.
				if ( ++SelectedMusicIndex > MusicList.Count-1 ) {
					SelectedMusicIndex = 0;
				}
			} ).AddTo( this );

			FoodSelectButton.onClickAndSoundPlayAsObservable( "Button" ).Subscribe( _ => {
				MenuController.Instance.openBaitSelectPopup();
			} ).AddTo( this );

			FeatherToySelectButton.onClickAndSoundPlayAsObservable( "Button" ).Subscribe( _ => {
				MenuController.Instance.openFeatherSelectPopup();
			} ).AddTo( this );

			ToShopButton.onClickAndSoundPlayAsObservable( "Button" ).Subscribe( _ => {
				MenuController.Instance.toFoodShop();
			} ).AddTo( this );

			// Back closes this screen by popping the active menu.
			BackButton.onClickAndSoundPlayAsObservable( "Cancel" ).Subscribe( _ => {
				MenuController.Instance.popActiveMenu();
			} ).AddTo( this );
		}
	}
}
