using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using EvdeFen.Sql;

namespace App.Data {
	/// <summary>
	/// A date-time value of the provider (Lk sets how it is written: 0 date and time, 1 date, 2 time): J reads a
	/// text (as UTC when asked), v is now, Z gives it in UTC, x adds seconds, c the difference to another (unit 3:
	/// milliseconds), Q compares, qs writes it ("" : the form Lk set).
	/// </summary>
	internal class DateTimeParameter {
		private DateTime value;
		private int mode;

		public DateTimeParameter(DateTime value) {
			this.value = value;
		}

		public void Lk(int formatMode) {
			mode = formatMode;
		}

		public static DateTimeParameter v() {
			return new DateTimeParameter(DateTime.UtcNow);
		}

		public static DateTimeParameter J(string text, bool utc) {
			return J(text, utc, false);
		}

		/// <summary>A date-time read from text (ISO 8601 or the invariant culture's forms).</summary>
		public static DateTimeParameter J(string text, bool utc, bool strict) {
			DateTimeStyles styles = utc ? DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal : DateTimeStyles.AssumeLocal;
			return new DateTimeParameter(DateTime.Parse(text, CultureInfo.InvariantCulture, styles));
		}

		/// <summary>A time of day read from text.</summary>
		public static DateTimeParameter S(string text) {
			DateTimeParameter time = J(text, true);
			time.Lk(2);
			return time;
		}

		public DateTimeParameter Z() {
			DateTimeParameter utc = new DateTimeParameter(value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : value);
			utc.mode = mode;
			return utc;
		}

		public void x(int seconds) {
			value = value.AddSeconds(seconds);
		}

		public long c(DateTimeParameter other, int unit) {
			TimeSpan difference = value - other.value;
			return unit == 3 ? (long)difference.TotalMilliseconds : (long)difference.TotalSeconds;
		}

		public int Q(DateTimeParameter other) {
			return value.CompareTo(other.value);
		}

		public string qs(string format) {
			if (!string.IsNullOrEmpty(format)) {
				return value.ToString(format, CultureInfo.InvariantCulture);
			}
			switch (mode) {
				case 1: return value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
				case 2: return value.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
				default: return value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			}
		}

		public override string ToString() {
			return qs("");
		}
	}

	/// <summary>
	/// The provider's licence checks. This build holds no licence data, so no key passes: an OEM key (h) is refused,
	/// a runtime key (w) is an error, no key is made (h with a product), and c reports every runtime key invalid.
	/// </summary>
	internal static class LicenseValidator {
		public static bool h(string oemKey) {
			return false;
		}

		public static string h(int product, Type type, ref int status) {
			throw new LicenseException(type, null, "No license was found for the ServiceNow provider.");
		}

		public static void w(int product, Type type, string runtimeKey, ref int daysLeft) {
			throw new LicenseException(type, null, "The runtime license key is not valid for the ServiceNow provider.");
		}

		public static int c(int product, string runtimeKey) {
			return 1;
		}
	}

	/// <summary>A licence the licence provider gives (its key's bytes; none when null).</summary>
	internal class LicenseData : License {
		private readonly byte[] key;

		public LicenseData(byte[] key) {
			this.key = key;
		}

		public override string LicenseKey {
			get { return key == null ? null : System.Text.Encoding.Default.GetString(key); }
		}

		public override void Dispose() {
		}
	}

	/// <summary>The runtime licence context the connection validates in (it keeps no saved keys).</summary>
	internal class RuntimeLicenseContext : LicenseContext {
		public override LicenseUsageMode UsageMode {
			get { return LicenseUsageMode.Runtime; }
		}
	}

	/// <summary>Options the connection reads: p, whether date-times are given in UTC (DbOptions.ReportsGMTTime).</summary>
	internal class ConnectionOptions {
		public bool p;
	}

	/// <summary>A text value slot: e reads it, v clears it.</summary>
	internal class TextSlot {
		private string text;

		public string e() {
			return text;
		}

		public void v() {
			text = null;
		}
	}

	/// <summary>Entries of ranges (start, end) and the sink each goes to.</summary>
	internal partial class EntryQueue {
		internal class QueueState {
			public int Count;
			public readonly QueueEntry[] Entries = new QueueEntry[100];
		}

		internal class QueueEntry {
			public int Start;
			public int End;
			public EntrySink Sink;
		}

