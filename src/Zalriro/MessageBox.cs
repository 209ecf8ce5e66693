/*
 * A single shared modal dialog with a caption, a scrollable message, and either an OK button or a
 * Yes/No pair. show raises the click guard, scales the box in and stores the caller's handler. A
 * button press runs hide, which scales the box out and then deactivates it and drops the click
 * guard, unless another show happened meanwhile. Start hides the box one frame after startup.
 */
using UnityEngine;

using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

using Velrono.Unity;
using Velrono.Unity.Extensions;
using Velrono.Unity.Utils;

namespace Zalriro
{
    public class MessageBox : UniqueComponent<MessageBox> 
    {
        #region Inspectors

		[SerializeField] Text Caption;
		[SerializeField] GameObject Viewport;
		[SerializeField] ScrollRect ScrollRect;
		[SerializeField] Text Message;
		[SerializeField] RectTransform MessageTransform;

		[SerializeField] Button OK;
		[SerializeField] Button Yes;
		[SerializeField] Button No;
		[SerializeField] GameObject BlackOut;

        #endregion

        #region Inner classes

		public enum Selected {
			Yes,
			No,
			Ok
		}

        public delegate void EventHandler(Selected selected);
        public EventHandler Handler { get; private set; }
        /// <summary>
        /// Incremented by every show. hide compares it with its own snapshot to tell whether a
        /// newer dialog replaced the one being closed.
        /// </summary>
        private int ShowCount { get; set; }

        #endregion

        #region Unity inherit functions

		void Start()
        {
			Observable.NextFrame()
				.Subscribe(_ => {
					deactivate();
					this.BlackOut.SetActive(false);
				}).AddTo(this);
			
			// Each change of the message height triggers a re-check when Alarm.timer(0.1f) fires.
			// The scroll jumps to the top (1), and scrolling is enabled only if the message is
			// taller than the viewport. For example, a viewport 300 high scrolls a message 450
			// high but not one 250 high.
			this.gameObject.ObserveEveryValueChanged(self => MessageTransform.sizeDelta.y)
				.Subscribe(_ => {
					Alarm.timer(0.1f)
				      .Subscribe(timer => {
							var viewportSize 	= Viewport.GetComponent<RectTransform>().sizeDelta;
							ScrollRect.verticalNormalizedPosition = 1.0f;
							ScrollRect.enabled = viewportSize.y < MessageTransform.sizeDelta.y;
					  	}).AddTo(this);
				}).AddTo(this);

			this.gameObject.OnDisableAsObservable()
				.Subscribe(_ => ScrollRect.enabled = true)
		        .AddTo(this);

			// The OK button plays the Cancel sound, while Yes plays Ok.
			OK.onClickAndSoundPlayAsObservable(Zalriro.SoundPlayer.SFX.Cancel)
				.Subscribe(_ => hide(Selected.Ok))
		        .AddTo(this);
			Yes.onClickAndSoundPlayAsObservable(Zalriro.SoundPlayer.SFX.Ok)
				.Subscribe(_ => hide(Selected.Yes))
		        .AddTo(this);
			No.onClickAndSoundPlayAsObservable(Zalriro.SoundPlayer.SFX.Cancel)
				.Subscribe(_ => hide(Selected.No))
		        .AddTo(this);
		}

        #endregion

        #region Inner fucntions

		/// <summary>
		/// Handler is read on the press and called when the 0.5 s close animation ends. A show()
		/// during that time keeps its dialog open.
		/// </summary>
		private void hide(Selected selected) {
			var handler = Handler;
			var shown = ShowCount;
			this.gameObject.ScaleTo(
				width : 2,
				height: 0,
				time  : 0.5f,
				handler: () => {
					// Example: shown is 3, and a show() during the animation makes ShowCount 4.
					// The new box then stays open and its click guard stays up, yet this press's
					// handler still runs with its own selected value.
					if (shown == ShowCount) {
						deactivate();
						UniqueComponent<CommonUI>.Instance.disableClickGuard();
					}
					if (handler != null) {
						handler(selected);
					}
				}, 
				isIgnoreTimescale: true
			);
		}

        #endregion

        #region Public functions

        public void show(string caption, string message, EventHandler handler = null, bool yesno = false)
        {
			UniqueComponent<CommonUI>.Instance.enableClickGuard();
			ShowCount++;
			Caption.text = caption;
			Message.text = message;

			activate(true);
			this.gameObject.SetScale(2, 0);
			this.gameObject.ScaleTo(1, 1, 0.5f, null, true);

			Handler = handler;
			OK.gameObject.SetActive(!yesno);
			Yes.gameObject.SetActive(yesno);
			No.gameObject.SetActive(yesno);            
        }

        public void confirm(string caption, string message, EventHandler handler = null)
        {
			show(caption, message, handler, false);
        }

        public void yesNo(string caption, string message, EventHandler handler = null)
        {
			show(caption, message, handler, true);
        }

        #endregion 
    }
}
