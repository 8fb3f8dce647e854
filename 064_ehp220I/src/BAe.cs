using EvdeFen.Sql;

namespace ehp220I
{
	internal class BAe : AccessTokenHandler
	{
		public override void kZ(OperationContext context)
		{
			b(context, new BAP());
		}
	}
}
