/*
 * Turns a help-list button into a caption and a message popup. At Start it writes Caption to its
 * label, and on click it shows Caption and Message in the shared MessageBox.
 */
using Velrono.Unity;
using Velrono.Unity.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro
{
    /// <summary>
    /// ヘルプリストのボタン
    /// </summary>
    public class HelpNode : MyMonoBehaviour
    {
        [SerializeField]
        private Text NameText;

        /// <summary>
        /// ボタン名
        /// </summary>
        [SerializeField]
        private string Caption;

        /// <summary>
        /// 表示内容
        /// </summary>
        [Multiline]
        [SerializeField]
        private string Message;

        // Use this for initialization
        void Start()
        {       
            NameText.text = Caption;

            // Needs a Button on the same GameObject, which GetComponent looks up there.
            this.GetComponent<Button>()
                .onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ => 
                    UniqueComponent<MessageBox>.Instance.show(Caption, Message))
                .AddTo(this);
            
        }
    }
}
