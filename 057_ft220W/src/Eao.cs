/*
 * Batch JSON sink: EaQ with an ovw parser, set before base.df so it is kept, and only repeat paths
 * passed in SU.
 */
namespace ft220W;

class Eao : EaQ
{
	public Eao(ENQ context) : base(context)
	{
	}

	public override void df(ENQ context)
	{
		w = new ovw(context);
		base.df(context);
	}

	public override void SU()
	{
		w.v(Y);
	}
}
