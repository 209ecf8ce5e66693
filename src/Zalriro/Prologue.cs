/*
 * Ends the prologue on the first press of the next button and re-enables multi-touch. It sends the
 * player to the policy agreement when the stored name is empty, or to the main menu otherwise.
 */
using Velrono.Unity;
using Velrono.Unity.Utils;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Zalriro {
    public class Prologue : MyMonoBehaviour {
        [SerializeField]
        private Button NextButton;
                
        void Start() {
            NextButton.onClickAndSoundPlayAsObservable("Button")
                   .Take(1)
                   .Subscribe(_ => {
                                    Input.multiTouchEnabled = true;
                                    if (UniqueComponent<gv>.Instance.My.Name == string.Empty)
                                    {
                                        SceneCoordinator.Instance.toPolicyAgreement();
                                    }
                                    else
                                    {
                                        SceneCoordinator.Instance.toMainMenu();
                                    }
                                    UniqueComponent<gv>.Instance.updateLoginCommercialKeyAll(); 
                                })
                   .AddTo(this);
        }
    }
}
