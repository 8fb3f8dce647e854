namespace ft220W;



/// <summary>
/// Minimal listener: it ignores every event except body chunks, which it decodes into the output.
/// </summary>
class BodyChunkListener : EXY, Esd, ft220W.okB
{
	private okh output;
	private oCX decoder;
	private ENT error;

	public void rr(int code, string text)
	{
	}

	public void br(string name, int code, string text)
	{
	}

	public void rT(int code, string text)
	{
	}

	public void aU(int kind)
	{
	}

	public void rw(int code, string text)
	{
	}

	public void rX(string name, string value)
	{
	}

	public void bT(int code, string name, string text)
	{
	}

	public void rY(string name, bool[] flags)
	{
	}

	public void X(string first, string second, string third, string fourth, string fifth, bool flag)
	{
	}

	public void o(byte[] data, string first, string second, string third, bool[] flags)
	{
	}

	public void aN(string text)
	{
	}

	public void ab(int kind)
	{
	}

	public void bw(string name, int code, string text)
	{
	}

	/// <summary>
	/// The first decode failure is stored and later chunks are skipped. Errors of type ENT are kept
	/// as they are; any other exception is wrapped in oCR.
	/// </summary>
	public void Ud(int kind, long position, int count, byte[] data)
	{
		if (kind == 1 && this.error == null)
		{
			try
			{
				this.decoder.n(data, 0, data.Length);
			}
			catch (System.Exception ex)
			{
				this.error = (ex is ENT)?(ENT)ex:new oCR(ex);
			}
		}
	}

	public void cU(char[] buffer, int offset, int count)
	{
		this.output.cb(buffer, offset, count);
	}
}
