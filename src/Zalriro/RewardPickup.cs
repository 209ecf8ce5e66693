/*
 * Fills the pickup slots with the picture and name of each cat in the event's pickup reward list.
 * Entry i of the list goes to CatPositions[i].
 */
using UnityEngine;
using Velrono.Unity;
using Velrono.Unity.Utils;
using UnityEngine.UI;
using System.Linq;
using UniRx;

namespace Zalriro
{
	public class RewardPickup : MyMonoBehaviour
	{
		[SerializeField] private Button BackButton = null;
		[SerializeField] private GameObject[] CatPositions = null;

		private void Start()
		{
			BackButton.onClickAndSoundPlayAsObservable("Cancel").Subscribe(_ =>
				{
					UniqueComponent<MenuController>.Instance.popActiveMenu();
				}).AddTo(this);

			for (int i = 0; i < UniqueComponent<gv>.Instance.EventPickUpRewardInfoList.Count(); ++i)
			{
				// The loop variable is copied because the load callback runs later and would
				// otherwise see i's value after the loop ends.
				int index = i;
				switch (UniqueComponent<gv>.Instance.EventPickUpRewardInfoList[i].Type) 
				{
					// Only Cat entries are loaded as cats; other types leave their position
					// unchanged.
					case (int)gv.ItemType.Cat:
					{
						CatInfoLoader.load(UniqueComponent<gv>.Instance.EventPickUpRewardInfoList[i].ItemId).Subscribe(catInfo =>
							{
								CatPositions[index].GetComponent<Image>().sprite = catInfo.Cat;

								Text text = CatPositions[index].GetComponentInChildren<Text>();

								// The name label is optional per slot; without one, only the
								// picture is set.
								if (text != null)
								{
									text.text = catInfo.Name;
								}
							}).AddTo(this);
						break;
					}
				}
			}
		}
	}
}
