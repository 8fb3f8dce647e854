/*
 * Holds four groups of code: a seeded 128-bit hash that returns decimal text, a set of text
 * encryptors chosen by algorithm name, a fixed-slot ring buffer that passes row pages from writers
 * to a polling reader, and an abstract page provider. The provider gets pages from its subclass,
 * splits off rows flagged "@isschema", caches the current page and builds column metadata when
 * needed. In the ring buffer a page number picks both a slot and a round. A writer blocks until
 * its round comes up, while the reader never blocks and gets null when nothing is ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using EvdeFen.Sql;

namespace bj220w {
	/// <summary>
	/// Follows the MurmurHash3 x64 128-bit scheme, with both lanes seeded from Seed. Feed bytes
	/// through O/I, or text through K(string); then call K() once to get the digest.
	/// </summary>
	internal class VOp : Rh {
		private ulong h1;
		private ulong h2;
		private int totalLength;
		/// <summary>
		/// Built with this instance, so text passed to K(string) can come back into the byte
		/// methods.
		/// </summary>
		private gK writer;
		private byte[] buffer = new byte[8];
		public VOp() {
			this.writer = new gK("utf-8", this);
			this.h1 = VOp.Seed & 4294967295ul;
			this.h2 = VOp.Seed & 4294967295ul;
		}
		public void K(string value) {
			this.writer.N(value);
		}
		/// <summary>
		/// Hashes whole 16-byte blocks first, then folds this call's 1 to 15 leftover bytes into
		/// the lanes without the rotate-and-add step. The digest therefore depends on how input is
		/// split across calls.
		/// </summary>
		public void O(byte[] data, int offset, int length) {
			ulong c1 = 9782798678568883157ul;
			ulong c2 = 5545529020109919103ul;
			ulong k1 = 0ul;
			ulong k2 = 0ul;
			// Rounds length down to a multiple of 16: a length of 37 gives two blocks (32 bytes)
			// and a tail of 5.
			int blockEnd = offset + (int)(length & 4294967280L);
			for (int pos = offset; pos < blockEnd; pos += 16) {
				k1 = VOp.K(data, pos);
				k2 = VOp.K(data, pos + 8);
				k1 *= c1;
				k1 = (k1 << 31 | k1 >> 33);
				k1 *= c2;
				this.h1 ^= k1;
				this.h1 = (this.h1 << 27 | this.h1 >> 37);
				this.h1 += this.h2;
				this.h1 = this.h1 * 5ul + 1390208809ul;
				k2 *= c2;
				k2 = (k2 << 33 | k2 >> 31);
				k2 *= c1;
				this.h2 ^= k2;
				this.h2 = (this.h2 << 31 | this.h2 >> 33);
				this.h2 += this.h1;
				this.h2 = this.h2 * 5ul + 944331445ul;
			}
			k1 = 0ul;
			k2 = 0ul;
			// The tail bytes are read little-endian. Bytes 9 to 15 of the tail go to k2, and bytes
			// 1 to 8 go to k1.
			int tail = length & 15;
			if (tail > 8) {
				if (tail >= 15) {
					k2 |= (data[blockEnd + 14] & 255ul) << 48;
				}
				if (tail >= 14) {
					k2 |= (data[blockEnd + 13] & 255ul) << 40;
				}
				if (tail >= 13) {
					k2 |= (data[blockEnd + 12] & 255ul) << 32;
				}
				if (tail >= 12) {
					k2 |= (data[blockEnd + 11] & 255ul) << 24;
				}
				if (tail >= 11) {
					k2 |= (data[blockEnd + 10] & 255ul) << 16;
				}
				if (tail >= 10) {
					k2 |= (data[blockEnd + 9] & 255ul) << 8;
				}
				k2 |= (data[blockEnd + 8] & 255ul);
				k2 *= c2;
				k2 = (k2 << 33 | k2 >> 31);
				k2 *= c1;
				this.h2 ^= k2;
			}
			if (tail > 0) {
				if (tail >= 8) {
					k1 |= (ulong)data[blockEnd + 7] << 56;
				}
				if (tail >= 7) {
					k1 |= (data[blockEnd + 6] & 255ul) << 48;
				}
				if (tail >= 6) {
					k1 |= (data[blockEnd + 5] & 255ul) << 40;
				}
				if (tail >= 5) {
					k1 |= (data[blockEnd + 4] & 255ul) << 32;
				}
				if (tail >= 4) {
					k1 |= (data[blockEnd + 3] & 255ul) << 24;
				}
				if (tail >= 3) {
					k1 |= (data[blockEnd + 2] & 255ul) << 16;
				}
				if (tail >= 2) {
					k1 |= (data[blockEnd + 1] & 255ul) << 8;
				}
				k1 |= (data[blockEnd] & 255ul);
				k1 *= c1;
				k1 = (k1 << 31 | k1 >> 33);
				k1 *= c2;
				this.h1 ^= k1;
			}
			// The running byte count is mixed in by K(), so equal block content with different
			// lengths still gives different digests.
			this.totalLength += length;
		}
		/// <summary>
		/// Changes h1 and h2 in place, so a second call returns a different string. The writer's
		/// S() runs before the length is folded in.
		/// </summary>
		public string K() {
			this.writer.S();
			this.h1 ^= (ulong)((long)this.totalLength);
			this.h2 ^= (ulong)((long)this.totalLength);
			this.h1 += this.h2;
			this.h2 += this.h1;
			this.h1 = VOp.FinalMix(this.h1);
			this.h2 = VOp.FinalMix(this.h2);
			this.h1 += this.h2;
			this.h2 += this.h1;
			// Both lanes are written in decimal with no separator, so h1=12 and h2=345 give
			// "12345". The output length varies.
			string result = string.Concat(new object[]
			{
				this.h1,
				this.h2
			});
			return result;
		}
		/// <summary>
		/// Each xor-shift by 33 followed by a multiply spreads every input bit across the whole
		/// 64-bit word.
		/// </summary>
		private static ulong FinalMix(ulong value) {
			value ^= value >> 33;
			value *= 18397679294719823053ul;
			value ^= value >> 33;
			value *= 14181476777654086739ul;
			value ^= value >> 33;
			return value;
		}
		public static ulong K(byte[] data, int offset) {
			ulong result = BitConverter.ToUInt64(data, offset);
			return result;
		}
		public void I(byte[] data, int offset, int length) {
			this.O(data, offset, length);
		}
		private static ulong Seed = 3782874213ul;
	}
	internal class VOs : uT {
		public VOs(string message) : base("", message) {
		}
	}
	internal abstract class VOc {
		public abstract string uk();
		public abstract string uo(string value);
		public abstract string uv(string value);
		public abstract void uY();
		/// <summary>
		/// Returns null for an unknown name. A null algorithm throws, because Equals is called on
		/// it.
		/// </summary>
		public static VOc U(string algorithm, string key) {
			VOc result;
			if (algorithm.Equals("AES256")) {
				result = VOZ.t(key);
			} else if (algorithm.Equals("AES256PK")) {
				result = Vyj.F(key);
			} else if (algorithm.Equals("AES256PKNEW")) {
				result = Vyj.G(key);
			} else if (algorithm.Equals("PASSWORD")) {
				result = VyV.U(key);
			} else {
				result = null;
			}
			return result;
		}
		/// <summary>
		/// The result is always size bytes long. A key longer than size is cut, and a shorter one
		/// leaves zeros: a 60-byte key with size 48 uses only 48 bytes.
		/// </summary>
		public static byte[] t(string key, int size) {
			byte[] source = gp.mf(key);
			byte[] padded = new byte[size];
			int count = source.Length > size ? size : source.Length;
			NDg.K(source, 0, padded, 0, count);
			return padded;
		}
		protected VOc() {
		}
		public static byte[] T = new byte[]{
			0,
			0,
			0,
			0,
			0,
			0,
			0,
			0
		};
	}
	internal sealed class VOZ : VOc {
		private readonly byte[] key;
		private readonly byte[] iv;
		/// <summary>
		/// One cipher object is shared by uo and uv, so its settings change with each call.
		/// </summary>
		private readonly yRK cipher;
		internal static byte[] B;
		private VOZ(byte[] key, byte[] iv) {
			this.cipher = new yRK();
			this.cipher.Q(1);
			this.cipher.F(3);
			this.key = key;
			this.iv = iv;
		}
		/// <summary>
		/// Splits the 48 padded bytes: bytes 0 to 31 become the key and bytes 32 to 47 the IV.
		/// </summary>
		public static VOZ t(string keyText) {
			byte[] material = VOc.t(keyText, 48);
			byte[] keyBytes = new byte[32];
			byte[] ivBytes = new byte[16];
			NDg.K(material, 0, keyBytes, 0, 32);
			NDg.K(material, 32, ivBytes, 0, 16);
			VOZ result = new VOZ(keyBytes, ivBytes);
			return result;
		}
		public override string uk() {
			string result = "AES256";
			return result;
		}
		public override string uo(string value) {
			byte[] plain = gp.iY(value, "utf-8");
			this.cipher.y(this.key);
			this.cipher.J(this.iv);
			this.cipher.X(plain);
			byte[] encrypted = this.cipher.K();
			string result = gp.Bw(encrypted);
			return result;
		}
		/// <summary>
		/// Like uo, decryption applies the key and IV to the cipher on each call.
		/// </summary>
		public override string uv(string value) {
			byte[] encrypted = gp.Bn(value);
			this.cipher.y(this.key);
			this.cipher.J(this.iv);
			this.cipher.X(encrypted);
			// Only decryption calls p() before reading the output.
			this.cipher.p();
			byte[] plain = this.cipher.K();
			string result = gp.ic(plain, "utf-8");
			return result;
		}
		public override void uY() {
		}
	}
	internal sealed class Vyj : VOc {
		private readonly byte[] key;
		private readonly qm cipher;
		private readonly bool isNewFormat;
		private Vyj(byte[] key, bool isNewFormat) {
			this.cipher = new qm();
			this.key = key;
			this.isNewFormat = isNewFormat;
		}
		/// <summary>
		/// Pads the key text to 48 bytes but keeps only the first 32 as the key.
		/// </summary>
		public static Vyj F(string keyText) {
			byte[] material = VOc.t(keyText, 48);
			byte[] keyBytes = new byte[32];
			NDg.K(material, 0, keyBytes, 0, 32);
			Vyj result = new Vyj(keyBytes, false);
			return result;
		}
		/// <summary>
		/// If the decoded key has fewer than 32 bytes, or decoding throws, it falls back to F. In
		/// that case uk reports "AES256PK" even though "AES256PKNEW" was asked for.
		/// </summary>
		public static Vyj G(string keyText) {
			Vyj result;
			try {
				byte[] decoded = gp.Bn(keyText);
				bool usable = decoded != null && decoded.Length >= 32;
				if (usable) {
					byte[] keyBytes = new byte[32];
					NDg.K(decoded, 0, keyBytes, 0, 32);
					result = new Vyj(keyBytes, true);
					return result;
				}
			} catch (Exception) {
			}
			result = Vyj.F(keyText);
			return result;
		}
		public override string uk() {
			string result = this.isNewFormat ? "AES256PKNEW" : "AES256PK";
			return result;
		}
		public override string uo(string value) {
			byte[] plain = gp.iY(value, "utf-8");
			byte[] encrypted = this.cipher.r(this.key, plain);
			string result = gp.Bw(encrypted);
			return result;
		}
		public override string uv(string value) {
			byte[] encrypted = gp.Bn(value);
			byte[] plain = this.cipher.L(this.key, encrypted);
			string result = gp.ic(plain, "utf-8");
			return result;
		}
		public override void uY() {
		}
	}
	internal sealed class VyV : VOc {
		private readonly string password;
		public VyV(string password) {
			this.password = password;
		}
		public static VyV U(string password) {
			VyV result = new VyV(password);
			return result;
		}
		public override string uk() {
			string result = "PASSWORD";
			return result;
		}
		public override string uo(string value) {
			// Applies gp.mi before encrypting, and uv undoes the two steps in reverse order.
			string result = Bg.K(this.password, gp.mi(value));
			return result;
		}
		public override string uv(string value) {
			string result = gp.mj(Bg.r(this.password, value));
			return result;
		}
		public override void uY() {
		}
	}
	/// <summary>
	/// Page p goes to slot p % slotCount in round p / slotCount. With 4 slots, page 6 uses slot 2
	/// in round 1, so it waits until page 2 has been read.
	/// </summary>
	internal class PageRingBuffer : qq, VjR {
		private int mode;
		private AtomicCounter readCounter;
		private AtomicCounter writeCounter;
		private int slotCount;
		private PageSlot[] slots;
		private DataConnectionBase logger;
		public PageRingBuffer(int slotCount, int mode, DataConnectionBase logger) {
			this.mode = mode;
			this.slotCount = slotCount;
			this.logger = logger;
			this.readCounter = new AtomicCounter(0);
			this.writeCounter = new AtomicCounter(0);
			this.slots = new PageSlot[this.slotCount];
			for (int index = 0; index < this.slotCount; index++) {
				this.slots[index] = new PageSlot(0);
			}
		}
		/// <summary>
		/// In mode 2 the caller's page number is ignored and pages are numbered 0, 1, 2 in the
		/// order they arrive.
		/// </summary>
		public void Bc(int page, VBA<ValueRow> rows) {
			if (this.mode == 2) {
				page = this.writeCounter.G();
			}
			this.PushPage(page, rows);
		}
		public VBA<ValueRow> G(long startTime) {
			VBA<ValueRow> result = this.TakePage(startTime);
			return result;
		}
		/// <summary>
		/// Must be the last call, because both pushing and taking index into slots.
		/// </summary>
		public void ee() {
			this.slots = null;
		}
		/// <summary>
		/// Returns the number of the next page the reader expects.
		/// </summary>
		public int uI() {
			int result = this.readCounter.y();
			return result;
		}
		/// <summary>
		/// Never blocks: it returns null unless the slot holds data (state 1) for the round that is
		/// due.
		/// </summary>
		private VBA<ValueRow> TakePage(long startTime) {
			VBA<ValueRow> rows = null;
			int page = this.readCounter.y();
			int slotIndex = page % this.slotCount;
			int round = page / this.slotCount;
			PageSlot slot = this.slots[slotIndex];
			Monitor.Enter(slot);
			try {
				bool notReady = slot.e.y() != 1 || slot.L != round;
				if (notReady) {
					return null;
				}
				rows = slot.n;
				// Moves the slot on to its next round, which lets the writer of page + slotCount
				// fill it.
				slot.L = round + 1;
				this.readCounter.G();
				slot.e.p(0);
				// Wakes every writer waiting on this slot, and each one re-checks its own round.
				this.Notify(slot);
			} finally {
				Monitor.Exit(slot);
			}
			if (rows != null) {
				long now = NDg.K();
				TextBuilder message = new TextBuilder();
				message.WH("[Read] ").WH("page [").WH(page).WH(" ").WH(slotIndex).WH("/").WH(round).WH("], rows[").WH(slot.n.cR()).WH("], time [").WH(now - startTime).WH("].");
				if (this.logger != null) {
					this.logger.n(message.ToString(), 2, "EXEC", "Page  ");
				}
			}
			return rows;
		}
		/// <summary>
		/// Blocks until the slot's round matches and the slot is empty (state 0). Rows must be
		/// non-null, because they are counted for the log before the wait.
		/// </summary>
		private void PushPage(int page, VBA<ValueRow> rows) {
			int slotIndex = page % this.slotCount;
			int round = page / this.slotCount;
			TextBuilder message = new TextBuilder();
			message.WH("[Download ] prepare push page [").WH(page).WH(", ").WH(slotIndex).WH("/").WH(round).WH("], rows [").WH(rows.cR()).WH("].");
			if (this.logger != null) {
				this.logger.n(message.ToString(), 2, "EXEC", "Page  ");
			}
			PageSlot slot = this.slots[slotIndex];
			long start = NDg.K();
			Monitor.Enter(slot);
			try {
				// The 20 ms timed wait re-checks the condition even if a pulse is missed. An
				// interrupted wait is passed on and ends the loop.
				while (round != slot.L || slot.e.y() != 0) {
					this.WaitOn(slot, 20);
				}
				slot.n = rows;
				slot.e.p(1);
			} finally {
				Monitor.Exit(slot);
			}
			long end = NDg.K();
			message = new TextBuilder();
			message.WH("[Download ] push page [").WH(page).WH(", ").WH(slotIndex).WH("/").WH(round).WH("] rows [").WH(rows.cR()).WH("] time [").WH(end - start).WH("].");
			if (this.logger != null) {
				this.logger.n(message.ToString(), 2, "EXEC", "Page  ");
			}
		}
		/// <summary>
		/// ThreadInterruptedException is passed on, so an interrupted writer leaves the push
		/// loop.
		/// </summary>
		private void WaitOn(object target, int timeout) {
			try {
				Monitor.Wait(target, timeout);
			} catch (ThreadInterruptedException) {
				throw;
			}
		}
		private void Notify(object target) {
			Monitor.PulseAll(target);
		}
	}
	/// <summary>
	/// L is the round the slot expects next, e is 0 when the slot is empty and 1 when it is full,
	/// and n holds the stored page.
	/// </summary>
	internal sealed class PageSlot {
		public int L;
		public AtomicCounter e;
		public VBA<ValueRow> n;
		public PageSlot(int state) {
			this.L = 0;
			this.e = new AtomicCounter(state);
		}
	}
	internal sealed class AtomicCounter {
		private int value;
		public AtomicCounter(int value) {
			this.value = value;
		}
		public AtomicCounter() : this(0) {
		}
		/// <summary>
		/// A plain read with no memory barrier, unlike G and p.
		/// </summary>
		public int y() {
			return this.value;
		}
		/// <summary>
		/// Returns the value from before the increment: 5 returns 5 and leaves 6.
		/// </summary>
		public int G() {
			int result = Interlocked.Increment(ref this.value) - 1;
			return result;
		}
		public void p(int newValue) {
			Interlocked.Exchange(ref this.value, newValue);
		}
	}
	internal abstract class Vyu : ZZ, VjO, RW {
		protected internal py bif;
		protected internal DataConnectionBase b;
		protected internal NameValueMap X;
		protected internal OperationContext P;
		protected internal object K;
		protected internal IDataStatement I;
		protected internal SQLQuery f;
		protected internal int big;
		protected internal int bih;
		protected internal long bii;
		protected internal long r;
		protected internal Exception d;
		protected internal bool H;
		protected internal VBA<ValueRow> c;
		protected internal VBA<ValueRow> D;
		protected internal TZ bij;
		protected internal Queue<string> R;
		public abstract bool xY();
		public abstract string xI();
		protected internal abstract VBA<ValueRow> uI();
		public abstract void vs(string value);
		/// <summary>
		/// Registers itself in the shared context under "pageprovider" as soon as it is built.
		/// </summary>
		protected internal Vyu(py owner, DataConnectionBase connection, OperationContext state, NameValueMap properties, IDataStatement statement, SQLQuery query, object context, int behavior) {
			this.bif = owner;
			this.b = connection;
			this.X = properties;
			this.I = statement;
			this.f = query;
			this.big = behavior;
			this.P = state;
			this.K = context;
			this.H = false;
			this.r = NDg.K();
			this.R = new Queue<string>();
			this.P.uk("pageprovider", this);
		}
		public VBA<ValueRow> xZ() {
			return this.D;
		}
		public TZ uo() {
			return this.bij;
		}
		/// <summary>
		/// Returns the cached page if there is one. On the first fetch it loops past empty pages
		/// while xY() reports more, and applies the behavior flags. Later fetches skip empty pages
		/// in the same way but cache the raw rows unfiltered.
		/// </summary>
		public VBA<ValueRow> xT() {
			if (this.c != null) {
				return this.c;
			}
			VBA<ValueRow> rows = null;
			try {
				rows = this.uI();
			} catch (uT ex) {
				// A key-not-found error is swallowed only when the connection's ThrowsKeyNotFound
				// setting is false. The error is kept for uv(), and an empty page is used in its
				// place.
				bool keyNotFound = gp.Eq(ex, typeof(Vjp));
				if (!keyNotFound || this.b.vI("ThrowsKeyNotFound", false)) {
					throw;
				}
				rows = new VBA<ValueRow>();
				this.d = ex;
			}
			if (!this.H) {
				while (!this.H) {
					if (qE.He(this.f, this.b)) {
						SqlTable table = null;
						if (this.f.GetQuery().GetStatement() == null) {
							SqlTokenizer tokenizer = new SqlTokenizer(this.f.GetQuery().GetOriginal());
							SqlTable parsed = VXI.y(tokenizer);
							// The parsed name is used only when it has at least three parts;
							// otherwise the table falls back to "DUMMY".
							if (parsed.GetParts().Length >= 3) {
								table = new SqlTable(parsed.GetName());
							}
						} else {
							table = this.f.GetQuery().GetStatement().GetTable();
						}
						if (table == null) {
							table = new SqlTable("DUMMY");
						}
						// Metadata is built from rows only when no schema rows are present.
						if (this.p(rows)) {
							this.bij = null;
						} else {
							this.bij = this.Q(table.GetCatalog(), table.GetSchema(), table.GetName(), rows);
						}
						if (KK.J(this.big)) {
							this.c = new VBA<ValueRow>();
						} else if (KK.F(this.big)) {
							// With the F flag and no rows, c stays unset and xT returns null.
							if (rows != null && rows.cR() > 0) {
								VBA<ValueRow> first = new VBA<ValueRow>();
								first.Add(rows.uH(0));
								this.c = first;
							}
						} else {
							this.c = rows;
						}
					} else if (this.p(rows)) {
						bool inSchemaRows = true;
						this.D = new VBA<ValueRow>();
						VBA<ValueRow> dataRows = new VBA<ValueRow>();
						for (int index = 0; index < rows.cR(); index++) {
							ValueRow row = rows.uH(index);
							// Schema rows are collected until the first data row that follows one.
							// Rows [S1, S2, R1, S3] give D=[S1, S2] and data [R1, S3], while [R1,
							// S1, R2] gives D=[S1].
							if (inSchemaRows && row.Hn("@isschema") != null) {
								this.D.Add(row);
							} else {
								if (this.D.cR() > 0) {
									inSchemaRows = false;
								}
								dataRows.Add(row);
							}
						}
						if (KK.J(this.big)) {
							this.c = new VBA<ValueRow>();
						} else if (KK.F(this.big)) {
							if (dataRows != null && dataRows.cR() > 0) {
								VBA<ValueRow> first = new VBA<ValueRow>();
								first.Add(dataRows.uH(0));
								this.c = first;
							}
						} else {
							this.c = dataRows;
						}
					} else {
						if (KK.J(this.big)) {
							this.c = new VBA<ValueRow>();
						} else if (KK.F(this.big)) {
							if (rows != null && rows.cR() > 0) {
								VBA<ValueRow> first = new VBA<ValueRow>();
								first.Add(rows.uH(0));
								this.c = first;
							}
						} else {
							this.c = rows;
						}
					}
					// A non-empty page ends the loop, and so does xY() returning false. Otherwise
					// the next page is fetched and the same branches are applied again.
					if (rows != null && rows.cR() > 0) {
						this.H = true;
					} else if (this.xY()) {
						rows = this.uI();
					} else {
						this.H = true;
					}
				}
			} else {
				while ((rows == null || rows.cR() == 0) && this.xY()) {
					rows = this.uI();
				}
				this.c = rows;
			}
			return this.c;
		}
		/// <summary>
		/// Runs the task and throws its first error, if it has any.
		/// </summary>
		protected internal static void N(DataConnectionBase connection, ZX request) {
			VgT task = new VgT(connection, request);
			task.xP();
			VBA<gg> errors = task.N();
			if (errors.cR() > 0) {
				throw errors.uH(0);
			}
		}
		protected internal VBA<ValueRow> V(VgT task) {
			VBA<ValueRow> rows = task.xl();
			VBA<gg> errors = task.N();
			if (errors.cR() > 0) {
				throw errors.uH(0);
			}
			return rows;
		}
		/// <summary>
		/// A null source gives an empty map; otherwise a new map holds the same key/value pairs.
		/// </summary>
		protected internal static NameValueMap m(NameValueMap source) {
			NameValueMap result;
			if (source == null) {
				result = new NameValueMap();
			} else {
				NameValueMap copy = new NameValueMap();
				KeyEnumerator keys = source.C();
				while (keys.WD()) {
					object key = keys.Wq();
					copy.y(key, source.G(key));
				}
				result = copy;
			}
			return result;
		}
		/// <summary>
		/// Clearing the cache makes the next xT fetch again, using the raw-rows path because H is
		/// already set.
		/// </summary>
		public virtual void xk() {
			if (this.c != null) {
				this.c = null;
			}
			VjL stateStore = (VjL)this.P.HW("statestore");
			if (stateStore != null) {
				stateStore.uj();
			}
		}
		public Exception uv() {
			return this.d;
		}
		protected internal bool p(VBA<ValueRow> rows) {
			if (rows != null && rows.cR() > 0) {
				for (int index = 0; index < rows.cR(); index++) {
					ValueRow row = rows.uH(index);
					try {
						if (row.Hn("@isschema") != null) {
							return true;
						}
					} catch (uT) {
					}
				}
			}
			return false;
		}
		private TZ Q(string catalog, string schema, string tableName, VBA<ValueRow> rows) {
			VBE columns = this.b.h(catalog, schema, tableName);
			VBA<ColumnInfo> columnInfos = new VBA<ColumnInfo>();
			VBA<string> names = new VBA<string>();
			for (int index = 0; index < columns.Q(); index++) {
				// Only entries whose h(index) equals 6 are turned into columns.
				if (columns.h(index) == 6) {
					string columnCatalog = columns.X(index);
					string columnSchema = columns.J(index);
					string columnTable = columns.y(index);
					string text = columns.a(index);
					int tableIndex = columns.K(index);
					int ordinalIndex = columns.C(index);
					string typeName = VOW.E(columns.Q(index));
					columnInfos.Add(VOW.Q(columnCatalog, columnSchema, columnTable, text, string.Concat(new object[]
					{
						tableIndex
					}), ordinalIndex, typeName, false, true, null, "", "", "", false, null, false));
					names.Add(text);
				}
			}
			string catalog2 = catalog;
			if (catalog2 == null) {
				catalog2 = this.b.GetCatalogName();
			}
			string schema2 = schema;
			if (schema2 == null) {
				schema2 = this.b.GetSchemaName();
			}
			int ordinal = 0;
			Hashtable fields = null;
			// If the first row reports HY(), its HI() field names define the extra columns.
			// Otherwise every key of every row is scanned.
			if (rows != null && rows.cR() > 0 && ((NLW)rows.uH(0)).HY()) {
				fields = ((NLW)rows.uH(0)).HI();
			}
			if (fields != null) {
				ClientKeyComparer fieldNames = new ClientKeyComparer(fields);
				fieldNames.K();
				for (int index = 0; index < fieldNames.Q(); index++) {
					string name = fieldNames.b(index);
					if (!this.ContainsName(names, name)) {
						columnInfos.Add(VOW.Q(catalog2, schema2, tableName, fieldNames.b(index), "2000", ordinal++, "string", false, true, null, "", "", "", false, null, false));
						names.Add(name);
					}
				}
			} else if (rows != null) {
				SnapshotEnumerator<ValueRow> enumerator = rows.X();
				try {
					while (enumerator.MoveNext()) {
						ValueRow row = enumerator.Current;
						string[] keys = row.Hk();
						for (int keyIndex = 0; keyIndex < keys.Length; keyIndex++) {
							string key = keys[keyIndex];
							int count = row.Hk(key);
							// When the connection's w() is true, a key counts as a single column,
							// so no numbered columns are made.
							if (this.b.w()) {
								count = count > 0 ? 1 : 0;
							}
							// A key with several values gets a "key#" column plus one column per
							// value, named "key#" followed by gp.VD of 1 to count.
							if (count > 1) {
								string baseName = string.Concat(key, "#");
								if (!this.ContainsName(names, baseName)) {
									columnInfos.Add(VOW.Q(catalog2, schema2, tableName, baseName, "2000", ordinal++, "string", false, true, null, "", "", "", false, null, false));
									names.Add(baseName);
								}
							}
							for (int valueIndex = 0; valueIndex < count; valueIndex++) {
								string columnName;
								if (count > 1) {
									columnName = string.Concat(key, "#", gp.VD(valueIndex + 1));
								} else {
									columnName = key;
								}
								if (!gp.vS(columnName, "rows@next")) {
									if (!this.ContainsName(names, columnName)) {
										// Extra columns are typed "string" and numbered by ordinal
										// from 0, apart from the database columns' own ordinals.
										columnInfos.Add(VOW.Q(catalog2, schema2, tableName, columnName, "2000", ordinal++, "string", false, true, null, "", "", "", false, null, false));
										names.Add(columnName);
									}
								}
							}
						}
					}
				} finally {
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null) {
						disposable.Dispose();
					}
				}
			}
			TZ result = new TZ(columnInfos.G(typeof(ColumnInfo)));
			return result;
		}
		/// <summary>
		/// A linear scan using gp.vS, so checking n names costs O(n) per lookup.
		/// </summary>
		private bool ContainsName(VBA<string> names, string name) {
			SnapshotEnumerator<string> enumerator = names.X();
			try {
				while (enumerator.MoveNext()) {
					if (gp.vS(enumerator.Current, name)) {
						return true;
					}
				}
			} finally {
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null) {
					disposable.Dispose();
				}
			}
			return false;
		}
	}
}
