using EvdeFen.Sql;

namespace ehp220I
{
	internal class BAe : BAD
	{
		public override void kZ(ADw context)
		{
			b(context, new BAP());
		}
	}
}
