/*
 * Shows the player's name, cat-food count and limited cat-food count. Each frame it watches the
 * food value and the limited-food info and refreshes the text when either changes. Both buttons
 * play a sound. The cat-food button opens the food shop, and the limited one shows a message box
 * explaining event-only food.
 */
using Velrono;
using Velrono.Unity;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

using Velrono.Unity.Utils;

namespace Zalriro
{
	public class Status : MyMonoBehaviour
	{
		[SerializeField]
		private Text UserName;

		[SerializeField]
		private Text CatFood;

		[SerializeField]
		private Text LimitCatFood;

		[SerializeField]
		private Button CatFoodButton;

		[SerializeField]
		private Button LimitCatFoodButton;

		void updateUserCatFood()
		{
			// The format groups thousands, e.g. 12345 becomes 12,345, followed by a counter
			// suffix.
			CatFood.text = string.Format("{0:#,0}個", gv.Instance.My.UserCatFood);
		}

		void updateUserLimitCatFood()
		{
			LimitCatFood.text = string.Format("{0:#,0}個", gv.Instance.LimitedCatFoodInfo.Count);
		}

		void Start()
		{
			UserName.text = gv.Instance.My.Name;

			updateUserCatFood();
			updateUserLimitCatFood();
            
			gameObject.ObserveEveryValueChanged(_=>gv.Instance.My.UserCatFood)
			          .Subscribe(_=>{updateUserCatFood();})
			          .AddTo(this);
			
			// The watch emits its first value at once, so the limited button's visibility is set
			// on the first frame. After that it updates only when LimitedCatFoodInfo itself
			// compares unequal to the last frame's value.
			gameObject.ObserveEveryValueChanged(_ => gv.Instance.LimitedCatFoodInfo)
			          .Subscribe(_ =>
			                     {
				                     LimitCatFoodButton.gameObject.SetActive(gv.Instance.LimitedCatFoodInfo.Count > 0);
				                     updateUserLimitCatFood();
			                     })
			          .AddTo(this);

			// "Button" picks the sound effect that plays on each click, in place of the default Ok
			// sound.
			CatFoodButton.onClickAndSoundPlayAsObservable("Button")
			             .Subscribe(_ =>
			                        {
				                        MenuController.Instance.toFoodShop();
			                        })
			             .AddTo(this);
			
			LimitCatFoodButton.onClickAndSoundPlayAsObservable("Button")
			             .Subscribe(_ =>
			                        {
				                        MessageBox.Instance.confirm("限定きゃっとふ〜ど", "イベント期間限定のきゃっとふ〜どだよ\nイベントが終了するとなくなるので\nイベント中に使用してね", null);
			                        })
			             .AddTo(this);
		}
	}
}
