/*
 * Invite screen that composes a message with the user's invite code and the iOS and Android invite
 * links, then opens LINE's text-sharing URL with it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using Velrono.Unity;
using Velrono.Unity.Utils;
namespace Zalriro
{
    public class LINEInvite : MyMonoBehaviour
    {
        [SerializeField]
        Button
            LINEInviteButton,
            BackButton;

        void Start()
        {
            // Back skips the sound helper that the invite button uses.
            BackButton.OnClickAsObservable()
                .Subscribe(_ => UniqueComponent<MenuController>.Instance.popActiveMenu())
                .AddTo(this);

            LINEInviteButton.onClickAndSoundPlayAsObservable()
                .Subscribe(_ => sendLINE())
                .AddTo(this);
        }

        void sendLINE()
        {
            string text = string.Format(
                              "招待コード：\n{0}\n\niOSをお使いの方はこちら↓\n{1}\n\nAndroid端末をお使いの方はこちら↓\n{2}",
                              UniqueComponent<gv>.Instance.My.InviteCode,
                              GameConfig.Invite_Url_IOS,
                              GameConfig.Invite_Url_Android);
            // The whole message is escaped with Uri.EscapeUriString before becoming the query
            // string, so its line breaks and Japanese text are percent-encoded.
            string urlEscaped = System.Uri.EscapeUriString(text);
            Application.OpenURL(string.Format("http://line.me/R/msg/text/?{0}", urlEscaped));
        }
    }
}
