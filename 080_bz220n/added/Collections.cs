using System;
using System.Collections;
using System.Collections.Generic;

namespace bz220n
{
	/// <summary>The part's map on the engine's KeyValueMap: q puts, u reads (the default when missing), f removes, Y walks the keys, x counts.</summary>
	internal class aZm<TKey, TValue> : KeyValueMap<TKey, TValue>
	{
		public void q(TKey key, TValue value) {
			Put(key, value);
		}

		public TValue u(TKey key) {
			return Get(key);
		}

		public void f(TKey key) {
			Remove(key);
		}

		public int x() {
			return Count;
		}

		public XqK Y() {
			return new XqK(new List<TKey>(Keys));
		}
	}

	/// <summary>A map sorted by its keys: sv puts, Do reads (the default when missing), x counts.</summary>
	internal abstract class aZK<TKey, TValue> : SortedDictionary<TKey, TValue>
	{
		protected aZK() {
		}

		protected aZK(IComparer<TKey> comparer) : base(comparer) {
		}

		public void sv(TKey key, TValue value) {
			this[key] = value;
		}

		public TValue Do(TKey key) {
			TValue value;
			return TryGetValue(key, out value) ? value : default(TValue);
		}

		public int x() {
			return Count;
		}
	}

	/// <summary>The sorted map (aZK) in the keys' own order or a comparer's.</summary>
	internal class aZd<TKey, TValue> : aZK<TKey, TValue>
	{
		public aZd() {
		}

		public aZd(IComparer<TKey> comparer) : base(comparer) {
		}
	}

	/// <summary>A forward iterator over a snapshot of keys (the engine's JZh): Hg tells whether one is left, Hb takes it.</summary>
	internal sealed class XqK : rxo240o.JZh
	{
		public XqK(IEnumerable keys) : base(keys) {
		}

		public bool Hg() {
			return WD();
		}

		public object Hb() {
			return We();
		}
	}

	/// <summary>A map of objects (the engine's KeyValueMap): B puts, K reads (null when missing), Y walks the keys.</summary>
	internal class Xqq : KeyValueMap<object, object>
	{
		public void B(object key, object value) {
			Put(key, value);
		}

		public object K(object key) {
			return Get(key);
		}

		public XqK Y() {
			return new XqK(new List<object>(Keys));
		}
	}

	/// <summary>The part's list on the engine's ItemList: c counts, L reads an item, Sort orders the items.</summary>
	internal class Xqp<T> : ItemList<T>
	{
		public Xqp() {
		}

		public Xqp(int capacity) : base(capacity) {
		}

		public int c() {
			return Count();
		}

		public T L(int index) {
			return Get(index);
		}

		public void Sort(IComparer comparer) {
			T[] items = ToArray(typeof(T));
			Array.Sort(items, comparer);
			for (int i = 0; i < items.Length; i++) {
				Set(i, items[i]);
			}
		}
	}

	/// <summary>A second list of the part on the engine's ItemList: AF counts, Cg reads an item, W walks the items.</summary>
	internal class afe<T> : ItemList<T>
	{
		public afe() {
		}

		public afe(IEnumerable<T> items) : base(items) {
		}

		public int AF() {
			return Count();
		}

		public T Cg(int index) {
			return Get(index);
		}

		public Xqe<T> W() {
			return new Xqe<T>(new List<T>(this));
		}
	}

	/// <summary>The engine's enumerator over a snapshot of a list.</summary>
	internal sealed class Xqe<T> : rxo240o.JZl<T>
	{
		public Xqe(IEnumerable<T> items) : base(items) {
		}
	}

	/// <summary>A list of values: h tells whether it is empty, L counts.</summary>
	internal class XqJ : ItemList<object>
	{
		public bool h() {
			return Size() == 0;
		}

		public int L() {
			return Size();
		}
	}

	/// <summary>The engine's string builder: Hg appends (any value as its text), O is the length, u removes [start, end).</summary>
	internal sealed class XGB : rxo240o.JZB
	{
		public XGB Hg(object value) {
			We(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
			return this;
		}

		public int O() {
			return F();
		}

		public void u(int start, int end) {
			string text = ToString();
			G(0);
			We(text.Remove(start, end - start));
		}
	}
}
