/*
 * Supplies UniRx helpers that turn waits in Unity into observables: a loading screen around async
 * work, iTween scaling, Animation and Animator completion, message box answers, slider tweens,
 * async resource loads and watching one key of a reactive dictionary. Most stream helpers take a
 * source and, for each value, start the effect and pass that same value on once the effect ends.
 * The overloads that extend a GameObject, Animation or Animator start from ReturnUnit, so a single
 * Unit drives the chain. Plain LINQ helpers for repeating elements and running totals sit
 * alongside.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Velrono.Unity.Utils;
using Velrono.Unity.Extensions;

namespace Zalriro.Helper {
	static class EtcHelper {
		/// <summary>
		/// timeout is in seconds; Timeout sends a TimeoutException through OnError when no value
		/// arrives within that span.
		/// </summary>
		public static IObservable<T> attachTimeout <T>(IObservable<T> observable, int timeout = GameConfig.Default_Timeout) {
			return observable.Timeout (TimeSpan.FromSeconds ((double)timeout));
		}

		/// <summary>
		/// NowLoading is shown before each source value reaches asyncProcess and hidden when a
		/// result arrives or an error passes, so with several values in flight the first result
		/// hides it.
		/// </summary>
		public static IObservable<R> ProcessWaiting <T, R> (this IObservable<T> observable, Func<T, IObservable<R>> asyncProcess) {
			return observable
				.Do (_ => {
					UniqueComponent <NowLoading>.Instance.show();
				})
				.SelectMany (param => { return asyncProcess (param); })
				.Do (_ => {
					UniqueComponent <NowLoading>.Instance.hide();
				}, _ => {
					UniqueComponent <NowLoading>.Instance.hide();
				});
		}

		/// <summary>
		/// ReturnUnit emits once, so asyncProcess runs exactly one time under the loading screen.
		/// </summary>
		public static IObservable<R> ProcessWaiting <R> (Func<IObservable<R>> asyncProcess) {
			return Observable.ReturnUnit ().ProcessWaiting (_ => {
				return asyncProcess ();
			});
		}

		public static IObservable<T> ScaleToAsObservable <T> (this IObservable<T> source, GameObject target, float width, float height, float time) {
			return source
				.SelectMany (param => {
					// The value is re-emitted from iTween's completion callback; disposing the
					// subscription stops every iTween on target.
					return Observable.Create <T> (observer => {
						target.ScaleTo (width, height, time, () => {
							observer.OnNext (param);
							observer.OnCompleted ();
						});
						return Disposable.Create (() => {
							iTween.Stop (target);
						});
					});
				});
		}

		public static IObservable<Unit> ScaleToAsObservable (this GameObject source, float width, float height, float time) {
			return Observable.ReturnUnit ().ScaleToAsObservable (source, width, height, time);
		}

		public static IObservable<T> WaitFinishAnimation <T> (this IObservable<T> source, Animation animation) {
			return source
				.SelectMany (param => {
					// Polls each frame and passes the value on at the first polled frame where the
					// animation is not playing, which is immediate if nothing is playing.
					return Observable.EveryUpdate ().First (_2 => {
						return !animation.isPlaying;
					}).Select (_2 => param);	// 再生が終わったら送る
				});
		}

		/// <summary>
		/// This overload only activates the object and waits; it never calls Play, so an idle
		/// animation ends the wait on the first polled frame.
		/// </summary>
		public static IObservable<T> PlayAnimationAsObservable <T> (this IObservable<T> source, Animation animation, bool deactivateAfterFinished) {
			return source
				.Do (_ => {
					animation.gameObject.SetActive (true);	// 念のためアクティブにしておく
				})
				.WaitFinishAnimation (animation)	// アニメーションの終了を待つ処理を挟んでから
				.Do (_ => {
					animation.gameObject.SetActive (!deactivateAfterFinished);	// 非アクティブにするか
				});
		}

		public static IObservable<Unit> PlayAnimationAsObservable (this Animation source, bool deactivateAfterFinished) {
			return Observable.ReturnUnit ().PlayAnimationAsObservable (source, deactivateAfterFinished);
		}

		public static IObservable<Unit> PlayAnimationAsObservable (this Animation source) {
			return source.PlayAnimationAsObservable (false);	// 表示したまま終わる
		}

		/// <summary>
		/// Plays the named clip and waits for it, leaving the object's active state unchanged.
		/// </summary>
		public static IObservable<T> PlayAnimationAsObservable <T> (this IObservable<T> source, Animation animation, string name) {
			return source
				.Do (_ => {
					animation.Play (name);	// 指定のアニメーションを再生
				})
				.WaitFinishAnimation (animation);	// アニメーションの終了を待つ処理を挟んでから
		}

		public static IObservable<Unit> PlayAnimationAsObservable (this Animation animation, string name) {
			return Observable.ReturnUnit ().PlayAnimationAsObservable (animation, name);
		}

		public static IObservable<T> WaitFinishAnimator <T> (this IObservable<T> source, Animator animator) {
			return source
				.SelectMany (param => {
					return Observable.EveryUpdate ().First (_ => {	// 毎フレーム
						// Only layer 0 is checked, and normalizedTime counts loops, so a looping
						// state passes once its first cycle completes.
						return animator.GetCurrentAnimatorStateInfo (0).normalizedTime >= 1;	// 終了したら
					}).Select (_ => param);	// 再生が終わったら送る
				});
		}

		public static IObservable<T> PlayAnimatorAsObservable <T> (this IObservable<T> source, Animator animator, bool deactivateAfterFinished) {
			return source
				.Do (_ => {
					animator.gameObject.SetActive (true);	// 念のためアクティブにしておく
				})
				.WaitFinishAnimator (animator)	// アニメーションの終了を待つ処理を挟んでから
				.Do (_ => {
					animator.gameObject.SetActive (!deactivateAfterFinished);	// 非アクティブにするか
				});
		}

		public static IObservable<Unit> PlayAnimatorAsObservable (this Animator source, bool deactivateAfterFinished) {
			return Observable.ReturnUnit ().PlayAnimatorAsObservable (source, deactivateAfterFinished);
		}

		public static IObservable <Unit> ConfirmAsObservable (this MessageBox source, string caption, string message) {
			return Observable.Create <Unit> (observer => {
				// One Unit is emitted whatever selection the dialog reports, then the stream
				// completes.
				UniqueComponent<MessageBox>.Instance.confirm (caption, message, selected => {
					observer.OnNext (Unit.Default);
					observer.OnCompleted ();
				});
				// The disposable is empty, so unsubscribing leaves the dialog open.
				return Disposable.Create (() => {});
			});
		}

		public static IObservable <MessageBox.Selected> YesNoAsObservable (this MessageBox source, string caption, string message) {
			return Observable.Create <MessageBox.Selected> (observer => {
				// Unlike the confirm version, this forwards the Selected value so callers can
				// branch on it.
				UniqueComponent<MessageBox>.Instance.yesNo (caption, message, selected => {
					observer.OnNext (selected);
					observer.OnCompleted ();
				});
				return Disposable.Create (() => {});
			});
		}

		public static IObservable<Unit> PlaySliderAnimationAsObservable (this Slider source, float before, float after, float frame) {
			return Observable.FromCoroutine <Unit>(
				(observer, ct) => playSliderAnimation (observer, ct, source, before, after, frame));
		}

		public static IEnumerator playSliderAnimation (IObserver<Unit> observer, CancellationToken ct, Slider slider, float before, float after, float frame) {
			// The loop runs for every whole i up to frame, so frame 2.5 gives steps 0, 1 and 2.
			for (var i = 0; i <= frame; i++) {
				if (ct.IsCancellationRequested) {
					yield break;
				}

				// Linear step: before 0, after 1, frame 4 sets 0, 0.25, 0.5, 0.75 and 1 over five
				// frames; frame 0 computes 0/0 and sets NaN.
				slider.value = i * (after - before) / frame + before;
				yield return null;
			}

			// Checked again after the last yield so a cancelled run neither sets the final value
			// nor emits.
			if (ct.IsCancellationRequested) {
				yield break;
			}

			// Writes after exactly, since a fractional frame stops the loop short of it.
			slider.value = after;
			observer.OnNext (Unit.Default);
			observer.OnCompleted ();
		}

		/// <summary>
		/// Repeats each element n times in place: [a, b] with 2 gives a, a, b, b; n 0 yields
		/// nothing and a negative n throws when enumerated.
		/// </summary>
		public static IEnumerable <T> Duplicate <T> (this IEnumerable <T> source, int n) {
			return source.SelectMany (x => Enumerable.Repeat (x, n));
		}

		public static IObservable <R> DelayForEach <T, R> (this IEnumerable <T> source, Func <T, R> func, int delayFrame = 1) {
			// func runs for an element when Concat moves on to it, and its result waits delayFrame
			// frames, so results come out one at a time in order.
			return source.Select (x => Observable.Return(func(x)).DelayFrame (delayFrame)).Concat ();
		}

		public static IObservable <T> WaitRequestAsync <T> (T asyncOperation) where T : AsyncOperation {
			// Emits the operation once, on the first polled frame where isDone is true, then
			// completes.
			return Observable.EveryUpdate ()
				.Select (_ => asyncOperation)
				.Where (x => x.isDone)
				.Take (1);
		}

		/// <summary>
		/// The as cast yields null when the asset is missing or not a T.
		/// </summary>
		public static IObservable <T> LoadResourceAsync <T> (string path) where T : UnityEngine.Object {
			return WaitRequestAsync (Resources.LoadAsync <T> (path))
				.Select (x => x.asset as T);	// assetプロパティからキャストして遠則値を送る
		}

		public static void Replace <K, V, T> (this ReactiveDictionary <K, V> source, IEnumerable <T> sequence, Func <T, K> keySelector, Func <T, V> valueSelector) {
			// Observers see the clear first, then one Add per element; a duplicate key makes Add
			// throw partway, keeping the entries already added.
			source.Clear ();
			foreach (var current in sequence) {
				source.Add (
					keySelector (current),
					valueSelector (current)
				);
			}
        }

		public static IObservable<V> ObserveValueUpdate<K, V> (this IReadOnlyReactiveDictionary<K, V> source, K key) {
			// Defer reads the current value at subscription time rather than when the observable
			// is built.
			return Observable.Defer(() => {
				var observeValueUpdate = Observable.Merge (
					// Addしたイベントでキーが一致したときの値
					source.ObserveAdd ().Where (x => x.Key.Equals(key)).Select (x => x.Value),
					// Replaceしたイベントでキーが一致したときの値
					source.ObserveReplace ().Where (x => x.Key.Equals (key)).Select (x => x.NewValue)
				);

				// DictionaryにKeyが含まれていれば、現在の値を即座に流して変更確認を始める
				V currentValue;
				if (source.TryGetValue (key, out currentValue)) {
					// Starts with the current value, then emits later Add and Replace values for
					// the key; equal consecutive values are dropped and removals are not reported.
					return observeValueUpdate.StartWith (currentValue).DistinctUntilChanged ();
				} else {
					return observeValueUpdate.DistinctUntilChanged ();
				}
			});
		}

		public static IEnumerable<T> Scan<T> (this IEnumerable<T> source, Func<T, T, T> selector) {
			// Yields the first element unchanged, then each running result: [1, 2, 3] with
			// addition gives 1, 3, 6; an empty source yields a single default(T).
			var value = source.FirstOrDefault ();
			yield return value;

			foreach (var item in source.Skip (1)) {
				value = selector (value, item);
				yield return value;
			}
		}
	}
}
