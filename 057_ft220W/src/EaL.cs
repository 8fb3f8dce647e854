/*
 * Creates E from the context on first df; SU passes Y to E.MJ.
 */
using EvdeFen.Sql;

namespace ft220W
{
	internal class Eal : XmlSinkBase
	{
		public override void df(ENQ context)
		{
			if (E == null)
			{
				E = new oJE(context);
			}
			base.df(context);
		}
		public override void SU()
		{
			E.MJ(Y);
		}
	}
}
