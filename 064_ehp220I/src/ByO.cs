using EvdeFen.Sql;

namespace ehp220I
{
	internal sealed class ByO : Aze
	{
		public ByO(OperationContext context)
			: base(context)
		{
		}

		/// <summary>
		/// The listener must implement Bym, or the cast throws.
		/// </summary>
		public override void ly(object listener)
		{
			((Byz)R).G((Bym)listener);
		}

		public override void lm(OperationContext context)
		{
			R = new Byz(context);
		}
	}
}
