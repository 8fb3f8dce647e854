namespace ft220W;

/// <summary>
/// Drives one HTTP operation: builds the request from operation settings, streams the response
/// through a charset decoder into a row sink, and rethrows any captured failure afterwards.
/// </summary>
partial class HttpOperation : EmJ, EXY, Esd, ft220W.okB, oBp, oBl, oBY
{
	public ohs cmy;
	public oBI cmz;
	public ResponseSinkBase cna;
	protected internal System.Exception cnb;
	private oCX decoder;
	protected internal okz x = new okz();

	/// <summary>
	/// Only the first part of the body is kept for the error check in dU; beyond this size chunks
	/// are decoded but no longer captured.
	/// </summary>
	private int maxCapturedBytes = 1024;

	public HttpOperation() : base()
	{
		ResetDecoder();
	}

	public HttpOperation(ENQ context) : base()
	{
		this.d = context;
		this.cmz = new OperationSettings();
		this.cna = Ma();
		ResetDecoder();
	}

	/// <summary>
	/// The operation settings object is cached on the context so that sinks created during the
	/// request can read it; it is cleared again in t.
	/// </summary>
	public override void SI()
	{
		if (this.d.aK("OpSettings") != null)
		{
			cmz = (OperationSettings)this.d.aK("OpSettings");
		}
		else
		{
			cmz = new OperationSettings();
		}
		// A failure while reading settings is stored, not thrown, so that the request still gets
		// built; dU raises it after the request finishes.
		try
		{
			((OperationSettings)cmz).y(this.d.dh());
			this.d.Tr("OpSettings", cmz);
		}
		catch (System.Exception ex)
		{
			cnb = ex;
		}

		// The sink is created before the format is copied, because the format is derived from the
		// sink's own type.
		this.cna = Ma();
		((OperationSettings)cmz).x(this.cna.P());
		W(((OperationSettings)cmz).v(), cmz.ma());
		if (((OperationSettings)cmz).i() && this.cna != null)
		{
			this.cna.da(this);
		}
		ResetDecoder();
		t(((OperationSettings)cmz).R());
	}

	public virtual void W(string postData, string target)
	{
		O(target);
		this.dh(postData);
	}

	/// <summary>
	/// Sends the request. The finally block always clears the cached settings and calls D on the
	/// request object, even when sending fails.
	/// </summary>
	public virtual void t(string requestType)
	{
		try
		{
			cmy.O(requestType);
		}
		catch (ENT ex)
		{
			dU(ex);
			// A stored failure of this particular type is dropped once a request error has been
			// reported, so the request error wins.
			if (cnb is ft220W.HttpOperation.BN)
			{
				cnb = null;
			}
		}
		finally
		{
				this.d.Tr("OpSettings", null);
				this.cmy.D();
		}

		dU(cnb);
	}

	public string C(string target)
	{
		return y(target, "utf-8");
	}

	/// <summary>
	/// Fetches the target as text in the given charset. The request object is always released, and
	/// any stored failure is thrown after the fetch.
	/// </summary>
	public string y(string target, string charset)
	{
		string result = null;
		try
		{
			result = new oBR().O(this.cmy, target, charset);
		}
		catch (ENT ex)
		{
			this.dU(ex);
		}
		finally
		{
				this.cmy.D();
		}

		dU(this.cnb);
		return result;
	}

	/// <summary>
	/// Order matters here: headers are set before the authorization header is added, and both
	/// happen before dh creates the request object from these settings.
	/// </summary>
	public virtual void O(string target)
	{
		if (cmz == null)
		{
			cmz = new OperationSettings();
		}
		cmz.Q(d.dh());
		cmz.eI(target);
		cmz.TD(true);
		this.Mh();
		j();
	}

	public virtual void dh(string postData)
	{
		cmy = new ohs(this.cmz);
		cmy.y(this);
		cmy.s(postData);
	}

	public virtual void dh(byte[] postData)
	{
		cmy = new ohs(this.cmz);
		cmy.y(this);
		cmy.u(postData);
	}

	public virtual void A()
	{
		try
		{
			this.cna.SN();
		}
		catch (ENT ex)
		{
			this.cnb = ex;
		}
	}

	/// <summary>
	/// JSON and raw formats ask for application/json; XML formats ask for application/xml. Any
	/// other format leaves the content headers unchanged.
	/// </summary>
	public virtual void Mh()
	{
		Ead format = ((OperationSettings)this.cmz).t();
		if (format == Ead.RawOut || format == Ead.JSONOut || format == Ead.JSONInOut || format == Ead.JSONInOutArray || format == Ead.JSONInOutBatch || format == Ead.JSONBatchOut || format == Ead.FormData)
		{
			this.cmz.TA("application/json");
			this.cmz.D("application/json");
		}
		else
		{
			if (format == Ead.XMLOut || format == Ead.XMLInOut || format == Ead.XMLInOutArray || format == Ead.XMLInOutBatch || format == Ead.XMLBatchOut)
			{
				this.cmz.TA("application/xml");
				this.cmz.D("application/xml");
			}
		}
	}

	public virtual ResponseSinkBase Ma()
	{
		ResponseSinkBase sink = ResponseSinkBase.i(((OperationSettings)this.cmz).t(), this.d);
		if (((OperationSettings)this.cmz).i())
		{
			sink.da(this);
		}
		return sink;
	}

