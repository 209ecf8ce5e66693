/*
 * Drives the options menu. Start subscribes each button to an action, and most of those actions
 * hand off to the shared MenuController. The contact button instead builds a prefilled support
 * email and opens it through the platform's mailto handler. Every subscription is bound to this
 * component with AddTo, so each one is disposed when the component is destroyed.
 */
using System;
using Velrono.Unity;
using Velrono.Unity.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Zalriro {
    public class OptionsMenu : MyMonoBehaviour {
        [SerializeField]
        private Button SettingsButton;
        [SerializeField]
        private Button LINEInviteButton;
        [SerializeField]
        private Button HelpButton;
        [SerializeField]
        private Button CreditButton;
        [SerializeField]
        [Multiline]
        private string Credit;
        [SerializeField]
        private Button SCTButton;
        [SerializeField]
        private Button InputCode;
        [SerializeField]
        private Button ContactButton;
        [SerializeField]
        private Button BackButton;

        /// <summary>
        /// Builds a mail draft whose body starts with blank lines for the user's own message. A
        /// separator follows, then the player's Id and Name, the device model, OS, game version and
        /// system language, so support can identify the account and the environment.
        /// </summary>
        private void showMenuOtherInquiry()
        {
            string subject = "ねこび〜と に関する問い合わせ";
            string device = SystemInfo.deviceModel;
            
            String body = "\n\n\n\n---------以下の内容は消去せずに送信してください---------\n"  + 
                          "ID : " + UniqueComponent<gv>.Instance.My.Id + "\n" +
                          "Name : " + UniqueComponent<gv>.Instance.My.Name + "\n" +
                          "Device : " + device + "\n" +
                          "OS : " + SystemInfo.operatingSystem + "\n" +
                          "Ver : " + GameConfig.Version + "\n" +
                          "Language : " + Application.systemLanguage + "\n";
            
            // Both parts are percent-encoded before being joined into the URI, so a newline
            // becomes %0A and a space becomes %20. This keeps the multi-line body and the
            // non-ASCII subject intact, and an '&' in a player name cannot start a new query
            // field.
            body = Uri.EscapeDataString (body);
            subject = Uri.EscapeDataString (subject);
            
            Application.OpenURL("mailto:support@mail.example?subject=" + subject + "&body=" + body);
        }
        
        /// <summary>
        /// Each button plays its sound key before its handler runs: the back button uses "Cancel"
        /// and every other button uses "Button". Back pops the active menu rather than opening
        /// another one.
        /// </summary>
        void Start() {
            SettingsButton.onClickAndSoundPlayAsObservable("Button")
                         .Subscribe(_ => UniqueComponent<MenuController>.Instance.toSettings())
                         .AddTo(this);
            HelpButton.onClickAndSoundPlayAsObservable("Button")
                         .Subscribe(_ => UniqueComponent<MenuController>.Instance.toHelp())
                         .AddTo(this);
            LINEInviteButton.onClickAndSoundPlayAsObservable("Button")
                         .Subscribe(_ => UniqueComponent<MenuController>.Instance.toLINEInvite())
                         .AddTo(this);
            // The credits come from the multiline text set in the inspector and are shown in a
            // confirm dialog, with no callback passed.
            CreditButton.onClickAndSoundPlayAsObservable("Button")
                         .Subscribe(_ => UniqueComponent<MessageBox>.Instance.confirm("クレジット", Credit, null))
                         .AddTo(this);
            SCTButton.onClickAndSoundPlayAsObservable("Button")
                         .Subscribe(_ => UniqueComponent<MenuController>.Instance.toSCT())
                         .AddTo(this);
            InputCode.onClickAndSoundPlayAsObservable("Button")
                        .Subscribe(_ => UniqueComponent<MenuController>.Instance.toInputSerialCode())
                        .AddTo(this);
            ContactButton.onClickAndSoundPlayAsObservable("Button")
                         .Subscribe(_ => showMenuOtherInquiry())
                         .AddTo(this);
            BackButton.onClickAndSoundPlayAsObservable("Cancel")
                         .Subscribe(_ => UniqueComponent<MenuController>.Instance.popActiveMenu())
                         .AddTo(this);
        }
    }
}
