using UnityEngine;
using Velrono.Unity;
using UnityEngine.UI;

namespace Zalriro
{
	public class RewardNode : MyMonoBehaviour
	{
		[SerializeField] private Text Name = null;
		[SerializeField] private Text Level = null;
		[SerializeField] private GameObject Complete = null;

		public static void create(GameObject parent, gv.EventReward reward, gv.UserEventInfo userEventInfo)
        {
            RewardNode node = DynamicMenuNode.create<RewardNode>(null, parent);

			node.Name.text = reward.Name;
			node.Level.text = reward.Condition.getMessage();

			// Marks the reward done when the player's rank, or beat level, meets its condition;
			// never without progress in the event.
			node.Complete.SetActive(userEventInfo != null && reward.Condition.isAchievement(
				reward.Condition is RankingRewaedCondition ? userEventInfo.Rank : userEventInfo.BeatLevel));
        }
	}
}