	/// <summary>
	/// Null means "check state". In that case a pending sink error, or a non-empty result from
	/// checking the captured body when the sink reported 0 or 1 rows, is raised as an error.
	/// </summary>
	public virtual void dU(System.Exception error)
	{
		if (error != null)
		{
			if (error is oCF)
			{
				throw (oCF)error;
			}

			if (error is ENT)
			{
				throw (ENT)error;
			}
			else
			{
				throw new ENT("ExecuteRequest", oCm.qR(error));
			}
		}

		if (this.cna.M != null)
		{
			System.Exception pending = this.cna.M.x();
			if (pending != null)
			{
				throw new ENT("ExecuteRequest", oCm.qR(pending));
			}
		}
		else
		{
			if (this.cna.N == 0 || this.cna.N == 1)
			{
				oBQ check = new oBQ(cmy.v(), cmz);
				check.F(true);
				check.Q(x.j());
				// The captured body is kept when a test file setting is present, so it can be
				// inspected afterwards.
				if (!oCm.Ah(this.d.aq("__httptestfile")))
				{
					x.A();
				}

				if (!oCm.Ah(check.x()))
				{
					throw new ENT("500", check.x());
				}
			}
		}
	}

	/// <summary>
	/// A bearer token (from "token", or else "authtoken") takes priority over basic login. With
	/// authscheme "none" no header is sent and no error is raised.
	/// </summary>
	public virtual void j()
	{
		string token = d.aq("token");
		if (oCm.Ah(token))
		{
			token = d.aq("authtoken");
		}

		string user = d.aq("user");
		string password = d.aq("password");
		bool isBasic = oCm.VU(d.aq("authscheme"), "basic");
		if (!oCm.Ah(token))
		{
			cmz.TQ("Bearer " + token);
			return;
		}

		if (isBasic)
		{
			// Either the user or the password alone is enough; a missing part joins as empty, so
			// "u" with no password gives "u:".
			if (user != null || password != null)
			{
				cmz.TQ("Basic " + oCm.qf(user + ":" + password));
				return;
			}
		}

		if (!oCm.VU(d.aq("authscheme"), "none"))
		{
			if (isBasic)
			{
				throw ErrorFactory.i("500", "Username and Password must be specified.");
			}

			throw ErrorFactory.i("500", "You must provide the OAuth access token. Refer to the help documentation to obtain the access token.");
		}
	}

	/// <summary>
	/// Falls back to utf-8 when no charset is configured or reading the setting fails, and keeps
	/// the file sink's charset in step with the decoder.
	/// </summary>
	private void ResetDecoder()
	{
		string charset = "utf-8";
		if (d != null)
		{
			try
			{
				string configured = d.aq("charset");
				if (!oCm.Ah(configured))
				{
					charset = configured;
				}
			}
			catch (ENT)
			{
			}
		}
		this.decoder = new oCX(charset, this);
		if (this.cna is FileOutputSink)
		{
			((FileOutputSink)this.cna).j(charset);
		}
	}

	public virtual void rr(int code, string text)
	{
	}

	public virtual void br(string name, int code, string text)
	{
	}

	public virtual void rT(int code, string text)
	{
	}

	public virtual void aU(int kind)
	{
		if (kind == 1)
		{
			A();
		}
	}

	public virtual void rw(int code, string text)
	{
	}

	public virtual void rX(string name, string value)
	{
		if (oCm.VU(name, "Content-Type"))
		{
			cna.dJ(value);
			if (value.ToLower().Contains("charset"))
			{
				// The value starts 8 characters past "charset", which is the length of "charset=".
				// For example, "text/html; charset=UTF-8; x" gives "UTF-8".
				string charset = dEU.s(value, value.ToLower().IndexOf("charset") + 8);
				if (charset.Contains(";"))
				{
					charset = dEU.L(charset, 0, charset.IndexOf(";"));
				}

				// windows-31j is mapped to shift_jis before the decoder is built.
				if (oCm.VU(charset, "windows-31j"))
				{
					charset = "shift_jis";
				}

				charset = oCm.Un(charset);
				try
				{
					this.decoder = new oCX(charset, this);
					if (this.cna is FileOutputSink)
					{
						((FileOutputSink)cna).j(charset);
					}
				}
				catch (System.Exception ex)
				{
					// If the charset cannot be used, the failure is logged (and logging errors are
					// ignored), then the decoder falls back to the default charset.
					try
					{
						((EvdeFen.Sql.IDataConnection)d.aK("connection")).GetLogger().LogException(3, "300", ex);
					}
					catch (ENT)
					{
					}

					ResetDecoder();
				}
			}
		}
	}

	public virtual void bT(int code, string name, string text)
	{
	}

	public virtual void rY(string name, bool[] flags)
	{
	}

	public virtual void X(string first, string second, string third, string fourth, string fifth, bool flag)
	{
	}

	public virtual void o(byte[] data, string first, string second, string third, bool[] flags)
	{
	}

	public virtual void aN(string text)
	{
	}

	public virtual void ab(int kind)
	{
		x.A();
	}

	public virtual void bw(string name, int code, string text)
	{
	}

	/// <summary>
	/// Only chunks of kind 1 are handled, and nothing more is processed once a failure has been
	/// stored.
	/// </summary>
	public virtual void Ud(int kind, long position, int count, byte[] data)
	{
		if (kind == 1 && this.cnb == null)
		{
			try
			{
				if (x.W() < maxCapturedBytes)
				{
					x.W(data);
				}

				this.decoder.n(data, 0, data.Length);
			}
			catch (System.Exception ex)
			{
				this.cnb = ex;
			}
		}
	}

	public virtual void cU(char[] buffer, int offset, int count)
	{
		cna.cI(buffer, offset, count);
	}

	public virtual void dd(ENQ context)
	{
		aM(context.dd());
	}

	public virtual void dM(dQC<ENI> rows)
	{
	}
}
