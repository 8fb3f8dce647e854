using EvdeFen.Sql;

namespace ehp220I
{
	internal sealed class RowForwardingReaderHolder : ResponseReaderHolder
	{
		public RowForwardingReaderHolder(OperationContext context)
			: base(context)
		{
		}

		/// <summary>
		/// The listener must implement IRowListener, or the cast throws.
		/// </summary>
		public override void ly(object listener)
		{
			((RowForwardingReader)R).G((IRowListener)listener);
		}

		public override void lm(OperationContext context)
		{
			R = new RowForwardingReader(context);
		}
	}
}
