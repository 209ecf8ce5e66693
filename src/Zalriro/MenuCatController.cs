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

	/// <summary>
	/// MenuCatController.
	/// </summary>
	public class MenuCatController : MyMonoBehaviour, IClimaxRateProvider, IPauseProvider, IWaitPointProvider
	{
		/// <summary>
		/// ねこの最大数.
		/// </summary>
		const int Max_Cat_Count = 10;

		/// <summary>
		/// クライマックス率 固定.
		/// </summary>
		const float Climax_Rate = 0.1f;

		[SerializeField]
		GameObject CatParent;
		[SerializeField]
		GameObject CatSpawnParent;
		[SerializeField]
		Button CatTapTrigger;
		[SerializeField]
		GameObject CatWaitPointParent;

		/// <summary>
		/// 待機場所.
		/// </summary>
		/// <value>The cat wait points.</value>
		List<GameObject> CatWaitPoints
		{
			get; set;
		}

		/// <summary>
		/// スポーン場所.
		/// </summary>
		/// <value>The cat spawn points.</value>
		List<GameObject> CatSpawnPoints
		{
			get; set;
		}

		/// <summary>
		/// 猫のpool
		/// </summary>
		/// <value>たち.</value>
		ObjectPool<CatController> CatPool
		{
			get; set;
		}

		/// <summary>
		/// 各猫の情報
		/// </summary>
		/// <value>The cat info.</value>
		Dictionary<string, CatInfo> CatInfos
		{
			get; set;
		}

		List<string> ShowCatList
		{
			get; set;
		}

		void Start()
		{
			// Cat info is cached by type id; createCatInitializer adds to it with Add, so an id
			// already present would throw.
			CatInfos = new Dictionary<string, CatInfo>();
			ShowCatList = new List<string>();

			CatWaitPoints = new List<GameObject>();
			foreach (Transform child in this.CatWaitPointParent.transform)
			{
				CatWaitPoints.Add(child.gameObject);
			}

			CatSpawnPoints = new List<GameObject>();
			foreach (Transform child in this.CatSpawnParent.transform)
			{
				CatSpawnPoints.Add(child.gameObject);	
			}

			CatPool = new ObjectPool<CatController>();
			// Every frame, while a stage cat list is waiting and no active cat is still walking
			// off, the waiting list is spawned once and then cleared, so new cats appear only
			// after the leaving ones are gone.
			Observable.Where(
				// every frame
				Observable.EveryUpdate(),
				x => {return ShowCatList.Count > 0 && CatPool.find(y => {return y.gameObject.activeSelf && y.Leaving;}) == null;})
				// 猫poolにActiveで退場待ちに回っていない猫がいる時、
				// 新しく画面に登場する猫を決める
				.Subscribe(_ => 
				{
					createCatInitializer(ShowCatList.ToList());
					ShowCatList.Clear();
				})
				.AddTo(this);
			// One tap subscription, made once, serves every spawn round.
			onClickCatAsObservable().Subscribe(x => {UniqueComponent<MenuController>.Instance.openCatDetailPopup(CatInfos[x.TypeId]);}).AddTo(this);
		}

		public void requestShowStageCats()
		{
			// Only cats that both appear in the selected stage and are owned by the user are
			// shown; the list is picked up by the per-frame check in Start.
			ShowCatList =
				UniqueComponent<gv>.Instance.StageSelector.SelectStage.Value.Selection.getAllAppearCat().Intersect(
					UniqueComponent<gv>.Instance.UserCats.Select(x => {return x.Key;})).ToList();
		}

		/// <summary>
		/// Creates the cat initializer.
		/// </summary>
		/// <param name="catIds">Cat identifiers.</param>
		void createCatInitializer(IEnumerable<string> catIds)
		{
			// カテゴリIDの猫がpoolにいない時、予め取得しておく
			Observable.WhenAll(
				catIds.Where(
					x => {return CatPool.findEnabled(cat => {return cat.TypeId == x;}) == null;})
				.Select(x =>
				{
					// Each missing cat type loads its controller prefab, adds one clone of it to
					// the pool under CatParent, then loads its info; both results are paired for
					// the subscriber.
					return CatInfoLoader.loadCatController(x)
						.Do(y => {CatPool.clone(y.gameObject, 1, CatParent);})
						.SelectMany(catController =>
						{
							return CatInfoLoader.load(x)
								.Select(catInfo => {return new {catInfo = catInfo, catController = catController};});
						});
				}))
				.Subscribe(cats => 
				{
					foreach (var cat in cats)
					{
						this.CatInfos.Add(cat.catInfo.Id, cat.catInfo);
					}

					// もう一回poolから生成する
					for (int i = 0; i < catIds.Count(); i++)
					{
						// Each id is looked up in the pool again after loading, so types that were
						// already pooled are spawned too; the spawn point is picked at random from
						// all spawn points.
						var catController = CatPool.findEnabled(x => {return x.TypeId == catIds.ElementAt(i);});
						var catSpawnPoint = CatSpawnPoints[UnityEngine.Random.Range(0, CatSpawnPoints.Count)];
						catController.transform.position = catSpawnPoint.transform.position;
						catController.initializeCat(catSpawnPoint, this, this, this);
						catController.disableRhythm();
						catController.gameObject.SetActive(true);
					}
				})
				.AddTo(this);
		}

		/// <summary>
		/// 猫タップトリガーをクリックした時
		/// </summary>
		/// <returns>The cat as observable.</returns>
		IObservable<CatController> onClickCatAsObservable()
		{
			// タップ位置からusrayを飛ばして、触れたCollider情報取得。
			return CatTapTrigger.OnClickAsObservable()
				.Select(_ =>
					{
						// The tap trigger is a full-screen button; the hit cat is found by a 2D
						// raycast from the main camera through the pointer position.
						var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
						return Physics2D.Raycast(ray.origin,ray.direction);
					})
				// どこにもColliderが当たってない時は、Collider情報null
				.Where(x => {return x.collider != null;})
				.Select(x => {return x.transform.gameObject.GetComponent<CatController>();});
		}

		/// <summary>
		/// ねこを去らせる。poolに新しくねこを追加させないといけない.
		/// </summary>
		public void requestCatLeave()
		{
			var leaveTarget = CatPool.findAll(x => {return x.gameObject.activeSelf && !x.Leaving;});
			foreach (var cat in leaveTarget)
			{
				// Only cats on screen and not already leaving are sent off, each toward a random
				// spawn point of them all.
				cat.requestLeave(CatSpawnPoints[UnityEngine.Random.Range(0, CatSpawnPoints.Count)]);
			}
		}

		/// <summary>
		/// 新しく出現する猫の待機場所を取得する.
		/// </summary>
		/// <returns>The wait point.</returns>
		public GameObject getWaitPoint()
		{
			// Any wait point may be returned, including one another cat already uses.
			var index = UnityEngine.Random.Range(0, CatWaitPoints.Count);
			return CatWaitPoints[index];
		}

		public float getClimaxRate()
		{
			return Climax_Rate;
		}

		/// <summary>
		/// 今ポーズ状態かどうか
		/// </summary>
		/// <returns><c>true</c>, if pause was ised, <c>false</c> otherwise.</returns>
		public bool isPause()
		{
			// The menu never pauses its cats.
			return false;
		}
	}
}
