/*
 * Wires the help screen's back button to pop the active menu off the shared MenuController.
 */
using Velrono.Unity;
using Velrono.Unity.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro
{
    /// <summary>
    /// ヘルプ画面
    /// </summary>
    public class HelpMenu : MyMonoBehaviour
    {
        [SerializeField]
        private Button BackButton;

        // Use this for initialization
        void Start()
        {
            //戻るボタンを押したとき
            this.BackButton
                .onClickAndSoundPlayAsObservable("Cancel")
                .Subscribe(_ =>
                    UniqueComponent<MenuController>.Instance.popActiveMenu())
                .AddTo(this);
        }
    }
}
