/*
 * Implements IChannel by forwarding each call to T; only Disconnect and iN add steps of their own.
 */
namespace MongoSqlBridge
{
	internal sealed class ChannelAdapter : ChannelBase, IChannel
	{
		public void SetAutoFlush(bool b)
		{
			this.T.SetAutoFlush(b);
		}

		public void SetBlocking(bool b)
		{
			this.T.SetBlocking(b);
		}

		public override void iN()
		{
			// Runs the base iN before T's own.
			base.iN();
			this.T.iN();
		}

		public void Disconnect(ChannelOptions b)
		{
			// A nonzero J is handled before T disconnects, then reset to zero so a repeated
			// Disconnect skips this block.
			bool flag = this.J != 0L;
			if (flag)
			{
				kps.y(this.J);
				this.w.a(this.J);
				this.T.SetPosition(this.J);
				this.T.q();
				this.J = 0L;
			}
			this.T.Disconnect(b);
		}

		public void Write(byte[] b, int d, int e)
		{
			this.T.Write(b, d, e);
		}

		public void WriteInt32(int b)
		{
			this.T.WriteInt32(b);
		}

		public void SetTimeout(int b)
		{
			this.T.SetTimeout(b);
		}

		public void Flush()
		{
			this.T.Flush();
		}

		public void Reset()
		{
			this.T.Reset();
		}

		public void WriteText(string b)
		{
			this.T.WriteText(b);
		}

		public void SetPosition(long b)
		{
			this.T.SetPosition(b);
		}
	}
}
