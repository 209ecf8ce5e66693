/*
 * Gates the terms-of-use screen. The accept and decline buttons start disabled and become usable
 * only after the user opens the terms page. Accepting moves on to name entry, and declining shows
 * a message box instead of leaving the screen.
 */
using Velrono.Unity;
using Velrono.Unity.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro {
    public class PolicyAgreement : MyMonoBehaviour {
        [SerializeField]
        private Button OkButton;
        [SerializeField]
        private Button NoButton;
        [SerializeField]
        private Button OpenButton;
        [SerializeField]
        private Button PrivacyPolicyButton;
                
        void Start() {
            OkButton.interactable = false;
            NoButton.interactable = false;

            OkButton.OnClickAsObservable()
                   .Subscribe(_ => { SceneCoordinator.Instance.toNameEntry (); })
                   .AddTo(this);

            NoButton.OnClickAsObservable()
                    .Subscribe(_ => { UniqueComponent<MessageBox>.Instance.show("利用規約", "「ねこび〜と」を\nご利用頂くには、\n「利用規約」に同意して頂く\n必要があります。", null, false); })
                    .AddTo(this);

            // This handler is the only place the two choice buttons are re-enabled, so the user
            // cannot accept or decline before opening the terms page at least once.
            OpenButton.OnClickAsObservable()
                      .Subscribe(_ => {
                                       OkButton.interactable = true;
                                       NoButton.interactable = true;
                                       Application.OpenURL(GameConfig.Policy_Agreement_Url);
                                     })
                      .AddTo(this);
            
            PrivacyPolicyButton.OnClickAsObservable()
                      .Subscribe(_ => { Application.OpenURL(GameConfig.Privacy_Policy_Url); })
                      .AddTo(this);
        }
    }
}
