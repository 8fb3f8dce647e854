namespace ft220W;

using System.IO;

/// <summary>
/// Sink that writes the decoded response to a file rather than producing rows. It also keeps a copy
/// re-encoded in the current charset.
/// </summary>
class FileOutputSink : ResponseSinkBase
{
	private CharsetTextWriter writer;
	private System.IO.FileStream stream;
	protected internal okz R = new okz();

	private string charset = "utf-8";

	public FileOutputSink(ENQ context, string path, bool append) : base(context)
	{
		try
		{
				// Without append the file is truncated or created; with append new output goes at
				// the end of the file.
				if (!append)
					stream = new System.IO.FileStream(path, FileMode.Create);
				else
					stream = new System.IO.FileStream(path, FileMode.Append);

				writer = new CharsetTextWriter((IProviderStream)stream, charset);
		}
		catch (System.IO.IOException ex)
		{
			throw new oCR(ex);
		}
	}

	public void j(string newCharset)
	{
		this.charset = newCharset;
		R.A(newCharset);
	}

	public override void dJ(string contentType)
	{
	}

	public override void df(ENQ context)
	{
	}

	public override void da(object listener)
	{
	}

	public override void SU()
	{
	}

	public override void cI(char[] buffer, int offset, int count)
	{
		this.writer.G(buffer, offset, count);
			R.W(oCm.IS(new string(buffer, offset, count), charset));
	}

	/// <summary>
	/// The writer is flushed before the stream is closed so buffered text reaches the file.
	/// </summary>
	public override void SN()
	{
		try
		{
			this.writer.m();
				stream.Close();
		}
		catch (System.IO.IOException ex)
		{
			throw new ENT("500", oCm.qR(ex), ex);
		}
	}
}
