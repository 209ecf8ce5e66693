// Stand-in for UniRx's Observable operators and factories (UniRx asset, not available here): each hands on
// to System.Reactive; time runs on FrameLoop's clock and frame streams on its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Runtime.ExceptionServices;
using UniRx.Triggers;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx {
	public static class Observable {
		public static IObservable<T> Return<T>(T value) { return Rx.Return(value); }
		public static IObservable<Unit> ReturnUnit() { return Rx.Return(Unit.Default); }
		public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) { return Rx.Create(subscribe); }
		public static IObservable<T> Throw<T>(Exception error) { return Rx.Throw<T>(error); }
		public static IObservable<T> Defer<T>(Func<IObservable<T>> factory) { return Rx.Defer(factory); }

		public static IObservable<long> Timer(TimeSpan dueTime) { return Rx.Timer(dueTime, FrameLoop.Clock); }
		public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) { return Rx.Timer(dueTime, period, FrameLoop.Clock); }
		public static IObservable<long> Interval(TimeSpan period) { return Rx.Interval(period, FrameLoop.Clock); }
		public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) { return Rx.Delay(source, dueTime, FrameLoop.Clock); }
		public static IObservable<T> Throttle<T>(this IObservable<T> source, TimeSpan dueTime) { return Rx.Throttle(source, dueTime, FrameLoop.Clock); }
		public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime) { return Rx.Timeout(source, dueTime, FrameLoop.Clock); }

		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.Where(source, predicate); }
		public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) { return Rx.Select(source, selector); }
		public static IObservable<R> SelectMany<T, R>(this IObservable<T> source, Func<T, IObservable<R>> selector) { return Rx.SelectMany(source, selector); }
		public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) { return Rx.Do(source, onNext); }
		public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) { return Rx.Do(source, onNext, onError); }
		public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) { return Rx.Select(source, _ => Unit.Default); }
		public static IObservable<T> First<T>(this IObservable<T> source) { return Rx.FirstAsync(source); }
		public static IObservable<T> First<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.FirstAsync(source, predicate); }
		public static IObservable<T> Take<T>(this IObservable<T> source, int count) { return Rx.Take(source, count); }
		public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.TakeWhile(source, predicate); }
		public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) { return Rx.TakeUntil(source, other); }
		public static IObservable<T> Skip<T>(this IObservable<T> source, int count) { return Rx.Skip(source, count); }
		public static IObservable<T> StartWith<T>(this IObservable<T> source, T value) { return Rx.StartWith(source, value); }
		public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) { return Rx.DistinctUntilChanged(source); }
		public static IObservable<T> Merge<T>(this IObservable<T> first, params IObservable<T>[] seconds) { return Rx.Merge(seconds.Prepend(first)); }
		public static IObservable<T> Concat<T>(this IObservable<T> first, IObservable<T> second) { return Rx.Concat(first, second); }
		public static IObservable<T> Concat<T>(this IEnumerable<IObservable<T>> sources) { return Rx.Concat(sources); }
		public static IObservable<T> Finally<T>(this IObservable<T> source, Action finallyAction) { return Rx.Finally(source, finallyAction); }
		public static IObservable<T> Retry<T>(this IObservable<T> source, int retryCount) { return Rx.Retry(source, retryCount); }
		public static IObservable<IList<T>> ToList<T>(this IObservable<T> source) { return Rx.ToList(source); }

		public static IObservable<T> Catch<T, TException>(this IObservable<T> source, Func<TException, IObservable<T>> errorHandler) where TException : Exception {
			return Rx.Catch(source, errorHandler);
		}

		public static IObservable<T> CatchIgnore<T, TException>(this IObservable<T> source, Action<TException> errorAction) where TException : Exception {
			return Rx.Catch(source, (TException ex) => {
				errorAction(ex);
				return Rx.Empty<T>();
			});
		}

		// Waits for every source to finish and emits their last values in order; no sources gives an empty array.
		public static IObservable<T[]> WhenAll<T>(params IObservable<T>[] sources) { return WhenAll((IEnumerable<IObservable<T>>)sources); }

		public static IObservable<T[]> WhenAll<T>(this IEnumerable<IObservable<T>> sources) {
			return Rx.Defer(() => {
				var all = sources.ToArray();
				return all.Length == 0 ? Rx.Return(new T[0]) : Rx.Select(Rx.Zip(all.Select(Rx.LastOrDefaultAsync)), values => values.ToArray());
			});
		}

		public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target) {
			return Rx.TakeUntil(source, target.gameObject.OnDestroyAsObservable());
		}

		public static IObservable<T> RepeatUntilDestroy<T>(this IObservable<T> source, Component target) {
			return Rx.TakeUntil(Rx.Repeat(source), target.gameObject.OnDestroyAsObservable());
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source) { return ObservableExtensions.Subscribe(source); }
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) { return ObservableExtensions.Subscribe(source, onNext); }
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) { return ObservableExtensions.Subscribe(source, onNext, onError); }
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) { return ObservableExtensions.Subscribe(source, onNext, onCompleted); }

		// Frame streams: a count each frame, one Unit on the next frame, and values held back a number of frames.
		public static IObservable<long> EveryUpdate() {
			return Rx.Create<long>(observer => {
				long count = 0;
				return FrameLoop.OnUpdate(() => observer.OnNext(count++));
			});
		}

		public static IObservable<Unit> NextFrame() { return ReturnUnit().DelayFrame(1); }

		/// <summary>
		/// A negative frameCount is taken without a check and fires on the next frame step. UniRx
		/// instead throws ArgumentOutOfRangeException for it.
		/// </summary>
		public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount) {
			return Rx.Create<T>(observer => {
				var gone = new BooleanDisposable();
				Action<Action> later = action => {
					int at = Time.frameCount + frameCount;
					IDisposable wait = null;
					wait = FrameLoop.OnUpdate(() => {
						if (Time.frameCount < at) return;
						wait.Dispose();
						if (!gone.IsDisposed) action();
					});
				};
				var subscription = ObservableExtensions.Subscribe(source, x => later(() => observer.OnNext(x)), observer.OnError, () => later(observer.OnCompleted));
				return new System.Reactive.Disposables.CompositeDisposable(gone, subscription);
			});
		}

		// Emits the selected value at once, then each frame where it differs; ends when a Unity object source is destroyed.
		public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector) where TSource : class {
			return Rx.Create<TProperty>(observer => {
				// A source that is not a UnityEngine.Object is held by a strong reference, so the
				// stream never completes for it. UniRx differs: it holds such a source weakly and
				// completes once it has been garbage-collected.
				var unityObject = source as UnityEngine.Object;
				TProperty last = propertySelector(source);
				observer.OnNext(last);
				return FrameLoop.OnUpdate(() => {
					if (!ReferenceEquals(unityObject, null) && unityObject == null) {
						observer.OnCompleted();
						return;
					}
					TProperty current = propertySelector(source);
					if (EqualityComparer<TProperty>.Default.Equals(current, last)) return;
					last = current;
					observer.OnNext(current);
				});
			});
		}

		// Coroutines run on the hidden host; disposing the subscription cancels the token and stops the coroutine.
		public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine) {
			return Rx.Create<T>(observer => {
				var cancel = new BooleanDisposable();
				CoroutineHost.Run(Run(coroutine(observer, new CancellationToken(() => cancel.IsDisposed)), cancel, null, observer.OnError));
				return cancel;
			});
		}

		public static IObservable<Unit> ToObservable(this IEnumerator coroutine) {
			return Rx.Create<Unit>(observer => {
				var cancel = new BooleanDisposable();
				CoroutineHost.Run(Run(coroutine, cancel, () => {
					observer.OnNext(Unit.Default);
					observer.OnCompleted();
				}, observer.OnError));
				return cancel;
			});
		}

		static IEnumerator Run(IEnumerator routine, BooleanDisposable cancel, Action done, Action<Exception> fail) {
			while (!cancel.IsDisposed) {
				bool more;
				try {
					more = routine.MoveNext();
				} catch (Exception ex) {
					fail(ex);
					yield break;
				}
				if (!more) {
					done?.Invoke();
					yield break;
				}
				yield return routine.Current;
			}
		}

		// Subscribes at once; the returned coroutine ends when the source ends (handing on its last value or
		// its error) or when the token is cancelled. Without an error handler the error is thrown there.
		public static Coroutine StartAsCoroutine<T>(this IObservable<T> source, CancellationToken cancel = default(CancellationToken)) {
			return StartAsCoroutine(source, _ => {}, null, cancel);
		}

		public static Coroutine StartAsCoroutine<T>(this IObservable<T> source, Action<Exception> onError, CancellationToken cancel = default(CancellationToken)) {
			return StartAsCoroutine(source, _ => {}, onError, cancel);
		}

		public static Coroutine StartAsCoroutine<T>(this IObservable<T> source, Action<T> onResult, Action<Exception> onError, CancellationToken cancel = default(CancellationToken)) {
			return CoroutineHost.Run(Await(source, onResult, onError ?? (ex => ExceptionDispatchInfo.Capture(ex).Throw()), cancel));
		}

		static IEnumerator Await<T>(IObservable<T> source, Action<T> onResult, Action<Exception> onError, CancellationToken cancel) {
			bool done = false, hasValue = false;
			T last = default(T);
			Exception error = null;
			using (ObservableExtensions.Subscribe(source, x => { hasValue = true; last = x; }, ex => { error = ex; done = true; }, () => done = true)) {
				while (!done) {
					if (cancel.IsCancellationRequested) yield break;
					yield return null;
				}
			}
			if (error != null) onError(error);
			else if (hasValue) onResult(last);
		}
	}

	public static class DisposableExtensions {
		public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable {
			container.Add(disposable);
			return disposable;
		}

		// Disposed when the component's GameObject is destroyed, or at once if it already is.
		public static T AddTo<T>(this T disposable, Component component) where T : IDisposable {
			ObservableExtensions.Subscribe(component.gameObject.OnDestroyAsObservable(), _ => disposable.Dispose());
			return disposable;
		}
	}
}
