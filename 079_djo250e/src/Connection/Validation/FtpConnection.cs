/*
 * Wraps an FTP client base class with setup driven by a SettingsBag, and routes replies, transfers
 * and raw commands through it. The constructor reads host, port, credentials, timeout and TLS
 * choices. It then hands itself to FtpHelper under its session, transfer and close interfaces.
 * Server replies go to a reply sink once SetReplySink has been called, and to the logger before
 * that.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Resources;
using EvdeFen.Sql;

namespace Connection.Validation
{
	internal sealed class FtpConnection : FtpClientBase , FtpHelper.IFtpHostContext, FtpHelper.IFtpSessionSink, FtpHelper.IFtpTransferContext, FtpHelper.IFtpCloseContext
	{
		private readonly ILogger logger;

		private readonly FtpCommandChannel commandChannel;

		private FtpReplySink replySink;

		public FtpConnection(SettingsBag settings)
		{
			this.logger = settings.vp();
			this.commandChannel = new FtpCommandChannel(this, settings);
			this.O(true);
			this.Nq(2);
			this.Ng(settings.O("host", ""));
			// The port defaults to 21, and a value that is not a number makes int.Parse throw,
			// which stops construction.
			this.NN(int.Parse(settings.O("port", "21")));
			string value;
			if ("true".Equals(settings.P("secure", "").ToLower()))
			{
				this.Xm(0);
			}
			this.Nl(settings.H("user"));
			this.z(settings.H("password"));
			this.NI(settings.q("Timeout", 60));
			if (object.ReferenceEquals(settings.O(), ProtocolKinds.c))
			{
				this.Xm(3);
			}
			else
			{
				value = TextUtil.aT(settings.H("SSLMode"), TextUtil.aT(settings.c("SSLMode"), "Automatic"));
				if (TextUtil.au(value, "IMPLICIT"))
				{
					// In the IMPLICIT case NN is called a second time, with 990, after the call
					// with the configured port.
					this.NN(990);
				}
				this.Xm(value);
				FtpHelper.P((FtpHelper.IFtpCloseContext)this, settings);
			}
			// This runs through ExecuteRaw, so a failure here leaves the constructor with the
			// ErrorWrapper exception rather than the raw one.
			this.ExecuteRaw("MaskSensitive=true");
			FtpHelper.i((FtpHelper.IFtpTransferContext)this, settings);
			FtpHelper.y((FtpHelper.IFtpSessionSink)this, settings);
		}

		public void SetReplySink(object sink)
		{
			// The cast throws InvalidCastException for any object that is not an FtpReplySink.
			this.replySink = (FtpReplySink)sink;
			this.g(this.replySink);
		}

		public void Disconnect()
		{
			base.Ki();
		}

		public override void OnReply(int i, string msg)
		{
			if (this.replySink != null)
			{
				this.replySink.os(i, msg);
				return;
			}
			FtpHelper.L(this.logger, i, msg);
		}

		public override void TransferData(byte[] data, string command, string path, string mode, bool[] flags)
		{
			this.commandChannel.g(data, command, path, mode, flags);
		}

		public void WriteBytes(byte[] data)
		{
			base.WQ(data);
		}

		public void ExecuteCommand(int i, string command, string argument, string path)
		{
			base.DG(i, command, argument, path);
		}

		public string GetReplyText(int value)
		{
			return null;
		}

		public string ExecuteRaw(string command)
		{
			string result;
			try
			{
				result = base.NC(command);
			}
			catch (Exception ex)
			{
				throw ErrorWrapper.P(ex);
			}
			return result;
		}

		public string GetStatusText(int value)
		{
			return null;
		}

		public void WriteStream(StreamHandle value)
		{
			base.jh((Stream)value);
		}

		public void ReadStream(StreamHandle value)
		{
			base.jf((Stream)value);
		}
	}
}
