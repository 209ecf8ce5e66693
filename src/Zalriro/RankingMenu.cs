/*
 * Shows a ranking list for the current song, or for the running event's first mission song, and
 * lets the player switch between a list from first place and a list around their own rank.
 * OnEnable resolves the ids and loads the top list, and the buttons wired in Start send the same
 * request with another range argument. Each non-empty response goes to createRankingNode, which
 * builds the rows and then scrolls them to the point chosen by getVerticalPosition. A loading
 * overlay is shown before each request and hidden on error, on an empty list or once the rows are
 * placed.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Velrono.Unity;
using Velrono.Unity.Utils;
using Velrono.Unity.Extensions;
using UniRx;

namespace Zalriro
{
	/// <summary>
	/// ランキングメニュー.
	/// </summary>
	public class RankingMenu : MyMonoBehaviour
	{
		//先頭から順位を取得
		private const int Ranking_Top10 = 1;

		//自分のランキングのみ取得
		private const int My_Rank = -1;

		//尻尾から何位分取得するか
		private const int Need_Response_Count = 10;

		/// <summary>
		/// Both stay empty unless the menu was opened for an event; an empty EventId selects
		/// high-score sorting and an empty EventMusicId falls back to the current song.
		/// </summary>
		private string EventId { get; set; }
		private string EventMusicId { get; set; }

		private enum RankingSortType
		{
			None = 0,
			HighScores = 1,
			TotalScore = 2
		}

		[SerializeField] private Button Top10Button = null;
		[SerializeField] private Button FriendButton = null;
		[SerializeField] private Button MyButton = null;
		[SerializeField] private Button BackButton = null;
        [SerializeField] private GameObject RankingNodeParent = null;
		[SerializeField] private GameObject NotRankinMessage = null;

		private void Start()
		{
			BackButton.onClickAndSoundPlayAsObservable("Cancel").Subscribe(_ =>
				{
					UniqueComponent<MenuController>.Instance.popActiveMenu();
				}
			).AddTo(this);

			Top10Button.onClickAndSoundPlayAsObservable("Button")
				.Do(_ => 
					{
						UniqueComponent<NowLoading>.Instance.show();
					})
				.SelectMany(_ => WebAPI.getRankingData(getMusicId(), EventId, 0, getSortType()).CatchIgnore((System.Exception e) =>
					{
						UniqueComponent<NowLoading>.Instance.hide();
						ErrorHelper.defaultError(e);
					}))
				.Subscribe(response =>
					{
						NotRankinMessage.SetActive(false);
						if (response.Ranker.Length > 0)
						{
							const int firstRank = 1;
							createRankingNode(firstRank, Ranking_Top10, response);
						}
						else
						{
							UniqueComponent<NowLoading>.Instance.hide();
							UniqueComponent<MessageBox>.Instance.confirm("エラー", "ランキングが登録されていません");
						}
					}
				)
				.AddTo(this);

			MyButton.onClickAndSoundPlayAsObservable("Button")
				.Do(_ => 
					{
						UniqueComponent<NowLoading>.Instance.show();
					})
				.SelectMany(_ => WebAPI.getRankingData(getMusicId(), EventId, My_Rank, getSortType()).CatchIgnore((System.Exception e) =>
					{
						UniqueComponent<NowLoading>.Instance.hide();
						ErrorHelper.defaultError(e);
					}))
				.Subscribe(response =>
					{
						if (response.Ranker.Length > 0)
						{
							// MyData.Rank equal to My_Rank (-1) marks an unranked player: the
							// message is shown and the list is emptied instead of rebuilt.
							NotRankinMessage.SetActive(response.MyData.Rank == My_Rank);
							if (response.MyData.Rank != My_Rank)
							{
								// The first row's rank is the player's rank minus their index in
								// the list; rank 57 at index 4 numbers the rows from 53. If the
								// player's id is absent, numbering starts at 0.
								int startRank = 0;

								for (int i = 0; i < response.Ranker.Count (); i++)
								{
									if (response.Ranker [i].Id == UniqueComponent<gv>.Instance.My.Id)
									{
										startRank = response.MyData.Rank - i;
										break;
									}
								}
								createRankingNode (startRank, My_Rank, response);
							}
							else
							{
								RankingNodeParent.DestroyAllChilds();
                                UniqueComponent<NowLoading>.Instance.hide();
							}
						}
						else
						{
							UniqueComponent<NowLoading>.Instance.hide();
							UniqueComponent<MessageBox>.Instance.confirm("エラー", "ランキングが登録されていません");
						}
					}
				)
				.AddTo(this);
		}

		/// <summary>
		/// Runs on every activation, before Start on the first one, so the ids are reset and the
		/// top list reloads each time the menu opens.
		/// </summary>
		private void OnEnable()
		{
			EventId = string.Empty;
			EventMusicId = string.Empty;

			//イベントだったら
			if (UniqueComponent<gv>.Instance.IsEventRanking)
			{
				// Uses the first event whose isNowEvent is true and its first mission id as the
				// song; the flag is cleared so the next opening shows the song ranking again.
				gv.EventInfo eventInfo = UniqueComponent<gv>.Instance.EventInfoList.FirstOrDefault(info => info.isNowEvent());
				EventId = eventInfo != null ? eventInfo.EventId : string.Empty;
                string[] eventMusicIds = eventInfo != null ? eventInfo.EventMissionIds : null;
				EventMusicId = eventInfo != null ? eventMusicIds[0] : string.Empty;
				UniqueComponent<gv>.Instance.IsEventRanking = false;
			}

			UniqueComponent<NowLoading>.Instance.show();

			NotRankinMessage.SetActive(false);

			//初期表示
			WebAPI.getRankingData(getMusicId(), EventId, 0, getSortType()).Subscribe(
				(response) =>
				{
					if (response.Ranker.Length > 0)
					{
						const int firstRank = 1;
						createRankingNode(firstRank, Ranking_Top10, response);
					}
					else
					{
						UniqueComponent<NowLoading>.Instance.hide();
						UniqueComponent<MessageBox>.Instance.confirm("エラー", "ランキングが登録されていません");
					}
				},
				(System.Exception e) =>
				{
					UniqueComponent<NowLoading>.Instance.hide();
					ErrorHelper.defaultError(e);
				}).AddTo(this);
		}

		private int getSortType()
		{
			return EventId == string.Empty 
				? ((int)RankingSortType.HighScores)
				: ((int)RankingSortType.TotalScore);
		}

		/// <summary>
		/// ランキングの楽曲IDを取得
		/// </summary>
		/// <returns>The music identifier.</returns>
		private string getMusicId()
		{
			//イベント用の楽曲IDがセットされている場合はそちらを
			return EventMusicId == string.Empty
				? UniqueComponent<gv>.Instance.CurrentMusicId
				: EventMusicId;
		}

		/// <summary>
		/// 自分のランキングの垂直位置を取得
		/// </summary>
		/// <returns>The vertical position.</returns>
		/// <param name="rankingType">Ranking type.</param>
		/// <param name="response">Response.</param>
		/// <param name="nodeSize">Node size.</param>
		private float getVerticalPosition(int rankingType, GetRankingDataResponse response, float nodeSize)
		{
            // With fewer than 10 rows the list always starts at the top, whatever the ranking
            // type.
            if (response.Ranker.Count() < Need_Response_Count)
            {
                return 1.0f;
            }

			// Feeds ScrollRect.verticalNormalizedPosition, where 1 is the top and 0 the bottom; an
			// unranked player keeps 0.
			float verticalPosition = 0.0f;

			switch (rankingType)
			{
			case Ranking_Top10:
				verticalPosition = 1.0f;
				break;
			case My_Rank:
				if (response.MyData.Rank != My_Rank)
				{
					if (response.Ranker.Count() > response.MyData.Rank)
					{
						// Rows that fit in the viewport: the scroll view's height divided by one
						// row's height.
						float needNodeCount = this.RankingNodeParent.GetParent ().GetComponent<RectTransform> ().sizeDelta.y / nodeSize;

						// The player's row is already visible from the top, e.g. 6 visible rows
						// and rank 4.
						if ((int)needNodeCount >= response.MyData.Rank)
						{
							verticalPosition = 1.0f;
						}
						else if (response.Ranker.Count () - (int)needNodeCount <= response.Ranker.TakeWhile (x => x.Id != UniqueComponent<gv>.Instance.My.Id).Count () + 1)
						{
							// The player's row lies in the last screenful; with 12 rows, 5 visible
							// and the player at index 7, 12 - 5 = 7 is at most 8, so the list
							// scrolls to the bottom.
							verticalPosition = 0.0f;
						}
						else
						{
							verticalPosition = 0.5f;
						}
					}
					else
					{
						verticalPosition = 0.5f;
					}
				}
				break;
			}

			return verticalPosition;
		}

        /// <summary>
        /// ランキングノードの生成
        /// </summary>
        /// <param name="startRank">Start rank.</param>
        /// <param name="rankingType">Ranking type.</param>
        /// <param name="response">Response.</param>
		private void createRankingNode(int startRank, int rankingType, GetRankingDataResponse response)
		{
			RankingNodeParent.DestroyAllChilds();

			// Rows are numbered consecutively from startRank in response order; each row compares
			// its rank with MyData.Rank to highlight the player.
			foreach (GetRankingDataResponse.RankerParam p in response.Ranker)
			{
				RankingNode.create(RankingNodeParent, p.Score, startRank++, p.Name, response.MyData.Rank);
			}

			float nodeSize = 1.0f;
			if (rankingType == My_Rank)
			{
				// GetComponentsInChildren includes the parent's own Transform, so it is filtered
				// out; the first remaining row gives the row height, or 1 when there are no rows.
				Transform childObject = RankingNodeParent.transform.GetComponentsInChildren<Transform>(true).Where(x => x != RankingNodeParent.transform).Select(x => x.gameObject.transform).FirstOrDefault();
				nodeSize = childObject == null ? 1.0f : childObject.GetComponent<RectTransform>().sizeDelta.y;
			}
			float verticalPosition = getVerticalPosition(rankingType, response, nodeSize);

			// Hiding the overlay and applying the scroll position happen together after a
			// 0.1-second timer, not in this frame.
			Alarm.timer(0.1f).Subscribe(_ =>
				{
					UniqueComponent<NowLoading>.Instance.hide();
					RankingNodeParent.GetParent().GetComponent<ScrollRect>().verticalNormalizedPosition = verticalPosition;
				});
		}
	}
}
