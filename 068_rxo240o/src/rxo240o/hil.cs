/*
 * Forwards byte writes to an hWW with a false flag; Tx sends a zero-length write flagged true.
 */
using System;

namespace rxo240o
{
	internal sealed class hil : SfZ
	{
		private hWW output;
		private bool closeOutput = false;

		public hil(hWW _out, bool closeOut)
		{
			output = _out;
			this.closeOutput = closeOut;
		}

		public override void BQ(int b)
		{
			SU(new byte[] {(byte) b}, 0, 1);
		}

		public override void SU(byte[] b, int off, int len)
		{
			output.L(b, off, len, false);
		}

		public override void Tx()
		{
			try
			{
				output.L(ComponentBase.egu, 0, 0, true);
			}
			catch (Exception e)
			{
				throw new ComponentException(e);
			}
			finally
			{
				// Runs even when the final write fails, so es is still called when requested.
				if (closeOutput)
				{
					output.es();
				}
			}
		}
	}

}
