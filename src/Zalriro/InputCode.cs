/*
 * Sends a reward code typed into an input field to the server and applies the result. A Send click
 * runs WebAPI.completeRewardCode through EtcHelper.ProcessWaiting; on success the field is reset,
 * gv takes the response and a MessageBox confirms, while a failure hides NowLoading and goes to
 * ErrorHelper.defaultError.
 */
using UnityEngine.SceneManagement;
using UniRx;
using Velrono.Unity;
using Velrono.Unity.Utils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using System.Text;
using Zalriro.Helper;
namespace Zalriro
{
    public class InputCode : MyMonoBehaviour
    {
        [SerializeField]
        Button
            SendCodeButton,
            BackButton;
        [SerializeField]
        InputField
            CodeField;

        void Start()
        {
            // Back uses the plain click stream rather than the click-and-sound helper that the
            // Send button uses.
            BackButton.OnClickAsObservable()
                .Subscribe(_ => UniqueComponent<MenuController>.Instance.popActiveMenu())
                .AddTo(this);
            // Every click issues a fresh request; the inner subscription is also tied to this
            // component, so it ends when the component is destroyed.
            SendCodeButton.onClickAndSoundPlayAsObservable()
                .Subscribe(_ =>
                           {
                               EtcHelper.ProcessWaiting(() => WebAPI.completeRewardCode(CodeField.text))
                                   .Subscribe(response =>
                                              {
                                                  CodeField.text = "ここにコードを入れてね";
                                                  UniqueComponent<gv>.Instance.applyInputCode(response);
                                                  // The gift hint line is added only when
                                                  // response.Reward has at least one entry; with an
                                                  // empty Reward the message is just the completion
                                                  // line.
                                                  var message = new StringBuilder().Append("コード入力かんりょう")
                                                                        .Append(response.Reward.Length > 0 ? "\nギフトをチェックしてね" : string.Empty).ToString();
                                                  UniqueComponent<MessageBox>.Instance.confirm("コードにゅうりょく", message);
                                              },
                                              e =>
                                              {
                                                  UniqueComponent<NowLoading>.Instance.hide();
                                                  ErrorHelper.defaultError(e);
                                              })
                                   .AddTo(this);
                           }
                          )
                .AddTo(this);
        }
    }
}
