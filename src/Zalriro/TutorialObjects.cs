/*
 * Drives the tutorial overlay: the tap marker, highlight markers, message window, sprite window,
 * click guard and skip button. An executor activates it, shows each step through the set and
 * active methods, and waits on the click observables to advance. Up to two targets sit in
 * AttentionPair. Every LateUpdate, a filled slot moves its marker onto its target's screen
 * position and copies the target's size, while a cleared slot leaves its marker where it is. The
 * skip button asks for confirmation and, on Yes, calls the executor's skip.
 */
using Velrono.Unity.Utils;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Velrono.Unity.UI;

namespace Zalriro
{
    public class TutorialObjects : UniqueComponent<TutorialObjects>
    {
        [SerializeField]
        Button TapPoint;
        [SerializeField]
        RectTransform TapPointOffset;
        [SerializeField]
        RectTransform[] AttentionPoints;
        [SerializeField]
        RectTransform[] AttentionPointOffset;
        [SerializeField]
        RectTransform MessageWindow;
        [SerializeField]
        RectTransform Neko;
        [SerializeField]
        Text Message;
        [SerializeField]
        GameObject SpriteWindow;
        [SerializeField]
        Image SpriteWindowImage;
        [SerializeField]
        Button Clickguard;
        [SerializeField]
        Button SkipButton;

        private TutorialExecuter Executor { get; set; }
        /// <summary>
        /// Slot 0 is shared by the tap point and the first attention point, and slot 1 belongs to
        /// the second attention point. A null slot stops its marker from following anything.
        /// </summary>
        private Tuple<Graphic, Vector2, RectTransform, RectTransform>?[] AttentionPair { get; set; }

        public enum Pivot
        {
            Top,
            Center,
            Bottom
        }

        public void activateTutorial(TutorialExecuter executor)
        {
            Executor = executor;
            setActiveTutorial(true);
        }

        public void deactivateTutorial()
        {
            Executor = null;
            setActiveTutorial(false);
        }

        /// <summary>
        /// Both directions hide every marker and window and clear both slots; only the click
        /// guard's visibility depends on isActive.
        /// </summary>
        private void setActiveTutorial(bool isActive)
        {
            activeAttentionPoint(false, AttentionPoints.Length);
            activeTapPoint(false);
            activeMessageWindow(false);
            activeSpriteWindow(false);
            resetAttentionPoint();
            Clickguard.gameObject.SetActive(isActive);
        }

        public void activeTapPoint(bool isActive)
        {
            TapPoint.gameObject.SetActive(isActive);

            // Hiding clears both slots, not only the tap point's, so a visible attention marker
            // also stops tracking.
            if (!isActive)
                resetAttentionPoint();
        }

        public void activeAttentionPoint(bool isActive, int count)
        {
            // Take allows a count larger than the array; extra points are simply not there to
            // toggle.
            foreach (var point in AttentionPoints.Take(count))
                point.gameObject.SetActive(isActive);

            if (!isActive)
                resetAttentionPoint();
        }

        public void activeMessageWindow(bool isActive)
        {
            MessageWindow.gameObject.SetActive(isActive);
        }

        public void activeSpriteWindow(bool isActive)
        {
            SpriteWindow.SetActive(isActive);
        }

        public void setAttentionPoint(Graphic[] targets)
        {
            // targets[i] goes to slot i with a zero offset. More than two targets, or more than
            // the marker arrays hold, throws IndexOutOfRangeException.
            for (int i = 0; i < targets.Length; i++)
                AttentionPair[i] = Tuple.Create(targets[i], Vector2.zero, AttentionPoints[i], AttentionPointOffset[i]);
        }

        public void setTapPoint(Button target, Vector2 offset)
        {
            // Overwrites slot 0, replacing any first attention target.
            AttentionPair[0] = Tuple.Create(target.image as Graphic, offset, TapPoint.GetComponent<RectTransform>(), TapPointOffset);
        }

        public void resetAttentionPoint()
        {
            for (int i = 0; i < AttentionPair.Length; i++)
                AttentionPair[i] = null;
        }