		/// <summary>Where entries go; Overflowed tells whether one came when the queue was full.</summary>
		internal class EntrySink {
			public bool Overflowed;
		}

		private static void HandleOverflow(QueueState state, EntrySink sink) {
			sink.Overflowed = true;
		}
	}

	/// <summary>Takes the chunks of a stream: U writes one (the last with end true), gr flushes.</summary>
	internal class ChunkSink {
		private readonly Stream target;

		public ChunkSink(Stream target) {
			this.target = target;
		}

		public void U(byte[] buffer, int offset, int count, bool end) {
			target.Write(buffer, offset, count);
		}

		public void gr() {
			target.Flush();
		}
	}

	/// <summary>A stream that writes to a chunk sink.</summary>
	internal abstract class StreamBase : Stream {
		public override bool CanRead {
			get { return false; }
		}

		public override bool CanSeek {
			get { return false; }
		}

		public override bool CanWrite {
			get { return true; }
		}

		public override long Length {
			get { throw new NotSupportedException(); }
		}

		public override long Position {
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public virtual void WriteByte(int value) {
			Write(new byte[] { (byte)value }, 0, 1);
		}

		public override void Flush() {
		}

		public override int Read(byte[] buffer, int offset, int count) {
			throw new NotSupportedException();
		}

		public override long Seek(long offset, SeekOrigin origin) {
			throw new NotSupportedException();
		}

		public override void SetLength(long value) {
			throw new NotSupportedException();
		}
	}

	/// <summary>A writer of chunks with a name, position and count.</summary>
	internal interface IWriter {
		void SetLeading(bool value);
		void SetTrailing(bool value);
		void Flush();
		void AttachSink(ChunkSink sink);
		void Write(byte[] buffer, int offset, int count);
		void SetPosition(int position);
		void SetCount(int count);
		void Open();
		void Close();
		void SetName(string name);
		void SetOffset(long offset);
	}

	/// <summary>The writer a writer hands on to: an IWriter that also commits what it was given.</summary>
	internal interface IWriterTarget : IWriter {
		void Commit();
	}

	/// <summary>
	/// The base of a writer that hands on to another (inner): an offset not yet applied (pendingOffset), the offsets
	/// applied (offsetLog) and the position written to (Position).
	/// </summary>
	internal class BaseWriter {
		protected internal IWriterTarget inner;
		protected internal long pendingOffset;
		protected internal readonly OffsetLog offsetLog = new OffsetLog();
		protected internal readonly WritePosition Position = new WritePosition();

		public virtual void Flush() {
		}

		internal class OffsetLog {
			internal readonly List<long> Offsets = new List<long>();

			public void Record(long offset) {
				Offsets.Add(offset);
			}
		}

		internal class WritePosition {
			internal long Value;

			public void Advance(long offset) {
				Value += offset;
			}
		}
	}

	/// <summary>An object held in a container, seen through a view (CreateView).</summary>
	internal abstract class ContainerBase {
		internal readonly object Parent;
		internal readonly object Data;

		protected ContainerBase(object parent, object data) {
			Parent = parent;
			Data = data;
		}

		protected internal abstract ContainerView CreateView();
	}

	/// <summary>A view of a container.</summary>
	internal class ContainerView {
	}

	/// <summary>A view of one container (writable or not).</summary>
	internal class ContainerViewItem : ContainerView {
		internal readonly bool Writable;
		internal readonly ContainerBase Container;

		public ContainerViewItem(bool writable, ContainerBase container) {
			Writable = writable;
			Container = container;
		}
	}

	/// <summary>A value shown as text (its scale).</summary>
	internal abstract class DisplayBase {
		internal decimal Value;
	}

	/// <summary>Writes a shown value with its scale (digits after the point).</summary>
	internal class DisplayFormatter {
		private readonly DisplayBase value;
		private readonly int scale;

		public DisplayFormatter(DisplayBase value, int scale) {
			this.value = value;
			this.scale = scale;
		}

		public override string ToString() {
			return Math.Round(value.Value, scale).ToString("F" + scale, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>Handles the operations of a context.</summary>
	internal interface IHandler<TContext> {
		void Dispatch<N>(IOperation<N, TContext> operation);
	}

	/// <summary>An operation on an input, in a context.</summary>
	internal interface IOperation<TInput, TContext> {
	}
}
