/*
 * Holds per-session execution settings, reads and writes them by name through ReadOption, and
 * coordinates waiting threads through a lock on cgl. ReadOption is the single text entry point: a
 * line with no value asks for the current setting, and a line with a value changes it. SetDelay,
 * RaiseInterrupt and WaitWithTimeout all lock cgl, so a delay change or a cancel pulses any thread
 * paused in WaitWithTimeout. GUI availability is first set at construction from the
 * synchronization context, and a request to enable it is turned off when an ASP.NET HttpContext is
 * found.
 */
using App.BingAdo;

#pragma warning disable 109

namespace App.BingAdo {
	using System;
	using System.Threading;

	using System.Reflection;

	internal class ExecutionOptions : SettingsBase {

		protected internal Logger ownerLogger = null;

		protected internal int delayMs = 0;
		protected internal long lastTicks = 0;
		protected internal bool absoluteTimeout = false;
		protected internal int timeoutInMilliseconds = 1000;

		protected internal int requestCount = 0;
		protected internal long lastRequestTicks = 0;

		protected internal Thread workerThread = null;
		private MessageList messages = new MessageList();
		protected internal bool synchronizeEvents = false;
		private bool useMasterThread = true;

		private static bool defaultGuiAvailable = true;

		private bool guiAvailable = false;

		private bool useCustomAwtEventQueue = true;
		private string recordFile = "";

		private EventSink eventSink = null;
		protected internal ByteAccumulator stringRecorder = null;
		private string threadCulture = "";

		private string threadUICulture = "";

		internal static string[] RoleNames = {"CLIENT", "SERVER", "INFO"};

		/// <summary>
		/// The GUI counts as available when the constructing thread has a SynchronizationContext;
		/// the success path returns at once, so the fallback to the static default runs only if
		/// that check throws.
		/// </summary>
		internal ExecutionOptions(object sc) : base(sc) {
			try {
				try {
					SetGuiAvailable((SynchronizationContext.Current != null));
					return;
				} catch (Exception pe){}
				SetGuiAvailable(defaultGuiAvailable);
			} catch (ConfigException e) {}
		}

		protected internal void SetUseMasterThread(bool felse) {
			useMasterThread = felse;
		}
		protected internal bool GetUseMasterThread() {
			return useMasterThread;
		}
		protected internal void SetSynchronizeEvents(bool fsynchronizeEvents) {
			synchronizeEvents = fsynchronizeEvents;
		}
		protected internal bool GetSynchronizeEvents() {
			return synchronizeEvents;
		}
		public String GetThreadCulture() {
			return threadCulture;
		}
		public void SetThreadCulture(string freplaceThreadCulture) {
			threadCulture = freplaceThreadCulture;
		}
		public string GetThreadUICulture() {
			return threadUICulture;
		}
		public void SetThreadUICulture(string freplaceThreadUICulture) {
			threadUICulture = freplaceThreadUICulture;
		}

		/// <summary>
		/// Returns the current value as text when the line carries no value, otherwise applies the
		/// value and returns an empty string; names not listed here fall through to the base class.
		/// </summary>
		protected internal override string ReadOption(ConfigLine et) {
			if (et.NameEquals("AbsoluteTimeout")) {
				if (et.HasNoValue())
					return GetAbsoluteTimeout().ToString();
				SetAbsoluteTimeout(et.AsBool());
			} else if (et.NameEquals("UseMasterThread")) {
				if (et.HasNoValue())
					return GetUseMasterThread().ToString();
				SetUseMasterThread(et.AsBool());
			} else if (et.NameEquals("SynchronizeEvents")) {
				if (et.HasNoValue())
					return GetSynchronizeEvents().ToString();
				SetSynchronizeEvents(et.AsBool());
			} else if (et.NameEquals("TimeoutInMilliseconds")) {
				// This option takes a boolean: true sets a 1 ms timeout and false sets 1000 ms,
				// and a query reports whether the timeout is currently 1.
				if (et.HasNoValue())
					return (timeoutInMilliseconds == 1).ToString();
				timeoutInMilliseconds = (et.AsBool()) ? 1 : 1000;
			} else if (et.NameEquals("GuiAvailable")) {
				if (et.HasNoValue())
					return IsGuiAvailable().ToString();
				SetGuiAvailable(et.AsBool());
			} else if (et.NameEquals("RecordToFile")) {
				if (et.HasNoValue())
					return GetRecordFile();
				SetRecordFile(et.GetRawValue());
			} else if (et.NameEquals("RecordToString")) {
				// A query decodes the bytes recorded so far; setting "on" in any letter case
				// starts a fresh recorder and drops earlier bytes, while any other value turns
				// recording off.
				if (et.HasNoValue())
					return (stringRecorder == null) ? "" : EncodingUtil.DecodeBytes(stringRecorder.CopyBuffer());
				stringRecorder = EncodingUtil.EqualsIgnoreCase(et.GetValue(), "on") ? new ByteAccumulator() : null;
			} else if (et.NameEquals("UseCustomAWTEventQueue")) {
				if (et.HasNoValue())
					return GetUseCustomAwtEventQueue().ToString();
				SetUseCustomAwtEventQueue(et.AsBool());
			} else if (et.NameEquals("ThreadCulture")) {
				if (et.HasNoValue())
					return GetThreadCulture();
				SetThreadCulture(et.GetRawValue());
			} else if (et.NameEquals("ThreadUICulture")) {
				if (et.HasNoValue())
					return GetThreadUICulture();
				SetThreadUICulture(et.GetRawValue());
			} else
				return base.ReadOption(et);
			return "";
		}

