/*
 * Turns each record the reader D yields into a NamedValues row stamped from D.C and D.H, and
 * forwards it to the listener set by G, which must come before I.
 */
using EvdeFen.Sql;

namespace ehp220I
{
	internal sealed class RowForwardingReader : ResponseReaderBase
	{
		private IRowListener listener;

		internal RowForwardingReader(OperationContext context)
			: base(context)
		{
		}

		protected internal override void I()
		{
			while (D.X())
			{
				NamedValues row = aji.wm();
				row.wZ(true);
				row.pn(D.C());
				row.ph(D.H());
				listener.mk(row);
			}
		}

		public void G(IRowListener target)
		{
			listener = target;
		}
	}
}
