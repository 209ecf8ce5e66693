/*
 * Plays a looping flipbook effect on a UI Image. While play is active, a timer steps through
 * EffectSprites every Animation_Flip_Time seconds, and each frame the image is kept at Parent's
 * position. stop hides the image and cancels the timers; IsUsing is only stored here for use by
 * the effect manager.
 */
using Velrono.Unity;

using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro
{
    public class EffectAnimator : MonoBehaviour
    {

        /// <summary>
        /// アニメーションの切り替わる時間
        /// </summary>
        public const float Animation_Flip_Time = 0.25f;

        /// <summary>
        /// エフェクトに使用するスプライトリスト
        /// </summary>
        [SerializeField]
        private Sprite[] EffectSprites = null;

        /// <summary>
        /// エフェクトを表示するイメージ
        /// </summary>
        [SerializeField]
        private Image EffectImage = null;

        /// <summary>
        /// 再生中かどうか
        /// </summary>
        public bool IsPlaying { get; set; }

        /// <summary>
        /// アラームのクリアー管理
        /// </summary>
        private CompositeDisposable AlarmDisposable { get; set; }

        /// <summary>
        /// スプライトの配列のカウンタ
        /// </summary>
        private int SpriteIndex { get; set; }

        /// <summary>
        /// エフェクト管理クラスから使用されているかどうか
        /// </summary>
        public bool IsUsing { get; set; }

        /// <summary>
        /// Awake
        /// </summary>
        private void Awake()
        {
            // The composite is tied to this object, so any running interval is disposed when it is
            // destroyed.
            this.AlarmDisposable = new CompositeDisposable();
            this.AlarmDisposable.AddTo(this);
        }

        /// <summary>
        /// 更新
        /// </summary>
        private void Update()
        {
            // The image follows Parent in x and y, with z pinned to 0 and scale reset to 1 every
            // frame.
            if (Parent != null)
            {
                var pos = Parent.transform.position;
                EffectImage.gameObject.transform.position = new Vector3(pos.x, pos.y, 0);
                EffectImage.gameObject.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// 再生
        /// </summary>
        public void play()
        {
            this.IsPlaying = true;
            EffectImage.gameObject.SetActive(true);
            // Each call adds another interval to AlarmDisposable, and stop clears all of them at
            // once.
            this.startAlarm();
        }

        /// <summary>
        /// 親オブジェクト
        /// </summary>
        [NonSerialized]
        public GameObject Parent;

        /// <summary>
        /// 停止
        /// </summary>
        public void stop()
        {
            this.IsPlaying = false;
            EffectImage.gameObject.SetActive(false);
            this.stopAlarm();
        }

        /// <summary>
        /// アラーム開始
        /// </summary>
        private void startAlarm()
        {
            Alarm.interval(Animation_Flip_Time)
                .Subscribe(_ =>
                {
                    // The index wraps around; with four sprites it goes 1, 2, 3, 0. It is not
                    // reset by stop, so a replay continues from the last sprite shown.
                    SpriteIndex = (SpriteIndex + 1) % EffectSprites.Length;
                    EffectImage.sprite = EffectSprites[SpriteIndex];
                })
                .AddTo(this.AlarmDisposable);
        }

        /// <summary>
        /// アラーム停止
        /// </summary>
        private void stopAlarm()
        {
            // Clear disposes the intervals but keeps the composite usable, so a later play can add
            // new ones.
            this.AlarmDisposable.Clear();
        }
    }
}
