using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
	/// <summary>The list calls of the part's files on the engine's ItemList.</summary>
	internal static class ItemListCalls
	{
		public static int kC<T>(this ItemList<T> list) { return list.Count(); }
		public static int GetCount<T>(this ItemList<T> list) { return list.Count(); }
		public static T jj<T>(this ItemList<T> list, int index) { return list.Get(index); }
		public static T[] R<T>(this ItemList<T> list) { return new List<T>(list).ToArray(); }
		public static void H<T>(this ItemList<T> list, int index, T item) { list.Insert(index, item); }
		public static void AddAll<T>(this ItemList<T> list, IEnumerable<T> items) { foreach (T item in items) list.Add(item); }
		public static void s<T>(this ItemList<T> list, IEnumerable<T> items) { list.AddAll(items); }
		public static void s(this ItemList<object> list, object item) { list.Add(item); }
		public static ItemEnumerator<T> c<T>(this ItemList<T> list) { return new ItemEnumerator<T>(list.GetEnumerator()); }
	}

	internal sealed class ItemEnumerator<T> : IDisposable
	{
		private readonly IEnumerator<T> inner;
		public ItemEnumerator(IEnumerator<T> inner) { this.inner = inner; }
		public bool MoveNext() { return inner.MoveNext(); }
		public T get_Current() { return inner.Current; }
		public void Dispose() { inner.Dispose(); }
	}

	/// <summary>An enumerator over a map's keys (a snapshot, so the map may change meanwhile).</summary>
	internal sealed class KeyEnumerator
	{
		private readonly IEnumerator keys;
		public KeyEnumerator(IEnumerable keys) { this.keys = new ArrayList(new List<object>(Cast(keys))).GetEnumerator(); }
		private static IEnumerable<object> Cast(IEnumerable keys) { foreach (object key in keys) yield return key; }
		public bool Or() { return keys.MoveNext(); }
		public object Ow() { return keys.Current; }
		public bool MoveNext() { return keys.MoveNext(); }
		public object GetCurrent() { return keys.Current; }
		public object Current() { return keys.Current; }
	}

	/// <summary>The part's map, on the engine's KeyValueMap; a missing key reads as the value type's default.</summary>
	internal class GroupMap<TKey, TValue> : KeyValueMap<TKey, TValue>
	{
		public void x(TKey key, TValue value) { Put(key, value); }
		public TValue J(TKey key) { return Get(key); }
		public int rL() { return Count; }
		public int GetCount() { return Count; }
		public void t(TKey key) { Remove(key); }
		public KeyEnumerator ri() { return new KeyEnumerator(Keys); }
		public KeyEnumerator GetKeys() { return new KeyEnumerator(Keys); }
		public KeyEnumerator GetKeyEnumerator() { return new KeyEnumerator(Keys); }
		/// <summary>Whether a value equals the given object.</summary>
		public bool ContainsValue(object value) { foreach (TValue item in Values) if (Equals(item, value)) return true; return false; }
	}

	internal class KeyedMap<TKey, TValue> : GroupMap<TKey, TValue> { }

	/// <summary>Column positions and column properties by name.</summary>
	internal class KeyIndex : GroupMap<string, object>
	{
		/// <summary>The properties as the engine's column extra information takes them.</summary>
		public static implicit operator Hashtable(KeyIndex map) { return map == null ? null : new Hashtable(map); }
	}

	/// <summary>The reply parser's stack of counts.</summary>
	internal class IntStack<T> : Stack<T>
	{
		public bool A() { return Count == 0; }
		public T Q() { return Peek(); }
		public T u() { return Pop(); }
		public void u(T value) { Push(value); }
		public int P() { return Count; }
		public void o() { Clear(); }
	}

	/// <summary>Text built up for the log and for command lines.</summary>
	internal class QueryLogger
	{
		private readonly StringBuilder text = new StringBuilder();
		public QueryLogger Oj(object value) { text.Append(value); return this; }
		public int J() { return text.Length; }
		public void G(int length) { text.Length = length; }
		public void Log(string message) { Oj(message); }
		public void Info(string message) { Oj(message); }
		public override string ToString() { return text.ToString(); }
	}

	internal class CommandBuilder : QueryLogger { }

	/// <summary>The bytes of the commands to send.</summary>
	internal abstract class PacketWriter
	{
		private readonly MemoryStream bytes = new MemoryStream();
		public static byte[] W(string text, Encoding encoding) { return encoding.GetBytes(text); }
		public static byte[] GetBytes(string text, Encoding encoding) { return encoding.GetBytes(text); }
		public void OV(byte[] data) { bytes.Write(data, 0, data.Length); }
		public void Write(byte[] data) { OV(data); }
		public void Op(int value) { bytes.WriteByte((byte)value); }
		public void WriteByte(int value) { Op(value); }
		public long Xi() { return bytes.Length; }
		public byte[] XU() { return bytes.ToArray(); }
	}

	/// <summary>The RESP request buffer that a connection sends.</summary>
	internal sealed class RespBuffer : PacketWriter { }

	/// <summary>Received bytes waiting to be read (the buffer adapter's queue).</summary>
	internal sealed class ByteQueue
	{
		private readonly List<byte> bytes = new List<byte>();
		public void V() { bytes.Clear(); }
		public void Q() { bytes.TrimExcess(); }
		public void E(int count) { bytes.RemoveRange(0, Math.Min(count, bytes.Count)); }
		public int h() { return bytes.Count; }
		public void c(byte[] buffer, int count) { int n = Math.Min(count, bytes.Count); bytes.CopyTo(0, buffer, 0, n); bytes.RemoveRange(0, n); }
		public int H(byte[] buffer, int offset, int count) { int n = Math.Min(count, bytes.Count); bytes.CopyTo(0, buffer, offset, n); bytes.RemoveRange(0, n); return n; }
	}
}
