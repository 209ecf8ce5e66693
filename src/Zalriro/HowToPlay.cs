/*
 * Wires the how-to-play menu's two buttons to the shared MenuController: Back pops the active menu
 * and Shop switches to the shop, with both subscriptions tied to this component's lifetime through
 * AddTo.
 */
using UnityEngine.SceneManagement;
using UniRx;
using Velrono.Unity;
using Velrono.Unity.Utils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace Zalriro
{
    public class HowToPlay : MyMonoBehaviour
    {
        [SerializeField]
        Button
            BackButton,
            ShopButton;

        void Start()
        {
            BackButton.onClickAndSoundPlayAsObservable("Cancel")
                .Subscribe(_ => UniqueComponent<MenuController>.Instance.popActiveMenu())
                .AddTo(this);
            ShopButton.onClickAndSoundPlayAsObservable()
                .Subscribe(_ => UniqueComponent<MenuController>.Instance.toShop())
                .AddTo(this);
        }
    }
}
