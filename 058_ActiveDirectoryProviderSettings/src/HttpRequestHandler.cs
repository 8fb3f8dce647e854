using ActiveDirectoryProvider.Settings;
namespace ActiveDirectoryProvider.Settings
{
	internal sealed class HttpRequestHandler : ConnectionHandlerBase
	{
		public void SetActive(bool ab)
		{
			this.k = ab;
		}

		public bool IsActive()
		{
			return this.k;
		}

		public void Connect(string ab, int ac)
		{
			this.Shutdown();
			this.fo();
			if (!fdn.Mc(ab))
			{
				Gh(ab);
			}
			X(true);
			Ga(true);
			Gw(true);
		}

		public void Shutdown()
		{
			// Cleared first so OnDataReceived ignores data arriving while the loop below drains
			// pending work.
			this.k = false;
			Gw(false);
			g(false, false);
			// Polls every 20 until Ac reports done, so Shutdown blocks the caller until then.
			while (!Ac())
			{
				Q.fw();
				LG(20);
			}
			Ga(false);
		}

		protected internal override void OnDataReceived(string ab, byte[] ac, bool al)
		{
			if (this.k && ac.Length != 0)
			{
				r.H(ac);
				// Partial data stays buffered until a call marks the data complete.
				if (!al)
				{
					return;
				}
				if (r.V("GET "))
				{
					// Without a space after the path the buffer is kept, not cleared, so later
					// data can complete it.
					if (r.U() > 5 && r.U(" ", 5) >= 0)
					{
						// The path starts at offset 4, just after "GET ".
						r.q(4, r.XH(" "));
						Q.V(ab, r.I());
					}
					else
					{
						return;
					}
				}
				r.d();
			}
		}

		protected internal override bool AcceptsInput()
		{
			return true;
		}

		protected internal override void ReportSendReady(string ab, int ac, bool[] al)
		{
			al[0] = true;
		}
	}
}