        /// <summary>
        /// Center leaves the window at the origin. With sizeDelta.y = 200, Top gives y = 320 - 100
        /// = 220, and Bottom gives -320 + 100 = -220 and also moves Neko from y -60 to 30.
        /// </summary>
        public void setMessageWindow(string msg, Pivot pivot)
        {
            Vector3 layout = Vector3.zero;
            Vector3 neko = new Vector3(430, -60);

            switch (pivot)
            {
                case Pivot.Top:
                    layout.y = 320 + MessageWindow.sizeDelta.y * -0.5f;
                    break;

                case Pivot.Bottom:
                    layout.y = -320 + MessageWindow.sizeDelta.y *  0.5f;
                    neko.y = 30;
                    break;
            }

            MessageWindow.localPosition = layout;
            Message.text = msg;
            Neko.localPosition = neko;
        }

        public void setSpriteWindow(Sprite sprite)
        {
            SpriteWindowImage.sprite = sprite;
        }

        public void setSkipButton(bool isHide)
        {
            SkipButton.gameObject.SetActive(!isHide);
        }

        public System.IObservable<Unit> onClickTapPointAsync(Button target)
        {
            // Nothing runs until the observable is subscribed. On the first TapPoint click, it
            // sends target a synthesized pointer click built on the current EventSystem and then
            // completes.
            return TapPoint.OnClickAsObservable().Take(1)
                .Do(_ => {
                    target.OnPointerClick(new PointerEventData(EventSystem.current));
                });
        }

        public System.IObservable<Unit> onClickMessageWindowAsync()
        {
            // Emits once, on the first click of the click guard, and then completes.
            return Clickguard.onClickAndSoundPlayAsObservable("Button").Take(1);
        }

        /// <summary>
        /// 指定した座標から座標を計算して対象に位置を合わせる。
        /// </summary>
        private void setTargetPosition(Graphic target, Vector2 offset, RectTransform dest, RectTransform destOffset)
        {
            // The offset goes to destOffset's anchored position, apart from the placement of dest
            // itself.
            destOffset.anchoredPosition = offset;

            // An overlay canvas is already in screen coordinates, so its position is copied
            // directly. Camera and world-space canvases are projected to a screen point through
            // Camera.main. Any other mode leaves the position unchanged.
            switch (target.canvas.renderMode)
            {
                case RenderMode.ScreenSpaceOverlay:
                    dest.position = target.rectTransform.position;
                    break;

                case RenderMode.ScreenSpaceCamera:
                case RenderMode.WorldSpace:
                    dest.transform.position = RectTransformUtility.WorldToScreenPoint(Camera.main, target.transform.position);
                    break;
            }

            // スプライトのサイズが基本異なるので、
            // 強調アニメーションで使用している以下の変数をコピーしている。
            dest.sizeDelta = target.rectTransform.sizeDelta;
        }

        protected override void initialize()
        {
            // Two slots, both null until a target is set.
            AttentionPair = new Tuple<Graphic, Vector2, RectTransform, RectTransform>?[2];
        }

        void Start()
        {
            SkipButton.onClickAndSoundPlayAsObservable("Button")
                .Where(_ => Executor != null)
                .Subscribe(_ =>
                {
                    deactivate();
                    MessageBox.Instance.yesNo("かくにん", "チュートリアルをスキップする？", Selected =>
                    {
                        if (Selected == MessageBox.Selected.Yes)
                        {
                            Executor.skip();
                        }
                        else
                        {
                            // Any answer other than Yes calls activate(true) instead of skipping.
                            activate(true);
                        }
                    });
                })
                .AddTo(this);

            // Applied every LateUpdate so the marker keeps following a target that moves or
            // animates. AddTo(this) ends both subscriptions together with this component.
            this.gameObject.LateUpdateAsObservable()
                .Select(_ => AttentionPair[0])
                .Where(pair => pair != null)
                .Subscribe(pair => setTargetPosition(pair.Value.Item1, pair.Value.Item2, pair.Value.Item3, pair.Value.Item4))
                .AddTo(this);

            this.gameObject.LateUpdateAsObservable()
                .Select(_ => AttentionPair[1])
                .Where(pair => pair != null)
                .Subscribe(pair => setTargetPosition(pair.Value.Item1, pair.Value.Item2, pair.Value.Item3, pair.Value.Item4))
                .AddTo(this);
        }
    }
}
