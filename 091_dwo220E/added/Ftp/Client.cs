using System;
using System.Collections.Generic;

namespace dwo220E {
	/// <summary>The events of the FTP client's owner.</summary>
	internal abstract class FtpOwnerEvents {
		public abstract void Mj(string certSubject, int status, string certIssuer);
		public abstract void en(int direction);
		public abstract void Iz(int direction, long bytes, long percentDone, byte[] text);
		public abstract void er(int direction);
		public abstract void xd(int code, string description);
		public abstract void xp(int direction, string message);
		public abstract void d(string entry, string name, bool isDirectory, long size, string time);
	}

	/// <summary>
	/// Hands the client's events raised on another thread to its owner thread: y, F, h and C queue one, N (on the
	/// owner thread) raises the queued ones, W tells whether none is left.
	/// </summary>
	internal sealed class FtpEventQueue {
		private readonly FtpClient client;
		private readonly object lockObject;
		private readonly Queue<Action> events = new Queue<Action>();

		public FtpEventQueue(FtpClient client, object lockObject) {
			this.client = client;
			this.lockObject = lockObject;
		}

		public void y(int direction) { Add(() => client.ql(direction)); }
		public void F(int direction, long bytes, byte[] text) { Add(() => client.cc(direction, bytes, text)); }
		public void h(int direction) { Add(() => client.qu(direction)); }
		public void C(string entry, string name, bool isDirectory, long size, string time) { Add(() => client.N(entry, name, isDirectory, size, time)); }

		public bool W() {
			lock(lockObject) return events.Count == 0;
		}

		public void N() {
			while(true) {
				Action next;
				lock(lockObject) {
					if(events.Count == 0) return;
					next = events.Dequeue();
				}
				next();
			}
		}

		private void Add(Action raise) {
			lock(lockObject) events.Enqueue(raise);
		}
	}

	/// <summary>
	/// A directory entry format (DirEntryFormat): field names separated by spaces (type, size, time, name; any
	/// other name skips a field; name takes the rest of the line). y reads a line; N, F, o, J give its fields.
	/// </summary>
	internal sealed class PVV {
		private readonly string format;
		private bool directory;
		private long size;
		private string time = "";
		private string name = "";

		public PVV(string format) { this.format = format ?? ""; }

		public string X() { return format; }
		public bool N() { return directory; }
		public long F() { return size; }
		public string o() { return time; }
		public string J() { return name; }

		public void y(string line) {
			string[] fields = format.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			string rest = line.Trim();
			directory = false;
			size = 0L;
			time = name = "";
			foreach(string field in fields) {
				string key = field.ToLowerInvariant();
				int end = rest.IndexOf(' ');
				string value = key == "name" || end < 0 ? rest : rest.Substring(0, end);
				rest = key == "name" || end < 0 ? "" : rest.Substring(end + 1).TrimStart();
				if(key == "type") directory = value.StartsWith("d", StringComparison.OrdinalIgnoreCase) || value == "<DIR>";
				else if(key == "size") size = long.Parse(value);
				else if(key == "time") time = value;
				else if(key == "name") name = value;
			}
		}
	}

	/// <summary>An entry of a parser's stack: its two numbers (E, r) and handler (F).</summary>
	internal sealed class zH {
		public int E;
		public int r;
		public zn F;
	}

	/// <summary>A parser's stack (y, 100 slots) and its top index (L).</summary>
	internal sealed class zC {
		public int L = -1;
		public zH[] y = new zH[100];
	}

	/// <summary>Takes a parser's errors.</summary>
	internal abstract class zn {
		public abstract void E(string message);
	}

	internal partial class PzJ {
		/// <summary>The stack is full: the handler is told.</summary>
		static private void tx(zC state, zn handler) {
			handler.E("Parser stack overflow.");
		}
	}

	/// <summary>An inner channel a wrapper (Pdg) hands its calls to.</summary>
	internal interface PdV {
		void uf(bool enabled);
		void uK(bool enabled);
		void dp();
		void ux(PdO target);
		void cx(byte[] buffer, int offset, int count);
		void dn(int value);
		void uY(int value);
		void rz();
		void uw();
		void uB(string text);
		void ug(long handle);
		void L();
	}

	/// <summary>The handles of a channel: T and C release one (none is held here, as nothing connects).</summary>
	internal sealed class PdO {
		public void T(long handle) { }
		public void C(long handle) { }
	}

	/// <summary>A wrapper over an inner channel (J) with its handles (M) and pending handle (gcu).</summary>
	internal abstract class PdE {
		protected internal PdV J;
		protected internal PdO M = new PdO();
		protected internal long gcu;

		public virtual void dp() { gcu = 0L; }
		public void L() { }
	}
}
