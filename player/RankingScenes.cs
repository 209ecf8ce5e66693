// The scene table's ranking and event menus: the ranking list inside its scroll view and the message
// for a player not ranked, the event details' banner, and the reward pick-up's cat positions. Their
// rows come from Prefabs/RankingNode and Prefabs/RewardNode.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro.Player {
	public static partial class Scenes {
		const int PickupPositions = 3;

		// The rows go under the list, inside a scroll view that shows six 100-high rows.
		static void Ranking(RankingMenu menu) {
			var scroll = Add<ScrollRect>("RankingScroll", menu.transform);
			scroll.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(600f, 600f);
			Engine.Set(menu, "RankingNodeParent", Child("RankingNodeParent", scroll.transform));
			Engine.Set(menu, "NotRankinMessage", Label("NotRankinMessage", menu.transform, "ランキング圏外です"));
		}

		// The banner shows the event's start picture until the event has ended.
		static void EventDetails(EventDetails details) {
			var banners = new[] { Sprite("EventBanner/Start"), Sprite("EventBanner/End") };
			Engine.Set(details, "EventBannerList", banners);
			var banner = Add<Image>("EventBanner", details.transform);
			banner.sprite = banners[0];
			Engine.Set(details, "EventBanner", banner);
		}

		// Each position: the cat's picture and its name.
		static void RewardPickup(RewardPickup pickup) {
			Engine.Set(pickup, "CatPositions", Enumerable.Range(0, PickupPositions).Select(i => {
				var position = Add<Image>("CatPosition" + i, pickup.transform);
				Add<Text>("CatName", position.transform);
				return position.gameObject;
			}).ToArray());
		}
	}
}
