// Stand-in for UniRx's ReactiveCollection and ReactiveDictionary (UniRx asset, not available here).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UniRx {
	public struct CollectionAddEvent<T> {
		public T Value;
	}

	public struct CollectionRemoveEvent<T> {
		public T Value;
	}

	public interface IReadOnlyReactiveCollection<T> : IReadOnlyList<T> {}

	/// <summary>
	/// Clear and setting an item raise no events in this stub, whereas UniRx's ReactiveCollection
	/// reports a reset on Clear and a replace on setting an item.
	/// </summary>
	public class ReactiveCollection<T> : Collection<T>, IReadOnlyReactiveCollection<T> {
		readonly Subject<CollectionAddEvent<T>> added = new Subject<CollectionAddEvent<T>>();
		readonly Subject<CollectionRemoveEvent<T>> removed = new Subject<CollectionRemoveEvent<T>>();
		readonly Subject<int> countChanged = new Subject<int>();

		protected override void InsertItem(int index, T item) {
			base.InsertItem(index, item);
			added.OnNext(new CollectionAddEvent<T> { Value = item });
			countChanged.OnNext(Count);
		}

		protected override void RemoveItem(int index) {
			T item = this[index];
			base.RemoveItem(index);
			removed.OnNext(new CollectionRemoveEvent<T> { Value = item });
			countChanged.OnNext(Count);
		}

		public IObservable<CollectionAddEvent<T>> ObserveAdd() { return added; }
		public IObservable<CollectionRemoveEvent<T>> ObserveRemove() { return removed; }
		public IObservable<int> ObserveCountChanged() { return countChanged; }
	}

	public struct DictionaryAddEvent<TKey, TValue> {
		public TKey Key;
		public TValue Value;
	}

	public struct DictionaryReplaceEvent<TKey, TValue> {
		public TKey Key;
		public TValue NewValue;
	}

	public interface IReadOnlyReactiveDictionary<TKey, TValue> {
		TValue this[TKey key] { get; }
		bool TryGetValue(TKey key, out TValue value);
		IObservable<DictionaryAddEvent<TKey, TValue>> ObserveAdd();
		IObservable<DictionaryReplaceEvent<TKey, TValue>> ObserveReplace();
	}

	public class ReactiveDictionary<TKey, TValue> : IReadOnlyReactiveDictionary<TKey, TValue> {
		readonly Dictionary<TKey, TValue> inner;
		readonly Subject<DictionaryAddEvent<TKey, TValue>> added = new Subject<DictionaryAddEvent<TKey, TValue>>();
		readonly Subject<DictionaryReplaceEvent<TKey, TValue>> replaced = new Subject<DictionaryReplaceEvent<TKey, TValue>>();

		public ReactiveDictionary() : this(new Dictionary<TKey, TValue>()) {}

		public ReactiveDictionary(Dictionary<TKey, TValue> inner) { this.inner = inner; }

		public TValue this[TKey key] {
			get { return inner[key]; }
			set {
				if (!inner.ContainsKey(key)) {
					Add(key, value);
					return;
				}
				inner[key] = value;
				replaced.OnNext(new DictionaryReplaceEvent<TKey, TValue> { Key = key, NewValue = value });
			}
		}

		public void Add(TKey key, TValue value) {
			inner.Add(key, value);
			added.OnNext(new DictionaryAddEvent<TKey, TValue> { Key = key, Value = value });
		}

		/// <summary>
		/// Raises no event in this stub, whereas UniRx's ReactiveDictionary.Clear reports a reset.
		/// </summary>
		public void Clear() { inner.Clear(); }

		public bool ContainsKey(TKey key) { return inner.ContainsKey(key); }
		public bool TryGetValue(TKey key, out TValue value) { return inner.TryGetValue(key, out value); }

		public IObservable<DictionaryAddEvent<TKey, TValue>> ObserveAdd() { return added; }
		public IObservable<DictionaryReplaceEvent<TKey, TValue>> ObserveReplace() { return replaced; }
	}

	public static class ReactiveCollectionExtensions {
		public static ReactiveCollection<T> ToReactiveCollection<T>(this IEnumerable<T> source) {
			var collection = new ReactiveCollection<T>();
			foreach (T item in source) collection.Add(item);
			return collection;
		}

		public static ReactiveDictionary<TKey, TValue> ToReactiveDictionary<TKey, TValue>(this Dictionary<TKey, TValue> dictionary) {
			return new ReactiveDictionary<TKey, TValue>(dictionary);
		}
	}
}
