/*
 * Lists the rewards of the event being held, rebuilding the rows on every activation, and closes
 * the menu from its back button.
 */
using UnityEngine;
using System.Linq;
using Velrono.Unity;
using UnityEngine.UI;
using Velrono.Unity.Extensions;
using Velrono.Unity.Utils;
using UniRx;

namespace Zalriro
{
	public class RewardDetails : MyMonoBehaviour
	{
		[SerializeField] private Button BackButton = null;
		[SerializeField] private GameObject RewardNodeParent = null;

		private void Start()
		{
			BackButton.onClickAndSoundPlayAsObservable("Cancel").Subscribe(_ =>
				{
					UniqueComponent<MenuController>.Instance.popActiveMenu();
				}).AddTo(this);
		}

		private void OnEnable()
		{
			// Old rows are removed first so reopening does not duplicate them.
			this.RewardNodeParent.DestroyAllChilds();

			gv.EventInfo nowEvent = UniqueComponent<gv>.Instance.getEventBeingHeld();

			if (nowEvent != null)
			{
				var eventRewardList = UniqueComponent<gv>.Instance.getEventRewardList(nowEvent.EventId);

				// Null when the player has no record for this event; RewardNode then leaves every
				// reward unmarked.
				var userInfo = UniqueComponent<gv>.Instance.UserEventInfoList.FirstOrDefault(info => info.EventId == nowEvent.EventId);

				foreach (var eventReward in eventRewardList)
				{
					RewardNode.create(this.RewardNodeParent, eventReward, userInfo);
				}
			}
		}
	}
}
