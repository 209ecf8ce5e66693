/*
 * Small popup offering a choice between the food shop and the item shop. Each shop button plays
 * its sound and asks the shared MenuController to switch, while back uses the cancel sound and
 * closes the popup.
 */
using Velrono.Unity;
using Velrono.Unity.Utils;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Zalriro {
    public class PopupShopSelect : MyMonoBehaviour {
        [SerializeField]
        private Button BackButton;
        [SerializeField]
        private Button FoodShopButton;
        [SerializeField]
        private Button ItemShopButton;
        
        /// <summary>
        /// Subscriptions are tied to this component with AddTo, so they stop when the popup object
        /// is destroyed.
        /// </summary>
        void Start() {
            BackButton.onClickAndSoundPlayAsObservable("Cancel")
                  .Subscribe(_ => UniqueComponent<MenuController>.Instance.closePopupWindow())
                  .AddTo(this);
            FoodShopButton.onClickAndSoundPlayAsObservable("Button")
                  .Subscribe(_ => UniqueComponent<MenuController>.Instance.toFoodShop())
                  .AddTo(this);
            ItemShopButton.onClickAndSoundPlayAsObservable("Button")
                  .Subscribe(_ => UniqueComponent<MenuController>.Instance.toShop())
                  .AddTo(this);
        }
    }
}