		public virtual void SetAbsoluteTimeout(bool fsynchronize) {
			absoluteTimeout = fsynchronize;
		}

		public virtual bool GetAbsoluteTimeout() {
			return absoluteTimeout;
		}

		public void SetRecordFile(string frecordFile) {
			recordFile = frecordFile;
		}
		public string GetRecordFile() {
			return recordFile;
		}
		/// <summary>
		/// Waiters on cgl are pulsed under the same lock, so a thread paused in WaitWithTimeout
		/// wakes after the change.
		/// </summary>
		public virtual void SetDelay(int ftimeout) {
			lock(cgl) {
				delayMs = ftimeout;
				CollectionUtil.PulseWaiters(cgl);
			}
		}

		public bool GetUseCustomAwtEventQueue() {
			return useCustomAwtEventQueue;
		}
		public void SetUseCustomAwtEventQueue(bool fcustomEvnetPump) {
			useCustomAwtEventQueue = fcustomEvnetPump;
		}

		internal virtual void RecordTicks() {
			RecordRequestTicks();
			// lastTicks stays 0 whenever no delay is set, and WaitTick reads that 0 as nothing to
			// track.
			lastTicks = (delayMs == 0) ? 0 : Clock.s();
		}

		internal virtual void RecordRequestTicks() {
			// With no requests counted, the timestamp is reset to 0.
			lastRequestTicks = (this.requestCount == 0) ? 0 : Clock.s();
		}

		public virtual void Cancel() {
			RaiseInterrupt();
		}
		/// <summary>
		/// Hands a code-301 ConfigException to X, then pulses cgl so that a thread blocked in
		/// WaitWithTimeout wakes.
		/// </summary>
		internal virtual void RaiseInterrupt() {
			lock(cgl) {
				X(new ConfigException(301, "Interrupted."));
				CollectionUtil.PulseWaiters(cgl);
			}
		}

		private Object GetHttpContext() {
			// method to detect if in ASP.NET
			Version v = Environment.Version;
			string name = ("System.Web.HttpContext, System.Web, Version=" +
				v.Major.ToString() + "." + v.Minor.ToString() +
				".0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
			Type t = Type.GetType(name);
			if(t!=null)
			{
				PropertyInfo pi = t.GetProperty("Current");
				if(pi != null)
					return pi.GetValue(null, null);
			}
			return null;
		}

		/// <summary>
		/// Any reflection or load failure counts as having no HTTP context.
		/// </summary>
		private Object TryGetHttpContext() {
			try {
				return GetHttpContext();
			} catch {
					return null;
			}
		}

		public override void ApplyCancel(bool feexEventsOnly) {
			// Interrupts only when the flag is set and cgk is false.
			if(feexEventsOnly && (!cgk)) {
				RaiseInterrupt();
			}
		}

		/// <summary>
		/// A request to enable the GUI is overridden to false when an HTTP context exists;
		/// disabling needs no check.
		/// </summary>
		public override void SetGuiAvailable(bool fsuspended) {
			lock(cgl) {
				guiAvailable = fsuspended;
				if(fsuspended)
					guiAvailable = (TryGetHttpContext() == null);
			}
		}

		public override bool IsGuiAvailable() {
			return guiAvailable;
		}

		public virtual void WaitTick(int proundTripTimeout) {
			RecordRequestTicks();
			// lastTicks is refreshed only when timeouts are relative and a delay timestamp already
			// exists.
			if(!(absoluteTimeout || lastTicks == 0)) {
				this.RecordTicks();
			}
		}

		/// <summary>
		/// A negative timeout throws code 201. Otherwise the call runs base.i() before and after
		/// waiting, and pumps pending Windows Forms messages when a GUI is available and a message
		/// loop is running. It then waits on cgl for at most 20 ms: 50 waits 20, 5 waits 5, and 0
		/// does not wait.
		/// </summary>
		internal virtual void WaitWithTimeout(int ftimeout) {
			lock(cgl) {
				if(ftimeout < 0) {
					throw new ConfigException(201, "Timeout.");
				}
				base.i();
				if(guiAvailable) {
					if(System.Windows.Forms.Application.MessageLoop) {
						System.Windows.Forms.Application.DoEvents();
					}
				}
				if(ftimeout > 0) {
					CollectionUtil.WaitOnMonitor(cgl, (ftimeout > 20)? 20: ftimeout);
				}
				base.i();
			}
		}
	}
}
