using UnityEngine.SceneManagement;
using UniRx;
using Stores;
using DeskCatsEx;
using Velrono.Unity;
using Velrono.Unity.Utils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RMC.Core.Messaging;
using RMC.Core.Messaging.Impl;
using RMC.Unity.Messaging;
namespace Zalriro
{
    /// <summary>
    /// Static page whose only behaviour is returning to the previous menu.
    /// </summary>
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
