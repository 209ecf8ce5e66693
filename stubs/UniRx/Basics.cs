// Stand-in for UniRx's Unit, Subject, Tuple, CancellationToken, Disposable and CompositeDisposable (UniRx asset, not available here).
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace UniRx {
	public struct Unit {
		public static readonly Unit Default = new Unit();
	}

	public class Subject<T> : IObserver<T>, IObservable<T> {
		readonly System.Reactive.Subjects.Subject<T> inner = new System.Reactive.Subjects.Subject<T>();

		public void OnNext(T value) { inner.OnNext(value); }
		public void OnError(Exception error) { inner.OnError(error); }
		public void OnCompleted() { inner.OnCompleted(); }
		public IDisposable Subscribe(IObserver<T> observer) { return inner.Subscribe(observer); }
	}

	public struct Tuple<T1, T2, T3, T4> {
		public T1 Item1;
		public T2 Item2;
		public T3 Item3;
		public T4 Item4;

		public Tuple(T1 item1, T2 item2, T3 item3, T4 item4) {
			Item1 = item1;
			Item2 = item2;
			Item3 = item3;
			Item4 = item4;
		}
	}

	public static class Tuple {
		public static Tuple<T1, T2, T3, T4> Create<T1, T2, T3, T4>(T1 item1, T2 item2, T3 item3, T4 item4) {
			return new Tuple<T1, T2, T3, T4>(item1, item2, item3, item4);
		}
	}

	public struct CancellationToken {
		readonly Func<bool> cancelled;

		internal CancellationToken(Func<bool> cancelled) { this.cancelled = cancelled; }

		public bool IsCancellationRequested { get { return cancelled != null && cancelled(); } }
	}

	public static class Disposable {
		public static IDisposable Create(Action dispose) { return System.Reactive.Disposables.Disposable.Create(dispose); }
	}

	// Disposing it disposes what it holds and whatever is added later; Clear disposes and empties it.
	public class CompositeDisposable : Collection<IDisposable>, IDisposable {
		bool disposed;

		/// <summary>
		/// Only inserting and clearing are overridden here. Remove goes through Collection's
		/// RemoveItem and takes the item out without disposing it. UniRx differs: its Remove also
		/// disposes what it removes.
		/// </summary>
		protected override void InsertItem(int index, IDisposable item) {
			if (disposed) item.Dispose();
			else base.InsertItem(index, item);
		}

		protected override void ClearItems() {
			var held = this.ToList();
			base.ClearItems();
			foreach (var d in held) d.Dispose();
		}

		public void Dispose() {
			disposed = true;
			Clear();
		}
	}
}
