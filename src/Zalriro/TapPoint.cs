/*
 * A tappable lane point that forwards presses and releases to the game controller under its Id and
 * flashes a judgement graphic. onPress and onRelease drive a reactive flag whose changes call
 * pointDown or pointUp. complete shows one of the Decisions objects for a second, on a timer that
 * is cancelled when replaced or when the object is destroyed.
 */
using UnityEngine;
using Velrono.Unity;
using UniRx;
using UniRx.Triggers;

namespace Zalriro
{
    public class TapPoint : MyMonoBehaviour
    {
        public enum Result : int
        {
            Miss,
            Good,
            Great,
            Perfect
        }

        [SerializeField]
        private int Id;

        [SerializeField]
        private GameObject[] Decisions;

        private ReactiveProperty<bool> Pressed { get; set; }

        private System.IDisposable DecisionAlarm { get; set; }

        void Start()
        {
            Pressed = new ReactiveProperty<bool>();
            // Skip(1) drops the initial false emitted on subscribe, so no pointUp fires at start.
            // Forced notifications let repeated presses each reach the controller.
            Pressed.Skip(1).Subscribe(isPressed => {
                if (isPressed)
                {
                    GameController.Instance.pointDown(Id);
                }
                else
                {
                    GameController.Instance.pointUp(Id);
                }
            }).AddTo(this);

            this.gameObject.OnDestroyAsObservable().Subscribe(
                _ =>
                {
                    if (DecisionAlarm != null)
                    {
                        DecisionAlarm.Dispose();
                    }
                }).AddTo(this);
        }

        private string getText(Result result)
        {
            switch (result)
            {
                case Result.Miss:
                    return "<color=red>Cppai</color>";
                case Result.Good:
                    return "<color=lime>Bimyou</color>";
                case Result.Great:
                    return "<color=cyan>Azayaka</color>";
                case Result.Perfect:
                    return "<color=yellow>Sugosugi</color>";
            }
            return string.Empty;
        }

        public void complete(Result result)
        {
            foreach (var item in Decisions)
            {
                item.SetActive(false);
            }

            // Indexes by enum value, so Decisions needs at least four entries ordered Miss, Good,
            // Great, Perfect.
            var decision = Decisions[(int)result];
            decision.SetActive(true);
            // Cancelling the previous timer stops it from hiding a graphic shown now or clearing
            // the new handle.
            if (DecisionAlarm != null)
            {
                DecisionAlarm.Dispose();
            }
            DecisionAlarm = Alarm.timer(1f).Subscribe(_ =>
            {
                DecisionAlarm = null;
                decision.SetActive(false);
            });
        }

        public void onPress()
        {
            Pressed.SetValueAndForceNotify(true);
        }

        public void onRelease()
        {
            Pressed.SetValueAndForceNotify(false);
        }

    }
}
