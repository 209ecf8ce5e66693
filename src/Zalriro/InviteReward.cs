/*
 * Invite-reward menu screen whose only behaviour is a Back button that pops the active menu
 * through MenuController, with the subscription released alongside this component.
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
    public class InviteReward : MyMonoBehaviour
    {
        [SerializeField]
        Button
            BackButton;

        void Start()
        {
            BackButton.OnClickAsObservable()
                .Subscribe(_ => UniqueComponent<MenuController>.Instance.popActiveMenu())
                .AddTo(this);
        }
    }
}
