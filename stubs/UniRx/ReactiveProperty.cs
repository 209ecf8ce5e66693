// Stand-in for UniRx's ReactiveProperty family (UniRx asset, not available here).
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace UniRx {
	public interface IReadOnlyReactiveProperty<T> : IObservable<T> {
		T Value { get; }
	}

	// Hands each new subscriber the current value, then every change; setting an equal value is no change.
	public class ReactiveProperty<T> : IReadOnlyReactiveProperty<T> {
		readonly BehaviorSubject<T> subject;

		public ReactiveProperty() : this(default(T)) {}

		public ReactiveProperty(T initialValue) { subject = new BehaviorSubject<T>(initialValue); }

		public T Value {
			get { return subject.Value; }
			set {
				if (!EqualityComparer<T>.Default.Equals(subject.Value, value)) subject.OnNext(value);
			}
		}

		public void SetValueAndForceNotify(T value) { subject.OnNext(value); }

		public IDisposable Subscribe(IObserver<T> observer) { return subject.Subscribe(observer); }
	}

	[Serializable]
	public class BoolReactiveProperty : ReactiveProperty<bool> {}

	// Follows its source from construction, keeping the latest distinct value and handing it to new subscribers.
	public class ReadOnlyReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IDisposable {
		readonly ReplaySubject<T> subject = new ReplaySubject<T>(1);
		readonly IDisposable connection;
		bool hasValue;

		public ReadOnlyReactiveProperty(IObservable<T> source) {
			connection = ObservableExtensions.Subscribe(source, x => {
				if (hasValue && EqualityComparer<T>.Default.Equals(Value, x)) return;
				hasValue = true;
				Value = x;
				subject.OnNext(x);
			}, subject.OnError, subject.OnCompleted);
		}

		public T Value { get; private set; }

		public IDisposable Subscribe(IObserver<T> observer) { return subject.Subscribe(observer); }

		public void Dispose() { connection.Dispose(); }
	}

	public static class ReactivePropertyExtensions {
		public static ReadOnlyReactiveProperty<T> ToReadOnlyReactiveProperty<T>(this IObservable<T> source) {
			return new ReadOnlyReactiveProperty<T>(source);
		}
	}
}
