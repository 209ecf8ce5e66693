/*
 * Only wires the back button: its click stream, tagged "Cancel", pops the active menu, and AddTo
 * ties the subscription to this component.
 */
using Velrono.Unity;
using Velrono.Unity.Utils;
using UnityEngine.UI;
using UniRx;
namespace Zalriro
{
    public class Specified_Commercial_Transaction_Menu : MyMonoBehaviour
    {
        [UnityEngine.SerializeField]
        Button  BackButton;

        // Use this for initialization
        void Start ()
        {
            BackButton.onClickAndSoundPlayAsObservable("Cancel")
                .Subscribe(_ =>
                {
                    MenuController.Instance.popActiveMenu();
                })
                .AddTo(this);
        }
    }
}
