/*
 * Holds a data buffer, an hZQ fed from the caller's value and an integer kind, all set by c.
 */
namespace rxo240o
{
	internal sealed class hDZ: NxT
	{
		private int kind;
		private hZQ data = new hZQ();
		private hZQ source = new hZQ();

		public
		hDZ()
		{
		}

		public void c(byte[] bytes, int length, hZQ value, int type)
		{
			data.H(bytes, length);
			source.d(value);
			kind = type;
		}
	}
}
